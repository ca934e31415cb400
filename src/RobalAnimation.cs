/*
 * Drives one segment's legacy Animation component: walking, ice walking, random idles, eating and
 * crashing are layered by blending weights on named AnimationStates, not by hard switches.
 * Initialize must run first, because it caches the states every other method reads and derives the
 * segment's walk phase from its id. A segment with no id counts as the head. The end segment
 * mirrors its idle choices onto the last body node through SyncWithLastNode and SyncIdleState, so
 * both show the same clip. Idle cycling runs as the RandomIdleState coroutine, which the walk and
 * crash methods stop.
 */
using UnityEngine;
using System.Collections;

public class RobalAnimation : MonoBehaviour {

    public AnimationClip[] walkAnimations;
    public AnimationClip[] idleAnimations;
    public Animation modelAnimation;


    private AnimationState walkState;
    private AnimationState idleState;
    private AnimationState eatState;
    private AnimationState crushState;
    private AnimationState iceWalkState;
    public bool IsEnd;

    private int segmentId = -1;
    private int real_id = -1;

    private Robal robalMain;

    private float freq = 10F;
    private float walkSpeed = 3.4F;

    private bool isWalking;
    private bool isOnIce;

    public OnAnimationEvent animationEvent;

    private int prevTup;

    private float walkAnimationSpeed;
    /// <summary>
    /// Footstep handler raised through animationEvent; only segments 0 and 3 subscribe in
    /// Initialize. It plays only while the walk clip carries real weight. It picks one of four
    /// clips without repeating the last: Range(1, 5) gives 1 to 4, a repeated 4 wraps to 1, and any
    /// other repeat steps up by one.
    /// </summary>
    void PlayWalkSound(int p)
    {
        if (walkState.weight > 0.2f)
        {
            int t = UnityEngine.Random.Range(1, 5);
            if (t == prevTup)
            {
                if (t == 4)
                    t = 1;
                else
                    t++;
            }
            prevTup = t;
            SoundPlayer sp = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.Custom, string.Format("tup{0}", t));
            sp.customVolume = 0.3f;
            sp.AdjustCustomVolume(1);
        }
    }
    /// <summary>
    /// Resets all per-instance state, then caches animation states. The walk and ice-walk states
    /// come from walkAnimations[0] and [1], so that array needs at least two entries.
    /// </summary>
    public void Initialize(Robal robalMain, int id = -1)
    {
        prevTup = 0;
        walkSpeed = 3.4F;
        freq = 10F;
        segmentId = -1;
        real_id = -1;
        walkAnimationSpeed = 1;
        isWalking = false;
        isOnIce = false;

        if (id > -1)
        {
            // Takes id modulo freq: for id 23 this is 23 - 2*10 = 3, so the walk phase repeats
            // every ten segments.
            segmentId =(int)(id - (int)( id/freq)*freq);
            real_id = id;
            if(real_id == 0 || real_id == 3)
            {
               if(!IsEnd)
                animationEvent.SendEvent += new OnEvent(PlayWalkSound); 
            }
        }

        this.robalMain = robalMain;

        eatState = modelAnimation["WcinanieKulek"];
        eatState.wrapMode = WrapMode.Once;

        if (modelAnimation["Rozbicie"] != null)
        {
            crushState = modelAnimation["Rozbicie"];
            crushState.wrapMode = WrapMode.Once;
        }

      
        walkState = modelAnimation[walkAnimations[0].name];
        iceWalkState = modelAnimation[walkAnimations[1].name];
        iceWalkState.speed = 1.8F;
    }

    /// <summary>
    /// Gives the end segment its phase from its id, the same way Initialize does, without touching
    /// event subscriptions or cached states.
    /// </summary>
    public void SetEndSegmentId(int id)
    {
        segmentId = (int)(id - (int)(id / freq) * freq);
        real_id = id;
    }

    /// <summary>
    /// Returns at once if already walking, so repeated calls don't restart the clip. A negative
    /// startTime asks for a quicker 0.2 s fade and is then treated as 0.
    /// </summary>
    public void StartWalking(float startTime = 0)
    {
        if (isWalking)
            return;

        isWalking = true;

        walkState.speed = walkAnimationSpeed;
        modelAnimation.Stop(crashAnimation.name);

        float fadeIdleLen = 0.5F;
        if(startTime < 0)
        {
            fadeIdleLen = 0.2F;
            startTime = 0;
        }
        StopIdle(fadeIdleLen);
        // On ice the ice walk clip stands in for the normal walk, as WalkOnIce blends them.
        modelAnimation.Blend(walkState.name, isOnIce ? 0 : 1, fadeIdleLen);
        // Offsets each segment by a tenth of the clip per segmentId, so the body walks in a wave:
        // with a 1 s clip, segment 3 starts at startTime + 0.3.
        walkState.time = startTime + walkState.length/freq*segmentId;

        // Sample applies the new weights and time in this frame rather than on the next update.
        modelAnimation.Sample();
    }

    /// <summary>
    /// Fades the ice clip in or out and, while walking, fades the normal walk the opposite way, so
    /// the two weights stay complementary. Asking for the current state again does nothing.
    /// </summary>
    public void WalkOnIce(bool state)
    {
        if (isOnIce == state)
            return;

        isOnIce = state;

        if (state)
        {
            modelAnimation.Blend(iceWalkState.name, 1, 0.15F);

            if (isWalking)
                modelAnimation.Blend(walkState.name, 0, 0.15F);
        }
        else
        {
            modelAnimation.Blend(iceWalkState.name, 0, 0.15F);

            if (isWalking)
                modelAnimation.Blend(walkState.name, 1, 0.15F);
        }
    }

    /// <summary>
    /// Fades both walk clips out and clears the ice flag, then begins idling only if CanStartIdle
    /// allows it.
    /// </summary>
    public void StopWalking()
    {
        isWalking = false;

        if (walkState != null)
            modelAnimation.Blend(walkState.name, 0, 0.2F);

        if (isOnIce)
        {
            isOnIce = false;
            modelAnimation.Blend(iceWalkState.name, 0, 0.2F);
        }

        if (CanStartIdle())
            StartCoroutine("RandomIdleState");
    }

    /// <summary>
    /// Idle is blocked while the game waits. The head and end may always idle. The node at
    /// NodeCount-1 holds off while the node at NodeCount has just spawned, and the node at
    /// NodeCount itself never starts idle here.
    /// </summary>
    private bool CanStartIdle()
    {
        if (GameUI.Instance.GameState == GameState.Waiting)
            return false;

        if (IsEnd || IsHead)
            return true;

        if (real_id == robalMain.NodeCount-1)
        {
            if( robalMain.RobalNode[robalMain.NodeCount].JustSpawned)
                return false;

            return true;
        }
        else if (real_id == robalMain.NodeCount)
            return false;

        return true;
    }

    private AnimationState RandomWalk()
    {
        return modelAnimation[walkAnimations[0].name];
    }

    /// <summary>
    /// Stopping the coroutine by name works because it is started with the same name string.
    /// </summary>
    public void StopIdle(float fadeLenght=0.2F)
    {
        StopCoroutine("RandomIdleState");

        if (idleState != null)
            modelAnimation.Blend(idleState.name, 0, fadeLenght);
    }

    public void StartIdle()
    {
        isWalking = false;

        StopCoroutine("RandomIdleState");
        StartCoroutine("RandomIdleState");
    }

    /// <summary>
    /// Each pass picks a random idle clip, stepping the index by one (with wrap) if it matches the
    /// current clip. It then fades the old clip out over 0.8 s and the new one in, and waits 4 to 6
    /// seconds.
    /// </summary>
    IEnumerator RandomIdleState()
    {
        // On the first pass a body segment jumps into its clip at a random time, so segments don't
        // idle in unison; the head skips this and restarts each clip from the beginning.
        bool firstLoop = true;
        modelAnimation.Stop(crashAnimation.name);
        if (IsHead)
            firstLoop = false;

        if (modelAnimation.IsPlaying(crashAnimation.name))
        {
            modelAnimation.Stop(crashAnimation.name);
        }

        while (true)
        {
            int r = Random.Range(0, idleAnimations.Length);

            if (idleState != null)
            {
                if (string.Equals(modelAnimation[idleAnimations[r].name].name, idleState.name))
                {
                    r++;
                    if (r == idleAnimations.Length)
                        r = 0;
                }
                if (!firstLoop)
                {
                    modelAnimation.Blend(idleState.name, 0, 0.8F);
                    if (IsEnd) SyncWithLastNode(idleState.name, idleState.time, AnimationMode.Blend, 0);
                }

                idleState = modelAnimation[idleAnimations[r].name];

                if (firstLoop && !IsHead)
                {
                    modelAnimation.Blend(idleState.name, 1, 0.2F);

                    float deltaTime = Random.Range(0, idleState.length);
                    idleState.time= deltaTime;
                    firstLoop = false;
                    if (IsEnd) SyncWithLastNode(idleState.name, deltaTime, AnimationMode.Play, 1);
                }
                else
                {
                    modelAnimation.Blend(idleState.name, 1, 0.8F);
                    
                    if (IsHead)
                        idleState.normalizedTime = 0;

                    if (IsEnd) SyncWithLastNode(idleState.name, idleState.time, AnimationMode.Blend, 1);
                }
            }
            else
            {

                idleState = modelAnimation[idleAnimations[r].name];

                if (firstLoop && !IsHead)
                {
                    modelAnimation.Play(idleState.name);

                    float deltaTime = Random.Range(0, idleState.length);
                    idleState.time = deltaTime;
                    firstLoop = false;
                    if (IsEnd) SyncWithLastNode(idleState.name, deltaTime, AnimationMode.Play, 1);
                }
                else
                {
                    modelAnimation.Blend(idleState.name, 1, 0.8F);

                    if (IsHead)
                        idleState.normalizedTime = 0;

                    if (IsEnd) SyncWithLastNode(idleState.name, idleState.time, AnimationMode.Blend, 1);
                }
            }
            float randomLength = UnityEngine.Random.Range(4.0f, 6.0F);


            yield return new WaitForSeconds(randomLength);
        }

    }

    /// <summary>
    /// Targets the node at index NodeCount, or the one before it while that node has just spawned.
    /// </summary>
    void SyncWithLastNode(string name, float time,AnimationMode animationMode, float weight = 1)
    {
        if (!robalMain.RobalNode[robalMain.NodeCount].JustSpawned)
            robalMain.RobalNode[robalMain.NodeCount].animationManager.SyncIdleState(name, time, animationMode, weight);
        else
            robalMain.RobalNode[robalMain.NodeCount - 1].animationManager.SyncIdleState(name, time, animationMode, weight);
            
    }

    /// <summary>
    /// Receiving side of SyncWithLastNode: adopts the given clip as its own idle state at the same
    /// time, so the two segments stay in step.
    /// </summary>
    public void SyncIdleState(string name, float time, AnimationMode animationMode, float weight = 1)
    {
        idleState = modelAnimation[name];

        if (animationMode == AnimationMode.Play)
            modelAnimation.Play(name);
        if(animationMode == AnimationMode.Blend)
            modelAnimation.Blend(name, weight, 0.8F);
            
        modelAnimation[name].time = time;
    }

    /// <summary>
    /// segmentId stays -1 only when Initialize got no id and SetEndSegmentId was not called.
    /// </summary>
    bool IsHead
    {
        get
        {
            return segmentId == -1;
        }
    }

    public float WalkStateTime
    {
        get
        {
            return walkState.time;
        }
    }

    public float WalkStateSpeed
    {
        get
        {
            return walkState.speed;
        }
        // Maps the input to clip speed with walkSpeed 3.4. Zero or negative values scale linearly,
        // so -1 gives -3.4. Positive values start from half speed: 0.5 gives 1.7 + 0.85 = 2.55,
        // and 1 gives 3.4. The ice walk plays at half that rate.
        set
        {
            if(value <= 0)
                walkAnimationSpeed = value*(walkSpeed);
            else
                walkAnimationSpeed = walkSpeed / 2 + (value * (walkSpeed / 2));

            if (walkState != null)
                walkState.speed = walkAnimationSpeed;

            if (iceWalkState != null)
                iceWalkState.speed = walkAnimationSpeed*0.5f;
        }
    }
    
    /// <summary>
    /// The eat clip's position follows the head's NormalizedDelta instead of running freely. In
    /// replay it plays backwards at the same 3.6 rate from the mirrored point, so a delta of 0.25
    /// starts it at 0.75.
    /// </summary>
    public void Eat(bool replayOn)
    {
        float speed = 3.6F;
        modelAnimation.CrossFade(eatState.name,0.3F);
        if (replayOn)
        {
            eatState.speed = -speed;
            eatState.normalizedTime = 1 - SceneManager.Instance.RobalMain.Head.NormalizedDelta;
        }
        else
        {
            eatState.speed = speed;
            eatState.normalizedTime = SceneManager.Instance.RobalMain.Head.NormalizedDelta;
        }

        modelAnimation.Sample();
    }
    public AnimationClip crashAnimation;
    
    /// <summary>
    /// Stops idle and walk, then restarts the crash clip from normalizedTime deltaTime, 1.5 times
    /// faster on the head. Sample shows the pose in the same frame.
    /// </summary>
    public void HeadCrash(float deltaTime = 0f, float speed = 1)
    {
        StopIdle(0.2F);
        if (walkState != null)
            modelAnimation.Blend(walkState.name, 0, 0.2F);

       
        modelAnimation.Stop(crashAnimation.name);
        if (IsHead)
            speed *= 1.5F;

        modelAnimation[crashAnimation.name].speed = speed;
        modelAnimation.Blend(crashAnimation.name, 1, 0.2F);
        modelAnimation[crashAnimation.name].normalizedTime = deltaTime;
        modelAnimation.Sample();
    }

    /// <summary>
    /// Clamped so callers get a 0..1 progress fraction even when normalizedTime runs past either
    /// end of the clip.
    /// </summary>
    public float CrashDeltaTime
    {
        get
        {
            return Mathf.Clamp(modelAnimation[crashAnimation.name].normalizedTime, 0f,1f);
        }
    }
}
