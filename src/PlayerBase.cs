/*
 * Adds player input, a speed gauge, checkpoint handling and collision camera shake on top of
 * AirPlane. GameInit subscribes Controls to the input manager's direction event, and Controls
 * turns each direction into a left turn, a right turn or straight flight. Each frame it records
 * the position before the base update runs and eases a gauge needle toward an angle set by the
 * rigidbody speed. PenaltyWaypoints removes a waypoint once the plane comes within one unit of its
 * gate, and the last gate ends the race.
 */
using UnityEngine;

public class PlayerBase : AirPlane
{
    private Vector2 _lastPosition;
    public Vector2 lastPosition
    {
        get { return _lastPosition; }
    }

    //speed meter control
    public Transform speedMeterArrow;

    protected override void Start()
    {
        base.Start();

        _lastPosition = transform.position;
    }

    public override void GameInit()
    {
        base.GameInit();

        connectControler();
    }

    public void connectControler()
    {
        MiniSceneManager.Instance.inputManager.currentControl.ChangedDirection += this.Controls;
    }

    protected override void Update()
    {
        // Saved before base.Update, so lastPosition holds where the plane was at the start of this
        // frame.
        _lastPosition = transform.position;

        base.Update();

        //speed meter
        float currentSpeed_Percent = Vector3.Distance(rigidbody.velocity, Vector3.zero) / 5f;
        // Speed is taken as a fraction of 5 units per second, and Lerp clamps that fraction, so
        // the needle target runs from 0 to -280 degrees. A speed of 2.5 gives 0.5 and -140
        // degrees, and any speed from 5 up stays at -280.
        float currentAngleRotation = Mathf.Lerp(0f, -280f, currentSpeed_Percent);
        // LerpAngle eases the needle toward the target instead of snapping, and it handles the
        // wrap of the stored Euler angle.
        speedMeterArrow.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(speedMeterArrow.localEulerAngles.z, currentAngleRotation, Time.deltaTime * 5f));
    }

    protected override void PenaltyWaypoints()
    {
        if (waypoints.Count == 1)
        {
            // The last gate ends the race, so it triggers the win and the score instead of the
            // checkpoint message.
            if (waypoints[0].CheckpointLineDist(transform.position) < 1f)
            {
                waypoints.RemoveAt(0);
                MiniGameRace.instance.Winscene();
                MiniGameRace.instance.AddPlayerScore();
            }
        }
        else if (waypoints.Count > 1)
        {
            if (waypoints[0].CheckpointLineDist(transform.position) < 1f)
            {
                ShowCheckPointMessage();
                waypoints.RemoveAt(0);
                SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "3a");
            }
        }
    }

    //control
    protected virtual void Controls(Vector2 dir)
    {
        // Only the horizontal component steers, and its size is passed as the turn amount.
        if (dir.x > 0)
        {
            // Управление рулем высоты, поворот направо                
            TurnRight(1f, dir.x /*speed*/);
        }
        if (dir.x < 0)
        {
            //Управление рулем высоты, поворот налево
            TurnLeft(1f, Mathf.Abs(dir.x));
        }
        if (dir.x == 0)
        {
            //Без поворота - прямо
            FlyStraight();
        }        
    }

    protected void ShowCheckPointMessage()
    {
        MiniSceneManager.Instance.goCounter.gameObject.SetActive(true);
        MiniSceneManager.Instance.goCounter.animation.Play();
        //Message to user
        MiniSceneManager.Instance.goCounter.localizedId = "M_Checkpoint";
        MiniSceneManager.Instance.goCounter.UpdateLocalizedString();
        // Invoke looks the method up by its name string, so renaming HideCheckPointMessage stops
        // the message from hiding.
        Invoke("HideCheckPointMessage", 1f);
    }

    private void HideCheckPointMessage()
    {
        MiniSceneManager.Instance.goCounter.animation.Stop();
        MiniSceneManager.Instance.goCounter.gameObject.SetActive(false);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        // Shake grows with impact speed toward 0.2: a relative speed of 2 gives 0.2 - 0.1 = 0.1,
        // and a relative speed of 10 gives 0.18.
        MiniGameBase.instance.cameraShaker.ShakeIntensity = 0.2f - 0.2f / Vector3.Distance(collision.relativeVelocity, Vector3.zero);
        MiniGameBase.instance.cameraShaker.Shake();
    }
}
