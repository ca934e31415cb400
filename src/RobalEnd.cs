/*
 * Drives one trailing segment of a Robal body along a recorded list of moves, both in forward play
 * and in replay. The segment's place on the path is its index counted back from the newest move,
 * so CurrentMoveId, PreviousMoveId and NextMoveId shift as the move count grows. StartMovement
 * snaps the segment onto its node through RefreshTransform and starts three kinds of motion: the
 * base move animator, a vertical clip on segUpDown and a turn clip on segRotation. Each clip is
 * sampled at the head's NormalizedDelta so segments keep pace with the head. Replay runs the same
 * clips backwards or through their reverse counterparts, and SmoothStart ramps the shared
 * animationSpeed from 0 to 1.
 */
using UnityEngine;

public class RobalEnd : RobalBase
{
    public GameObject segRenderer = null;
    public GameObject segUpDown = null;
    public GameObject segRotation = null;

    /// <summary>
    /// Index of this segment behind the head; with MoveCount 10 and segmentId 3 the current move is
    /// index 6.
    /// </summary>
    int segmentId = 0;

    int segmentOffset = 0;

    public Animation segUpDownAnimation;
    public Animation segRotationAnimation;
    public Animation segRendererAnimation;

    /// <summary>
    /// True only for the StartMovement call that found the segment Waiting; while set, SmoothStart
    /// leaves the vertical clip's speed alone, so the frozen up/down pose is not resumed during
    /// that step.
    /// </summary>
    bool waitOneNode = false;

    /// <summary>
    /// Clip states currently driven on segUpDown, segRotation and segRenderer; null means no clip
    /// of that kind is active, and the pause, resume and ramp code skip null ones.
    /// </summary>
    public AnimationState verticalAnimation = null;
    public AnimationState horizontalAnimation = null;
    public AnimationState segmentAnimation = null;
    /// <summary>
    /// Facing set by RefreshTransform and passed to AnimationType to pick the move animation.
    /// </summary>
    Direction currDirection = Direction.Left;

    /// <summary>
    /// Node this segment heads to, exposed through NextNodeId.
    /// </summary>
    private int nextNodeId = 0;

    /// <summary>
    /// Playback multiplier from 0 to 1, ramped by SmoothStart and set straight to 1 when starting
    /// without the ramp or entering replay.
    /// </summary>
    float animationSpeed;

    bool isHiden = false;

    public NodeBounce bounceNode;

    #region base robal
    /// <summary>
    /// Must run before any movement: it hooks NodeReached to the move animator's end event, hands
    /// the animation manager the index one below segmentId, starts idle and places the segment on
    /// its node for the current moves.
    /// </summary>
    public void Initialize(int segmentId, Robal robalRef)
    {
        InitVariables();

        this.segmentId = segmentId;
        RobalMain = robalRef;
        moveAnimator.AnimationEnded += NodeReached;

        animationManager.Initialize(robalRef, segmentId - 1);
        animationManager.StartIdle();

        RefreshTransform(segmentId);
    }

    /// <summary>
    /// A Waiting segment stays Waiting across node arrivals; any other state returns to Default. It
    /// writes the backing field directly rather than the State property.
    /// </summary>
    public override void NodeReached()
    {
        if (State != RobalNodeState.Waiting)
        {
            _state = RobalNodeState.Default;
        }
    }
    #endregion

    public int SegmentId
    {
        get { return segmentId; }
        set { segmentId = value; }
    }

    /// <summary>
    /// The animation manager gets newId - 1 while the transform is refreshed at newId + 1, so with
    /// newId 4 the manager sees 3 and the segment is placed on the move MoveCount - 6, one older
    /// than its own current move.
    /// </summary>
    public void ChangeSegmentPosition(int newId)
    {
        animationManager.SetEndSegmentId(newId - 1);

        segmentId = newId;
        RefreshTransform(newId + 1);
    }

    /// <summary>
    /// Marks the segment Waiting at index id; the next StartMovement then takes its waiting branch,
    /// which places the segment one move newer and clears the state.
    /// </summary>
    public void PauseMovement(int id)
    {
        segmentId = id;
        animationManager.SetEndSegmentId(segmentId - 1);
        State = RobalNodeState.Waiting;
    }

    public override void StartMoving()
    {
        StartMovement(false, false);
    }

    /// <summary>
    /// Cancels the speed ramp, puts the animation manager into idle, snaps both clips to their end
    /// poses through RefreshAnimations and freezes them at speed 0. Stopping by name works because
    /// SmoothStart is also started by name.
    /// </summary>
    public override void StopMoving()
    {
        StopCoroutine("SmoothStart");
        animationManager.StartIdle();

        RefreshAnimations();
        AnimationPause();
    }

    /// <summary>
    /// The three indexes count back from the newest move: MoveCount 10 and segmentId 3 give next 7,
    /// current 6, previous 5. For segment 0, NextMoveId equals MoveCount itself.
    /// </summary>
    private int NextMoveId
    {
        get { return RobalMain.moveManager.MoveCount - segmentId; }
    }

    private int CurrentMoveId
    {
        get { return RobalMain.moveManager.MoveCount - 1 - segmentId; }
    }

    private int PreviousMoveId
    {
        get { return RobalMain.moveManager.MoveCount - 2 - segmentId; }
    }

    /// <summary>
    /// Begins one step of motion. A Waiting segment is placed one move ahead and started with an
    /// offset animation type while its vertical clip stays frozen. Otherwise the vertical clip of
    /// the current move is chosen and sampled at the head's progress, then the turn and move
    /// animations start; with inverseAnimation the running vertical clip is instead flipped to its
    /// reverse at the same elapsed time.
    /// </summary>
    public virtual void StartMovement(bool justDie = false, bool inverseAnimation = false)
    {

        // The flag is cleared and then set again only if this call starts from Waiting, so it
        // lasts exactly one step.
        if (waitOneNode)
        {
            waitOneNode = false;
        }

        if (State == RobalNodeState.Waiting)
        {
            waitOneNode = true;
        }

        // The 0.5 s ramp is used only when the body is already moving outside replay; replay
        // always takes the else branch, where the walk speed becomes -1.
        if (RobalMain.IsMovingStarted && !replayOn)
        {
            StartCoroutine("SmoothStart", 0.5f);

        }
        else
        {
            animationSpeed = 1.0f;
            moveAnimator.AnimationSpeed = animationSpeed;
            if (!replayOn)
            {
                animationManager.WalkStateSpeed = animationSpeed;
            }
            else
            {
                animationManager.WalkStateSpeed = -1f;
            }
        }


        CheckPortal();


        if (State == RobalNodeState.Waiting)
        {
            if (verticalAnimation != null)
            {
                verticalAnimation.speed = 0;
            }

            // Forward play uses segmentId - 1, the move one step newer than the segment's own;
            // replay keeps segmentId.
            int type;
            if (replayOn)
            {
                RefreshTransform(segmentId);
                type = AnimationType(currDirection) + 4;
            }
            else
            {
                RefreshTransform(segmentId - 1);
                type = AnimationType(currDirection) + 2;
            }

            moveAnimator.StartAnimation(type);


            SegmentTurnAnimation(true);

            // Clearing Waiting here makes the next call take the normal branch.
            State = RobalNodeState.Default;
        }
        else
        {
            RefreshTransform(segmentId);

            if (!inverseAnimation)
            {
                BaseMove move = GetMove(CurrentMoveId);
                BaseMove moveOld = null;
                // Divisor from CalculateMulti that scales the head's step progress into this
                // clip's normalized time.
                float multi = CalculateMulti(move.AnimationName);
                // Runs only when the move stores a vertical clip time above -1 and segUpDown has a
                // state with that clip name.
                if (move.AnimationNormalizedTime > -1 && segUpDownAnimation[move.AnimationName])
                {
                    if (replayOn)
                    {
                        // Replay uses the reverse of the current move's clip; when the current
                        // move names none, the previous move's clip is reversed instead.
                        if (move.AnimationName != string.Empty)
                        {
                            verticalAnimation = segUpDownAnimation[InverseAnimation(move.AnimationName)];
                        }
                        else
                        {
                            moveOld = GetMove(PreviousMoveId);
                            if (moveOld.AnimationNormalizedTime > -1)
                            {
                                verticalAnimation = segUpDownAnimation[InverseAnimation(moveOld.AnimationName)];
                                multi = CalculateMulti(move.AnimationName);
                            }
                        }
                    }
                    else
                    {
                        verticalAnimation = segUpDownAnimation[move.AnimationName];
                    }


                    // Stopping first clears any other vertical clip still playing before the
                    // chosen one starts.
                    segUpDownAnimation.Stop();
                    segUpDownAnimation.Play(verticalAnimation.name);


                    // Replay runs backwards: speed -1 and time counted down from the stored time.
                    // When the previous move had a clip and this one starts at 0, the countdown
                    // starts from 1 instead.
                    if (replayOn)
                    {
                        moveOld = GetMove(PreviousMoveId);
                        verticalAnimation.speed = -1;
                        if (moveOld.AnimationNormalizedTime > -1 && move.AnimationNormalizedTime == 0)
                        {
                            verticalAnimation.normalizedTime = 1 - (RobalMain.Head.NormalizedDelta / multi);
                        }
                        else
                        {
                            verticalAnimation.normalizedTime = move.AnimationNormalizedTime - (RobalMain.Head.NormalizedDelta / multi); ;
                        }
                    }
                    else
                    {
                        // Forward: stored time plus scaled head progress, capped at 1. Time 0.5,
                        // NormalizedDelta 0.4 and multi 2 give 0.7; 0.9 + 0.4 / 2 = 1.1 is capped
                        // to 1.
                        float delta = move.AnimationNormalizedTime + RobalMain.Head.NormalizedDelta / multi;
                        if (delta > 1f)
                        {
                            delta = 1f;
                        }

                        verticalAnimation.normalizedTime = delta;
                    }

                    // Sample applies the pose this frame rather than at the next animation update.
                    segUpDownAnimation.Sample();


                }
                else
                {
                    // No vertical clip for this move, so pause, resume and ramp skip it.
                    verticalAnimation = null;
                }


                SegmentTurnAnimation();
                AnimationResume();

                moveAnimator.StartAnimation(AnimationType(currDirection));
            }
            else
            {
                // Flips the running vertical clip to its reverse counterpart, carrying over the
                // elapsed time in seconds.
                if (inverseAnimation && segUpDownAnimation.isPlaying)
                {
                    float time = 0;

                    time = verticalAnimation.time;
                    verticalAnimation = segUpDownAnimation[InverseAnimation(verticalAnimation.name)];
                    segUpDownAnimation.Stop();
                    segUpDownAnimation.Play(verticalAnimation.name);
                    verticalAnimation.time = time;
                    segUpDownAnimation.Sample();
                }
                else
                {
                    verticalAnimation = null;
                }

                // The turn clip is reversed in place rather than swapped for another clip.
                InverseTurnAnimation();
                AnimationResume();
                moveAnimator.StartAnimation(AnimationType(currDirection));
            }
        }
    }

    /// <summary>
    /// If the current move went through a portal, tells the scene manager the portal type of that
    /// move's node: as an exit in forward play, as an entrance in replay.
    /// </summary>
    protected virtual void CheckPortal()
    {
        if (!replayOn)
        {
            BaseMove move = GetMove(CurrentMoveId);
            if (move.PortalNodeId != -1)
            {

                RobalMain.sceneManager.SetTeleportExit(RobalMain.path.pathNode[move.NodeId].portalType);
            }
        }
        else
        {
            BaseMove move = GetMove(CurrentMoveId);
            if (move.PortalNodeId != -1)
            {

                RobalMain.sceneManager.SetTeleportEnter(RobalMain.path.pathNode[move.NodeId].portalType);
            }
        }
    }

    /// <summary>
    /// True once segUpDown has dropped below local y -0.10.
    /// </summary>
    public bool IsUnder()
    {
        if (segUpDown.transform.localPosition.y < -0.10f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaving replay stops the move animator's clip and recentres it; entering replay drops any
    /// running ramp and fixes all speeds at 1, since replay direction comes from negative clip
    /// speeds instead.
    /// </summary>
    public override void Replay(bool on)
    {
        base.Replay(on);

        if (!replayOn)
        {
            moveAnimator.animation.Stop();
            moveAnimator.transform.localPosition = Vector3.zero;
        }
        else
        {
            StopCoroutine("SmoothStart");
            animationSpeed = 1.0f;
            moveAnimator.AnimationSpeed = animationSpeed;
            animationManager.WalkStateSpeed = animationSpeed;
        }
    }

    /// <summary>
    /// Forward play only: re-poses the vertical clip at the current move's stored time with speed 1
    /// and rewinds the turn clip to its start.
    /// </summary>
    public void AnimationSample()
    {
        if (!replayOn)
        {
            BaseMove move = GetMove(CurrentMoveId);
            if (move.AnimationNormalizedTime > -1 && segUpDownAnimation[move.AnimationName])
            {
                verticalAnimation = segUpDownAnimation[move.AnimationName];
                segUpDownAnimation.Stop();
                verticalAnimation.speed = 1;
                segUpDownAnimation.Play(verticalAnimation.name);
                verticalAnimation.normalizedTime = move.AnimationNormalizedTime;
                segUpDownAnimation.Sample();
            }
            else
            {
                verticalAnimation = null;
            }

            if (horizontalAnimation != null)
            {
                horizontalAnimation.normalizedTime = 0; ;
                segRotationAnimation.Sample();
            }
        }
    }

    /// <summary>
    /// segmentId is used as the index into RobalMain.RobalNode, so it must match this segment's
    /// position in that list; later entries shift down by one.
    /// </summary>
    public virtual void SelfDestroy()
    {
        RobalMain.RobalNode.RemoveAt(segmentId);
        Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Freezing by speed 0 keeps the current time, so AnimationResume continues from the same pose.
    /// </summary>
    public void AnimationPause()
    {
        if (verticalAnimation != null)
        {
            verticalAnimation.speed = 0;
        }

        if (horizontalAnimation != null)
        {
            horizontalAnimation.speed = 0;
        }
    }

    /// <summary>
    /// Replay always runs at -1 whatever the ramp; forward uses animationSpeed, which may still be
    /// mid-ramp.
    /// </summary>
    public void AnimationResume()
    {
        if (verticalAnimation != null)
        {
            if (replayOn)
            {
                verticalAnimation.speed = -1;
            }
            else
            {
                verticalAnimation.speed = animationSpeed;
            }
        }

        if (horizontalAnimation != null)
        {
            if (replayOn)
            {
                horizontalAnimation.speed = -1;
            }
            else
            {
                horizontalAnimation.speed = animationSpeed;
            }
        }
    }

    /// <summary>
    /// Reverses the turn clip at the current speed; it only acts while segRotation is playing, and
    /// then reads horizontalAnimation.
    /// </summary>
    void InverseTurnAnimation()
    {
        if (segRotationAnimation.isPlaying)
        {
            horizontalAnimation.speed = -animationSpeed;
            segRotationAnimation.Sample();
        }
    }

    /// <summary>
    /// Places the segment on the node of move MoveCount - 1 - id and picks its facing. Forward play
    /// prefers the move's portal node and portal direction when it has one; replay takes that
    /// move's node but the inverted direction of the next older move, MoveCount - 2 - id. The
    /// facing selects one of four base rotations, or identity if none matches.
    /// </summary>
    public void RefreshTransform(int id)
    {
        BaseMove move;

        if (replayOn)
        {
            move = GetMove(RobalMain.moveManager.MoveCount - 1 - id);
            transform.position = RobalMain.pathAsset.pathNode[move.NodeId].Position;

            move = GetMove(RobalMain.moveManager.MoveCount - 2 - id);
            currDirection = InverseDirection(move.Direction);

        }
        else
        {
            move = GetMove(RobalMain.moveManager.MoveCount - 1 - id);
            if (move.PortalNodeId > -1)
            {
                transform.position = RobalMain.pathAsset.pathNode[move.PortalNodeId].Position;
                currDirection = move.PortalDirection;
            }
            else
            {
                transform.position = RobalMain.pathAsset.pathNode[move.NodeId].Position;
                currDirection = move.Direction;
            }
        }

        Quaternion q = Quaternion.Euler(Vector3.zero);
        if (currDirection == Direction.Left) q = leftRotation;
        if (currDirection == Direction.Right) q = rightRotation;
        if (currDirection == Direction.Up) q = upRotation;
        if (currDirection == Direction.Down) q = downRotation;

        BaseMove nextMove = null;
        // The next node is that of the newer move MoveCount - id; for id 0 there is none, so the
        // Robal's current node is used.
        if (id > 0)
        {
            nextMove = GetMove(RobalMain.moveManager.MoveCount - id);
            nextNodeId = nextMove.NodeId;
        }
        else
        {
            nextNodeId = RobalMain.CurrNodeId;
        }

        if (id > 1)
        {
            nextMove = GetMove(RobalMain.moveManager.MoveCount - id + 1);
        }

        transform.localRotation = q;

        // Replay turns the rotation child to leftRotation; forward play resets it to identity.
        if (replayOn)
        {
            segRotation.transform.localRotation = leftRotation;
        }
        else
        {
            segRotation.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public int NextNodeId
    {
        get { return nextNodeId; }
    }

    /// <summary>
    /// Maps each vertical clip to its _reverse twin and back, and each turn clip to the opposite
    /// side with the other phase number, so turn_right_1 gives turn_left_2. Any other name comes
    /// back unchanged.
    /// </summary>
    string InverseAnimation(string name)
    {
        if (name == "tunel_down") return "tunel_down_reverse";
        if (name == "tunel_up") return "tunel_up_reverse";
        if (name == "rampa") return "rampa_reverse";

        if (name == "tunel_down_reverse") return "tunel_down";
        if (name == "tunel_up_reverse") return "tunel_up";
        if (name == "rampa_reverse") return "rampa";

        if (name == "turn_right_1") return "turn_left_2";
        if (name == "turn_right_2") return "turn_left_1";

        if (name == "turn_left_1") return "turn_right_2";
        if (name == "turn_left_2") return "turn_right_1";

        return name;
    }

    /// <summary>
    /// Always resets the turn clip and segRenderer pose first, even when it returns empty. A turn
    /// still ahead (nextDirection differs) gives a _1 clip; a turn just made (lastDirection
    /// differs, next equals current) gives a _2 clip. Left then Down gives turn_left_1; last Left,
    /// current Down, next Down gives turn_left_2. Straight runs and opposite pairs such as Left to
    /// Right match no case and return empty.
    /// </summary>
    public string CheckForTurn(Direction lastDirection, Direction direction, Direction nextDirection)
    {
        segRotationAnimation.Stop();
        segRenderer.transform.localRotation = Quaternion.Euler(Vector2.zero);
        segRenderer.transform.localPosition = Vector3.zero;

        if (nextDirection != direction)
        {
            if (direction == Direction.Left && nextDirection == Direction.Down)
            {
                return "turn_left_1";
            }

            if (direction == Direction.Left && nextDirection == Direction.Up)
            {
                return "turn_right_1";
            }


            if (direction == Direction.Right && nextDirection == Direction.Down)
            {
                return "turn_right_1";
            }

            if (direction == Direction.Right && nextDirection == Direction.Up)
            {
                return "turn_left_1";
            }


            if (direction == Direction.Up && nextDirection == Direction.Left)
            {
                return "turn_left_1";
            }

            if (direction == Direction.Up && nextDirection == Direction.Right)
            {
                return "turn_right_1";
            }


            if (direction == Direction.Down && nextDirection == Direction.Left)
            {
                return "turn_right_1";
            }

            if (direction == Direction.Down && nextDirection == Direction.Right)
            {
                return "turn_left_1";
            }
        }
        else
        {
            if (lastDirection != direction)
            {
                if (lastDirection == Direction.Left && direction == Direction.Down)
                {
                    return "turn_left_2";
                }

                if (lastDirection == Direction.Left && direction == Direction.Up)
                {
                    return "turn_right_2";
                }


                if (lastDirection == Direction.Right && direction == Direction.Down)
                {
                    return "turn_right_2";
                }

                if (lastDirection == Direction.Right && direction == Direction.Up)
                {
                    return "turn_left_2";
                }


                if (lastDirection == Direction.Up && direction == Direction.Left)
                {
                    return "turn_left_2";
                }

                if (lastDirection == Direction.Up && direction == Direction.Right)
                {
                    return "turn_right_2";
                }


                if (lastDirection == Direction.Down && direction == Direction.Left)
                {
                    return "turn_right_2";
                }

                if (lastDirection == Direction.Down && direction == Direction.Right)
                {
                    return "turn_left_2";
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Replay plays the reverse clip backwards from 1 - NormalizedDelta; forward play starts the
    /// clip at NormalizedDelta, keeping the turn at the head's point in the step.
    /// </summary>
    private void PlayChildAnimation(string name)
    {
        if (replayOn)
        {
            horizontalAnimation = segRotationAnimation[InverseAnimation(name)];
            horizontalAnimation.speed = -animationSpeed;
            segRotationAnimation.Stop();
            segRotationAnimation.Play(horizontalAnimation.name);
            horizontalAnimation.normalizedTime = 1 - RobalMain.Head.NormalizedDelta;
            segRotationAnimation.Sample();
        }
        else
        {
            horizontalAnimation = segRotationAnimation[name];
            horizontalAnimation.speed = animationSpeed;
            segRotationAnimation.Play(name);
            horizontalAnimation.normalizedTime = RobalMain.Head.NormalizedDelta;
            segRotationAnimation.Sample();
        }

    }

    /// <summary>
    /// Picks a turn clip from three consecutive move directions and plays it on segRotation. In
    /// replay the order is reversed: the current move acts as last, the previous as current and the
    /// one before as next.
    /// </summary>
    public void SegmentTurnAnimation(bool newAdd = false)
    {
        BaseMove currMove = GetMove(CurrentMoveId);
        string animName = string.Empty;

        if (replayOn)
        {
            // In both modes the result for segment 0 is dropped, so only CheckForTurn's pose reset
            // takes effect and the method returns at the empty check.
            if (segmentId == 0)
            {
                CheckForTurn(currMove.Direction, GetMove(PreviousMoveId).Direction, GetMove(PreviousMoveId - 1).Direction);
            }
            else
            {
                // Here and below, MoveCount > segmentId + 2 keeps PreviousMoveId - 1 at 0 or more:
                // segmentId 3 with MoveCount 6 gives indexes 1 and 0.
                if (RobalMain.moveManager.MoveCount > segmentId + 2)
                {
                    animName = CheckForTurn(currMove.Direction, GetMove(PreviousMoveId).Direction, GetMove(PreviousMoveId - 1).Direction);
                }
            }
        }
        else
        {
            if (segmentId == 0)
            {
                CheckForTurn(GetMove(PreviousMoveId).Direction, currMove.Direction, RobalMain.CurrDirection);
            }
            else
            {
                if (RobalMain.moveManager.MoveCount > segmentId + 2)
                {
                    BaseMove nextMove = GetMove(NextMoveId);
                    animName = CheckForTurn(GetMove(PreviousMoveId).Direction, currMove.Direction, nextMove.Direction);
                }
            }
        }

        if (string.IsNullOrEmpty(animName))
        {
            return;
        }


        segRotationAnimation.Stop();
        segRenderer.transform.localRotation = Quaternion.Euler(Vector2.zero);
        segRenderer.transform.localPosition = Vector3.zero;


        // newAdd, passed from the Waiting branch of StartMovement, switches to the _add clips with
        // the phase number flipped; replay also flips left and right and plays that clip forward
        // from NormalizedDelta instead of going through PlayChildAnimation.
        if (newAdd)
        {
            string anim = animName;
            if (!replayOn)
            {
                if (animName == "turn_left_1") anim = "turn_left_2_add";
                if (animName == "turn_left_2") anim = "turn_left_1_add";

                if (animName == "turn_right_1") anim = "turn_right_2_add";
                if (animName == "turn_right_2") anim = "turn_right_1_add";

                PlayChildAnimation(anim);
            }
            else
            {
                if (animName == "turn_left_1") anim = "turn_right_2_add";
                if (animName == "turn_left_2") anim = "turn_right_1_add";

                if (animName == "turn_right_1") anim = "turn_left_2_add";
                if (animName == "turn_right_2") anim = "turn_left_1_add";


                horizontalAnimation = segRotationAnimation[anim];
                horizontalAnimation.speed = animationSpeed;
                segRotationAnimation.Play(anim);
                horizontalAnimation.normalizedTime = RobalMain.Head.NormalizedDelta;
                segRotationAnimation.Sample();
            }
        }
        else
        {
            PlayChildAnimation(animName);
        }
    }

    /// <summary>
    /// Snaps clips to the pose of the relevant move: the next one while Waiting, else the current
    /// one. A negative stored time is treated as finished, 1, and the turn clip is set to its end.
    /// </summary>
    public void RefreshAnimations()
    {
        BaseMove move;

        if (State == RobalNodeState.Waiting)
        {
            move = GetMove(NextMoveId);
        }
        else
        {
            move = GetMove(CurrentMoveId);
        }

        if (move.AnimationName != string.Empty)
        {
            verticalAnimation = segUpDownAnimation[move.AnimationName];
            segUpDownAnimation.Play(verticalAnimation.name);

            float time = move.AnimationNormalizedTime;
            if (time < 0) time = 1;


            verticalAnimation.normalizedTime = time;
            segUpDownAnimation.Sample();
        }

        if (horizontalAnimation != null)
        {
            horizontalAnimation.normalizedTime = 1;
            segRotationAnimation.Sample();
        }
    }

    /// <summary>
    /// Each frame adds deltaTime / duration and eases it with SmoothStep; Lerp over 0 to 1 leaves
    /// the value unchanged, so with duration 0.5 the speed is 0.5 after 0.25 s. The last pass runs
    /// with time above 1, where SmoothStep clamps, so the speed ends at exactly 1. Each value goes
    /// to the move animator, walk speed, turn and segment clips and, unless waitOneNode is set, the
    /// vertical clip.
    /// </summary>
    private System.Collections.IEnumerator SmoothStart(float duration)
    {
        float time = 0.0f;
        while (time <= 1.0f)
        {
            time += Time.deltaTime / duration;
            animationSpeed = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, time));

            moveAnimator.AnimationSpeed = animationSpeed;
            animationManager.WalkStateSpeed = animationSpeed;

            if (segRotationAnimation.isPlaying)
            {
                if (horizontalAnimation != null)
                {
                    horizontalAnimation.speed = animationSpeed;
                }
            }

            if (!waitOneNode)
            {
                if (segUpDownAnimation.isPlaying)
                {
                    if (verticalAnimation != null)
                    {
                        verticalAnimation.speed = animationSpeed;
                    }
                }
            }

            if (segRendererAnimation.isPlaying)
            {
                if (segmentAnimation != null)
                {
                    segmentAnimation.speed = animationSpeed;
                }
            }

            yield return null;
        }
    }







    public bool IsHiden
    {
        get { return isHiden; }
    }

    /// <summary>
    /// Records Hiding on the newest move. If segment_show is still running, segment_hide starts at
    /// its complement, so show at 0.3 gives hide at 0.7; otherwise it starts from the head's step
    /// progress, or from 0 once that has reached 1.
    /// </summary>
    public void Hide()
    {
        isHiden = true;
        State = RobalNodeState.Hiding;

        RobalMain.moveManager.GetMove().RobalEndState = State;

        float time = 0f;

        if (segRendererAnimation.IsPlaying("segment_show"))
        {
            time = 1f - segRendererAnimation["segment_show"].normalizedTime;
        }
        else
        {
            if (RobalMain.Head.NormalizedDelta < 1)
            {
                time = RobalMain.Head.NormalizedDelta;
            }
        }

        segRendererAnimation.Play("segment_hide");
        segRendererAnimation["segment_hide"].normalizedTime = time;
        segRendererAnimation.Sample();
    }

    /// <summary>
    /// Mirrors Hide with the clips swapped, but first re-places the segment through
    /// ChangeSegmentPosition and re-samples whichever of the move animator's two move animations is
    /// current.
    /// </summary>
    public void Show()
    {
        isHiden = false;
        State = RobalNodeState.Showing;

        RobalMain.moveManager.GetMove().RobalEndState = State;

        ChangeSegmentPosition(segmentId);

        if (moveAnimator.CurrentAnimation == 0)
        {
            Sample_Move(AnimationEvaluate.Move_Position);
        }
        else
        {
            Sample_Move_2(AnimationEvaluate.Move_2_Position);
        }

        float time = 0f;
        if (segRendererAnimation.IsPlaying("segment_hide"))
        {
            time = 1f - segRendererAnimation["segment_hide"].normalizedTime;
        }
        else
        {
            if (RobalMain.Head.NormalizedDelta < 1)
            {
                time = RobalMain.Head.NormalizedDelta;
            }
        }

        segRendererAnimation.Play("segment_show");
        segRendererAnimation["segment_show"].normalizedTime = time;
        segRendererAnimation.Sample();
    }

    /// <summary>
    /// Poses segRenderer at the first frame of segment_show without playing it; Bounce then plays
    /// the clip from there.
    /// </summary>
    public void BeforeBounce()
    {
        segRenderer.SampleAnimation(segRendererAnimation["segment_show"].clip, 0f);
    }

    public void Bounce()
    {
        segRendererAnimation.Play("segment_show");
    }

    /// <summary>
    /// The bounce component is enabled before r is passed on.
    /// </summary>
    public void RandomBounce(float r)
    {
        bounceNode.enabled = true;
        bounceNode.Bounce(r);
    }
}
