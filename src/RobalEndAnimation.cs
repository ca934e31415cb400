/*
 * Plays a segment model's clips: random idle clips, a walk cycle, one clip shared by Eat and
 * CrushWall, and a crash clip. Idle runs as a coroutine that is stopped when walking starts and
 * restarted when it stops. Each segment index is folded into one of ten slots, which offsets the
 * walk phase and randomises the first idle start so segments don't move in lockstep.
 */
using UnityEngine;
using System.Collections;
using System;

public class RobalEndAnimation : MonoBehaviour
{
    public AnimationClip[] walkAnimations = null;
    public AnimationClip[] idleAnimations = null;
    public Animation modelAnimation = null;

    private AnimationState walkState;
    private AnimationState idleState;
    private AnimationState eatState;

    float walkSpeed = 3.4f;

    float freq = 10f;

    float walkAnimationSpeed;

    int segmentId = -1;

    public AnimationClip crashAnimation = null;

    /// <summary>
    /// id modulo freq: id 23 gives 23 - 2 * 10 = 3. With the default -1 the first idle clip is
    /// forced to index 0.
    /// </summary>
    public void Initialize(int id = -1)
    {
        if (id > -1)
        {
            segmentId = (int)(id - (int)(id / freq) * freq);
        }

        StartIdle();

        eatState = modelAnimation["WcinanieKulek"];
        eatState.wrapMode = WrapMode.Once;
    }

    public void StartWalking(float startTime = 0)
    {
        walkState = RandomWalk();
        walkState.speed = walkAnimationSpeed;


        float transitionTime = 0.5f;


        // A negative startTime asks for a quicker 0.2 s blend starting at time 0.
        if (startTime < 0)
        {
            transitionTime = 0.2f;
            startTime = 0;
        }


        if (idleState != null)
        {
            modelAnimation.Blend(idleState.name, 0, transitionTime);
        }
        modelAnimation.Blend(walkState.name, 1, transitionTime);

        // Shifts the walk phase by a tenth of the clip length per slot.
        walkState.time = startTime + walkState.length / freq * segmentId;

        StopCoroutine("RandomIdleState");
    }

    public void StopWalking()
    {
        if (walkState != null)
        {
            modelAnimation.Blend(walkState.name, 0, 0.1f);
        }

        StartCoroutine("RandomIdleState");
    }

    AnimationState RandomWalk()
    {
        int r = 0;

        return modelAnimation[walkAnimations[r].name];
    }

    public void StartIdle()
    {
        // Stopped first so only one idle loop runs; started by name so StopCoroutine with the name
        // can stop it.
        StopCoroutine("RandomIdleState");
        StartCoroutine("RandomIdleState");
    }

    IEnumerator RandomIdleState()
    {
        bool firstLoop = true;

        while (true)
        {
            int r = UnityEngine.Random.Range(0, idleAnimations.Length);
            if (firstLoop && segmentId == -1)
            {
                r = 0;
                firstLoop = false;
            }

            idleState = modelAnimation[idleAnimations[r].name];
            modelAnimation.Blend(idleState.name, 1, 0.8f);

            if (firstLoop && segmentId > -1)
            {
                float deltaTime = UnityEngine.Random.Range(0f, idleState.length);
                idleState.time = deltaTime;
                firstLoop = false;
            }

            yield return new WaitForSeconds(6.0f);

            modelAnimation.Blend(idleState.name, 0, 0.8f);
        }
    }

    public float WalkStateTime
    {
        get { return walkState.time; }
    }

    /// <summary>
    /// Positive values map into half to full walkSpeed: 1 gives 3.4, 0.5 gives 2.55. Zero or
    /// negative values scale walkSpeed directly, so -1 gives -3.4 for backwards play.
    /// </summary>
    public float WalkStateSpeed
    {
        get { return walkState.speed; }
        set
        {
            if (value > 0)
            {
                walkAnimationSpeed = walkSpeed / 2 + value * walkSpeed / 2;
            }
            else
            {
                walkAnimationSpeed = value * walkSpeed;
            }
            
            if (walkState != null)
            {
                walkState.speed = walkAnimationSpeed;
            }
        }
    }

    /// <summary>
    /// Stop then Play restarts the clip; replay runs it backwards from 1 - NormalizedDelta.
    /// </summary>
    public void Eat(bool replayOn)
    {
        float speed = 2.975f;

        modelAnimation.Stop(eatState.name);
        modelAnimation.Play(eatState.name);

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

    public void CrushWall(bool replayOn)
    {
        float speed = 2.975f;

        modelAnimation.Stop(eatState.name);
        modelAnimation.Play(eatState.name);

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

    public void HeadCrash()
    {
        modelAnimation.CrossFade(crashAnimation.name, 0.3f);
    }

    public float CrashDeltaTime
    {
        get
        {
            return modelAnimation[crashAnimation.name].normalizedTime;
        }
    }
}
