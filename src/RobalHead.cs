/*
 * Moves and animates the head segment of a path-following robot: it places and orients the head at
 * the current path node, plays turn clips when the direction changes and ramp or tunnel clips when
 * path nodes call for them, and mirrors these choices during replay. Initialize has to run first,
 * since it registers the head with AnimationEvaluate, hooks NodeReached to the end of each move
 * animation and starts idle. StartMovement or LateStartMovement then runs each step. Playback
 * speed and Delta live in AnimationEvaluate, so they are shared state; SmoothStart eases that
 * speed up from zero.
 */
using System.Collections;
using UnityEngine;

public class RobalHead : RobalBase
{
	public GameObject headRenderer;

	public GameObject headRotation;

	public Transform eatPosition;

	public GameObject headUpDown;

	public Animation headUpDownAnimation;

	public Animation headRotationAnimation;

	public RobakHeadLight headLight;

	/// <summary>
	/// The previous step's direction, which CheckForTurn compares against the new one to choose a
	/// turn clip.
	/// </summary>
	public Direction lastDirection;

	public Direction currDirection;

	private AnimationState horizontalAnimation;

	private AnimationState verticalAnimation;

	/// <summary>
	/// Counts steps since PlayAnimation last started a vertical clip outside replay, and sets how
	/// far through that clip moveManager is told to be.
	/// </summary>
	private int verticalTick;

	/// <summary>
	/// Playback speed for the turn, vertical and walk animations: it climbs from 0 to 1 inside
	/// SmoothStart and is 1 otherwise.
	/// </summary>
	private float animationSpeed;

	public HeadStars headStars;

    /// <summary>
    /// Lifts the head 0.5 units above the node position in RefreshTransform.
    /// </summary>
    private Vector3 y_offset = new Vector3(0f, 0.5f, 0f);

    public void Initialize(PathAsset path)
	{
		AnimationEvaluate.robalHead = this;
		InitVariables();
		// path must be assigned before RefreshTransform, which reads path.pathNode.
		this.path = path;
		moveAnimator.AnimationEnded += NodeReached;
		animationManager.Initialize(RobalMain, -1);
		animationManager.StartIdle();
		RefreshTransform(RobalMain.CurrDirection);
		// Set after RefreshTransform so the first CheckForTurn compares against the starting
		// direction, and no turn plays unless the direction changes.
		lastDirection = RobalMain.CurrDirection;
		ResetAtachments();
	}

	/// <summary>
	/// Runs when moveAnimator ends a move; normal play hands the arrival to RobalMain, while replay
	/// asks RobalMain for its next replay move.
	/// </summary>
	public override void NodeReached()
	{
		base.NodeReached();
		if (!replayOn)
		{
			RobalMain.NodeReached();
		}
		else
		{
            RobalMain.ReplayMove(false);
        }
	}

	public void StartMovement(Direction direction, Direction nextDirection = Direction.None, bool inverseAnimation = false)
	{
		// Eases the speed in over 0.5 s only for a normal move once movement has started;
		// otherwise the speed snaps back to 1 (walk speed -1 in replay).
		if (RobalMain.IsMovingStarted && !replayOn)
		{
			StartCoroutine("SmoothStart", 0.5f);
		}
		else
		{
			ResetAnimationSpeed();
		}
		RefreshTransform(direction);
        RobalMain.moveManager.MoveSetOffset(headUpDown.transform.localPosition.y);
		// In replay lastDirection becomes nextDirection before the turn check, so the turn is
		// judged against the step being undone; in normal play the old direction is checked first
		// and then replaced.
		if (replayOn)
		{
			lastDirection = nextDirection;
			CheckForTurn(direction);
		}
		else
		{
			CheckForTurn(direction);
			lastDirection = direction;
		}
		currDirection = direction;
		AnimationEvaluate.Move_Add(this, AnimationType(currDirection));
		// These two conditions are complements: either the running vertical clip is reversed, or
		// new ramp or tunnel clips are looked for, never both.
		if (inverseAnimation && headUpDownAnimation.isPlaying)
		{
			PlayAnimation(verticalAnimation.name, inverseAnimation: true);
		}
		if (!inverseAnimation || !headUpDownAnimation.isPlaying)
		{
			CheckForMoveEvent();
		}
		if (!headUpDownAnimation.isPlaying || replayOn)
		{
			return;
		}
		// Fraction of the vertical clip reached at this step, passed to moveManager. A ramp
		// advances 0.25 per tick and a tunnel 0.5, so a ramp at tick 2 gives 0.5; at tick 5 it
		// gives 1.25, which is over 1, so nothing is sent. Other clips always send 1.
		float clipFraction = 1f;
		if (verticalAnimation.name == "rampa")
		{
			clipFraction = verticalTick * 0.25f;
		}
		if (verticalAnimation.name == "tunel_up" || verticalAnimation.name == "tunel_down")
		{
			clipFraction = verticalTick * 0.5f;
		}
		if (clipFraction <= 1f)
		{
            RobalMain.moveManager.MoveSetAnimation(verticalAnimation.name, clipFraction);
        }
		verticalTick++;
	}

	/// <summary>
	/// Same steps as StartMovement, but it leaves the speed alone: no SmoothStart and no reset.
	/// </summary>
	public void LateStartMovement(Direction direction, Direction nextDirection = Direction.None, bool inverseAnimation = false)
	{
		RefreshTransform(direction);
        RobalMain.moveManager.MoveSetOffset(headUpDown.transform.localPosition.y);
		if (replayOn)
		{
			lastDirection = nextDirection;
			CheckForTurn(direction);
		}
		else
		{
			CheckForTurn(direction);
			lastDirection = direction;
		}
		currDirection = direction;
		AnimationEvaluate.Move_Add(this, AnimationType(currDirection));
		if (inverseAnimation && headUpDownAnimation.isPlaying)
		{
			PlayAnimation(verticalAnimation.name, inverseAnimation: true);
		}
		if (!inverseAnimation || !headUpDownAnimation.isPlaying)
		{
			CheckForMoveEvent();
		}
		if (!headUpDownAnimation.isPlaying || replayOn)
		{
			return;
		}
		float clipFraction = 1f;
		if (verticalAnimation.name == "rampa")
		{
			clipFraction = verticalTick * 0.25f;
		}
		if (verticalAnimation.name == "tunel_up" || verticalAnimation.name == "tunel_down")
		{
			clipFraction = verticalTick * 0.5f;
		}
		if (clipFraction <= 1f)
		{
            RobalMain.moveManager.MoveSetAnimation(verticalAnimation.name, clipFraction);
        }
		verticalTick++;
	}

	public bool OnRamp()
	{
		if (headUpDownAnimation.IsPlaying("rampa"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True once the up-down child sits more than 0.1 below its parent, such as when a vertical
	/// clip has lowered it.
	/// </summary>
	public bool IsUnder()
	{
		if (headUpDown.transform.localPosition.y < -0.1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Any direction other than the four listed, such as None, leaves the identity rotation.
	/// </summary>
	public void RefreshTransform(Direction direction)
	{
        transform.position = path.pathNode[RobalMain.CurrNodeId].Position + y_offset;
        Quaternion rotation = Quaternion.Euler(Vector3.zero);
		if (direction == Direction.Left)
		{
			rotation = leftRotation;
		}
		if (direction == Direction.Right)
		{
			rotation = rightRotation;
		}
		if (direction == Direction.Up)
		{
			rotation = upRotation;
		}
		if (direction == Direction.Down)
		{
			rotation = downRotation;
		}
		transform.localRotation = rotation;
		SetRotationOffset();
	}

	/// <summary>
	/// Stops any turn clip and clears the renderer's tilt. In replay the rotation child takes twice
	/// dirRotation; otherwise it is zeroed.
	/// </summary>
	private void SetRotationOffset()
	{
		headRotationAnimation.Stop();
		headRenderer.transform.localRotation = Quaternion.Euler(Vector2.zero);
		if (replayOn)
		{
			headRotation.transform.localRotation = Quaternion.Euler(dirRotation * 2f);
		}
		else
		{
			headRotation.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	/// <summary>
	/// Forwards to the static value in AnimationEvaluate, so every reader sees the same delta.
	/// </summary>
	public float Delta
	{
		get
		{
			return AnimationEvaluate.Delta;
		}
		set
		{
			AnimationEvaluate.Delta = value;
		}
	}

	public float NormalizedDelta
	{
		get
		{
			return AnimationEvaluate.NormalizedDelta;
		}
		set
		{
			AnimationEvaluate.NormalizedDelta = value;
		}
	}

	public void ResetDelta()
	{
	}

	/// <summary>
	/// Only the eight perpendicular changes map to a clip. Equal directions return early, while
	/// reversals such as Left to Right, or None, match no case and play nothing. For example, Up
	/// then Right plays turn_right.
	/// </summary>
	public void CheckForTurn(Direction direction)
	{
		if (lastDirection == direction)
		{
			return;
		}
		if (lastDirection == Direction.Right && direction == Direction.Down)
		{
			HeadTurn("turn_right");
		}
		if (lastDirection == Direction.Right && direction == Direction.Up)
		{
			HeadTurn("turn_left");
		}
		if (lastDirection == Direction.Left && direction == Direction.Down)
		{
			HeadTurn("turn_left");
		}
		if (lastDirection == Direction.Left && direction == Direction.Up)
		{
			HeadTurn("turn_right");
		}
		if (lastDirection == Direction.Up && direction == Direction.Right)
		{
			HeadTurn("turn_right");
		}
		if (lastDirection == Direction.Up && direction == Direction.Left)
		{
			HeadTurn("turn_left");
		}
		if (lastDirection == Direction.Down && direction == Direction.Right)
		{
			HeadTurn("turn_left");
		}
		if (lastDirection == Direction.Down && direction == Direction.Left)
		{
			HeadTurn("turn_right");
		}
	}

	/// <summary>
	/// Normal play runs the clip forward from Delta at animationSpeed. Replay runs it backward at
	/// -1, starting from length minus Delta, so with length 1 and Delta 0.2 it starts at 0.8.
	/// Sample applies the pose at once.
	/// </summary>
	private void HeadTurn(string turnAnimation)
	{
		horizontalAnimation = headRotationAnimation[turnAnimation];
		if (replayOn)
		{
			horizontalAnimation.speed = -1f;
		}
		else
		{
			horizontalAnimation.speed = animationSpeed;
		}
		headRotationAnimation.Play(horizontalAnimation.name);
		float delta = AnimationEvaluate.Delta;
		if (replayOn)
		{
			horizontalAnimation.time = horizontalAnimation.length - delta;
		}
		else
		{
			horizontalAnimation.time = delta;
		}
		headRotationAnimation.Sample();
	}

	/// <summary>
	/// Stop comes before Play, so only one vertical clip runs. In replay an inverse call mirrors
	/// the time of the clip if it is already playing and swaps tunel_up with tunel_down. A forward
	/// replay call uses the _reverse tunnel clips from Delta instead. verticalTick resets only
	/// outside replay.
	/// </summary>
	private void PlayAnimation(string name, bool inverseAnimation = false)
	{
		if (replayOn)
		{
			float startTime = 0f;
			if (inverseAnimation)
			{
				if (headUpDownAnimation.IsPlaying(name))
				{
					startTime = headUpDownAnimation[name].length - headUpDownAnimation[name].time;
				}
				if (name == "tunel_up")
				{
					name = "tunel_down";
				}
				else if (name == "tunel_down")
				{
					name = "tunel_up";
				}
			}
			else
			{
				if (name == "tunel_up")
				{
					name = "tunel_up_reverse";
				}
				else if (name == "tunel_down")
				{
					name = "tunel_down_reverse";
				}
				startTime = Delta;
			}
			verticalAnimation = headUpDownAnimation[name];
			headUpDownAnimation.Stop();
			verticalAnimation.speed = 1f;
			headUpDownAnimation.Play(name);
			verticalAnimation.time = startTime;
			headUpDownAnimation.Sample();
		}
		else
		{
			verticalAnimation = headUpDownAnimation[name];
			headUpDownAnimation.Stop();
			verticalAnimation.speed = 1f;
			headUpDownAnimation.Play(name);
			verticalAnimation.time = Delta;
			headUpDownAnimation.Sample();
			verticalTick = 0;
		}
	}

	/// <summary>
	/// Leaving replay zeroes the move offset and renderer tilt; entering it cancels SmoothStart by
	/// the same string name it was started with and pins the speed to 1.
	/// </summary>
	public override void Replay(bool on)
	{
		base.Replay(on);
		if (!replayOn)
		{
			base.move_Transform.localPosition = Vector3.zero;
            headRenderer.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
		else
		{
			StopCoroutine("SmoothStart");
			animationSpeed = 1f;
			animationManager.WalkStateSpeed = animationSpeed;
		}
	}

	/// <summary>
	/// A ramp starts when the current node has rampa and either its rampa_direction equals the move
	/// direction or it has none and AnimationType gives 0. Down moves check tunnels at
	/// RobalMain.NextPathNodeId(currDirection, 2, -1), while Up moves check the current or next
	/// node. If several conditions hold, the last PlayAnimation wins, because each one stops the
	/// previous clip.
	/// </summary>
	private void CheckForMoveEvent()
	{
		if (path.pathNode[RobalMain.CurrNodeId].rampa && (currDirection == path.pathNode[RobalMain.CurrNodeId].rampa_direction || (path.pathNode[RobalMain.CurrNodeId].rampa_direction == Direction.None && AnimationType(currDirection) == 0)))
		{
			PlayAnimation("rampa");
		}
		if (currDirection == Direction.Down)
		{
			if (replayOn)
			{
				if (path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].tunel && currDirection == path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].rampa_direction)
				{
					PlayAnimation("tunel_down");
				}
				if (path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].tunel && currDirection == InverseDirection(path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].rampa_direction))
				{
					PlayAnimation("tunel_up");
				}
			}
			else
			{
				if (path.pathNode[RobalMain.NextNodeId].tunel && currDirection == path.pathNode[RobalMain.NextNodeId].rampa_direction)
				{
					PlayAnimation("tunel_down");
				}
				if (path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].tunel && currDirection == InverseDirection(path.pathNode[RobalMain.NextPathNodeId(currDirection, 2, -1)].rampa_direction))
				{
					PlayAnimation("tunel_up");
				}
			}
		}
		if (currDirection != Direction.Up)
		{
			return;
		}
		if (replayOn)
		{
			if (path.pathNode[RobalMain.NextNodeId].tunel && currDirection == path.pathNode[RobalMain.NextNodeId].rampa_direction)
			{
				PlayAnimation("tunel_down");
			}
			if (path.pathNode[RobalMain.NextNodeId].tunel && currDirection == InverseDirection(path.pathNode[RobalMain.NextNodeId].rampa_direction))
			{
				PlayAnimation("tunel_up");
			}
		}
		else
		{
			if (path.pathNode[RobalMain.CurrNodeId].tunel && currDirection == path.pathNode[RobalMain.CurrNodeId].rampa_direction)
			{
				PlayAnimation("tunel_down");
			}
			if (path.pathNode[RobalMain.NextNodeId].tunel && currDirection == InverseDirection(path.pathNode[RobalMain.NextNodeId].rampa_direction))
			{
				PlayAnimation("tunel_up");
			}
		}
	}

	/// <summary>
	/// time goes from 0 to just over 1 across duration seconds. Lerp(0, 1, x) equals x, so the
	/// speed is the SmoothStep curve: halfway, at time 0.5, it is 0.5. SmoothStep clamps, so the
	/// final pass sets exactly 1. Clips that are already running are kept in step every frame.
	/// </summary>
	private IEnumerator SmoothStart(float duration)
	{
		float time = 0f;
		while (time <= 1f)
		{
			time += Time.deltaTime / duration;
            animationSpeed = Mathf.Lerp(0f, 1f, Mathf.SmoothStep(0f, 1f, time));
			AnimationEvaluate.speed = animationSpeed;
			animationManager.WalkStateSpeed = animationSpeed;
			if (headRotationAnimation.isPlaying)
			{
				horizontalAnimation.speed = animationSpeed;
			}
			if (headUpDownAnimation.isPlaying)
			{
				verticalAnimation.speed = animationSpeed;
			}
			yield return null;
		}
	}

	/// <summary>
	/// In replay the walk state plays backward at -1, while AnimationEvaluate stays at 1.
	/// </summary>
	private void ResetAnimationSpeed()
	{
		animationSpeed = 1f;
		AnimationEvaluate.speed = animationSpeed;
		if (!replayOn)
		{
			animationManager.WalkStateSpeed = animationSpeed;
		}
		else
		{
			animationManager.WalkStateSpeed = -1f;
		}
	}

	/// <summary>
	/// Clears the stars and turns off the light together with its sound, then forces that sound to
	/// stop with a fade-out.
	/// </summary>
	private void ResetAtachments()
	{
		headStars.Reset();
		HeadLight(state: false);
		GameUI.Instance.kogutSound.ForceStop(fadeout: true);
	}

	/// <summary>
	/// Keeps the light object and its sound switched together.
	/// </summary>
	public void HeadLight(bool state)
	{
		HeadLightSound(state);
		headLight.gameObject.SetActive(state);
	}

	public void HeadLightSound(bool state)
	{
		if (state)
		{
			GameUI.Instance.kogutSound.Play();
		}
		else
		{
			GameUI.Instance.kogutSound.Stop(true);
		}
	}

	public void HeadStarsPlay()
	{
		headStars.Show();
	}

	public void HeadStarsStop()
	{
		headStars.Hide();
	}

	public void HeadStarsReset()
	{
		headStars.Reset();
	}

	/// <summary>
	/// Samples nodeBounce at time 0 so the renderer takes the clip's first pose before Bounce plays
	/// it.
	/// </summary>
	public void BeforeBounce()
	{
		headRenderer.SampleAnimation(headRenderer.animation["nodeBounce"].clip, 0f);
	}

	public void Bounce()
	{
		headRenderer.animation.Play("nodeBounce");
	}
}
