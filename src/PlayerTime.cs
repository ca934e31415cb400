/*
 * Runs a timed race. Passing within one unit of a gate's line moves on to the next gate, while
 * flying near the outward extension of either post takes that gate away and adds five seconds to
 * the timer. onTrackStart holds the position of the last gate reached, or the start position, so
 * CheckPlaneTrackDistance can measure how far the plane is from the straight path to the next
 * gate.
 */
using UnityEngine;
using System.Diagnostics;

public class PlayerTime : PlayerBase
{
    private Vector3 onTrackStart;
    public GameObject penalty;

    protected override void Start()
    {
        base.Start();
        onTrackStart = transform.position;
    }

    protected override void PenaltyWaypoints()
    {            
        if (waypoints.Count == 1)
        {
            if (waypoints[0].CheckpointLineDist(transform.position) < 1f)
            {
                waypoints.RemoveAt(0);
                UnityEngine.Debug.Log("Finished " + name);
                MiniGameTime.instance.Winscene();
            }
        }
        else if (waypoints.Count > 1)
        {
            if (waypoints[0].CheckpointLineDist(transform.position) < 1f)
            {              
                onTrackStart = waypoints[0].transform.position;
                ShowCheckPointMessage();
                waypoints.RemoveAt(0);
                SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "3a");
            }
            //penalty 5 seconds
            if (waypoints[0].CheckpointP1(transform.position) < 1f || waypoints[0].CheckpointP2(transform.position) < 1f)
            {
                // A gate passed around is still removed, so the course moves on to the next one.
                onTrackStart = waypoints[0].transform.position;
                waypoints.RemoveAt(0);
                MiniGameTime.instance.tStoper.AddSeconds(5);
                ShowPenaltyMessage();
                SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "7f");
            }
        }
    }    

    public float CheckPlaneTrackDistance()
    {        
        Vector3 planePos = transform.position;
        // Distance from the plane to the segment between the last reached position and the next
        // gate's centre; at least one waypoint must be left.
        return Vector3.Magnitude(Waypoint.ProjectPointLine(planePos, onTrackStart, waypoints[0].transform.position) - planePos);
    }

    void ShowPenaltyMessage()
    {        
        penalty.SetActive(true);
        penalty.animation.Play();
        Invoke("HidePenaltyMessage", 1f);
    }

    void HidePenaltyMessage()
    {        
        penalty.SetActive(false);
    }
}
