/*
 * Drives a legacy Animation component's clip by hand, advancing the current AnimationState's time
 * each frame from Time.realtimeSinceStartup, so playback is not affected by Time.timeScale. Play
 * or Sample picks a state and enables it. Update measures the real frame delta and feeds it to
 * AnimationUpdate, which loops the state or stops it at either end. StopAnimation raises
 * onAnimationEnded with the state name, and callers such as ResultPopMini use that to chain
 * actions; ForceStop halts without raising it.
 */
using UnityEngine;

public delegate void OnAnimationEnded(string name);

public class AnimationPlayer : MonoBehaviour
{
    public event OnAnimationEnded onAnimationEnded;
    float timeLastFrame;
    float timeNow;
    float myDeltaTime;
    AnimationState currState;
    bool isPlaying;
    float currTime;
    public bool playOnEnable;
    public bool randomStart = false;
    /// <summary>
    /// A countdown in real seconds, where -1 means there is no finish time; Play sets it from
    /// finishTime.
    /// </summary>
    public float endTime; 

    void OnEnable()
    {
        timeNow = Time.realtimeSinceStartup;
        // Resetting the last-frame stamp here keeps the first delta after enabling from covering
        // the whole time the object was disabled.
        timeLastFrame = timeNow;
        if (playOnEnable)
        {
            // With randomStart the default clip starts at a random time between 0 and its length.
            if (randomStart)
                Play(animation.clip.name, Random.Range(0, animation.clip.length));
            else
                Play(animation.clip.name);
        }
    }

    void Update()
    {
        timeNow = Time.realtimeSinceStartup;
        myDeltaTime = timeNow - timeLastFrame;
        timeLastFrame = timeNow;

        if (isPlaying)
        {
            //correct for specific finish time
            if (endTime != -1)
            {
                // While a finish time is set, the state is not advanced here. The countdown runs
                // down by real time, and once it passes zero, one last update adds a single
                // frame's delta and the animation stops with onAnimationEnded raised.
                endTime = endTime - myDeltaTime;
                if (endTime < 0)
                {
                    AnimationUpdate();
                    StopAnimation();
                }
            }
            else
                AnimationUpdate();
        }
    }

    void AnimationUpdate()
    {
        // A negative speed runs the state backwards. Example with looping, length 2 and speed 1:
        // currTime 1.9 plus a 0.2 delta gives 2.1, which wraps to 0.1 below.
        currTime += myDeltaTime * currState.speed;        
        currState.time = currTime;

        if (currState.speed > 0)
        {
            // animation is playing forward
            if (currTime >= currState.length)
            {
                if (currState.wrapMode == WrapMode.Loop)
                {
                    // loop around to the beginning
                    currTime = currTime - currState.length;
                    currState.time = currTime;
                }
                else
                {
                    // stop at end
                    currState.time = currState.length;
                    // Sample applies the end pose before the state is disabled, so the object
                    // rests on the last frame.
                    animation.Sample();
                    StopAnimation();
                }
            }
        }
        else
        {
            // animation is playing backwards
            if (currTime <= 0)
            {
                if (currState.wrapMode == WrapMode.Loop)
                {                    
                    // currTime is zero or negative here, so adding it wraps back from the end:
                    // length 2 and currTime -0.1 give 1.9.
                    currTime = currState.length + currTime;
                    currState.time = currTime;
                }
                else
                {
                    // stop at beginning
                    currState.time = 0f;
                    animation.Sample();
                    StopAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Starts the named state at startTime seconds with full weight and an optional finishTime
    /// countdown. The sign of speed sets the direction. It then samples once so the start pose
    /// shows in the same frame.
    /// </summary>
    public void Play(string name, float startTime = 0f, float speed = 1f, float finishTime = -1f)
    {
        currTime = startTime;
        endTime = finishTime;
        currState = animation[name];
        if (currState == null && DebugType.Other)
            Debug.LogWarning(name,this);
        currState.time = currTime;
        currState.weight = 1.0f;    
        currState.speed = speed;
        currState.enabled = true;
        isPlaying = true;

        animation.Sample();
    }

    /// <summary>
    /// Poses the named state at a normalized time, from 0 to 1 of the clip, and samples it, then
    /// disables the state again after sampling.
    /// </summary>
    public void Sample(string name, float normalizedTime)
    {
        currTime = normalizedTime;
        endTime = normalizedTime;
        currState = animation[name];
        currState.normalizedTime = normalizedTime;
        currState.weight = 1.0f;
        currState.speed = 1;
        currState.enabled = true;
        isPlaying = true;
        animation.Sample();
        currState.enabled = false;
    }

    /// <summary>
    /// Works like Play(name) for the component's default clip, starting from the beginning at
    /// normal speed with no finish time.
    /// </summary>
    public void Play()
    {
        currTime = 0;
        endTime = -1;
        currState = animation[animation.clip.name];
        currState.time = currTime;
        currState.weight = 1.0f;
        currState.speed = 1.0f;
        currState.enabled = true;
        isPlaying = true;

        animation.Sample();
    }

    /// <summary>
    /// onAnimationEnded is raised only when a state has been set.
    /// </summary>
    public void StopAnimation()
    {
        if (currState != null)
        {
            currState.enabled = false;
            isPlaying = false;
            if (onAnimationEnded != null)
                onAnimationEnded(currState.name);
        }
    }

    public void ForceStop()
    {
        if (currState != null)
        {
            currState.enabled = false;
            isPlaying = false;
        }
    }

    public float Length
    {
        get
        {
            // Returns 0 before any state has been chosen.
            if (currState != null)
                return currState.length;
            return 0f;
        }
    }

    public float CurrentTime
    {
        get
        {
            // Clamped because currTime can run past either end of the clip on the frame a
            // non-looping playback stops.
            return Mathf.Clamp(currTime, 0, currState.length);
        }
    }

    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }
}
