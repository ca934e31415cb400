using UnityEngine;

/// <summary>
/// One body segment of the worm, pooled by RobalNodeFactory. It walks the move history segmentId
/// moves behind the head exactly as the tail does (RobalEnd is its twin; the movement and
/// animation code below mirrors RobalEnd's), and adds what only a body segment does: growing in
/// when spawned, hiding when cut off, bouncing, the crash jolt and walking on ice.
/// </summary>
public class RobalNodes : RobalBase
{
	public GameObject segRenderer = null;
	public GameObject segUpDown = null;
	public GameObject segRotation = null;

	public Animation segUpDownAnimation;
	public Animation segRotationAnimation;
	public Animation segRendererAnimation;

	public NodeBounce bounceNode;

	/// <summary>
	/// Bounce heights (NodeBounce.Bounce) for the shoe ripple and the crash jolt; the cut-off
	/// bounce gets 0.1 to 1 from Robal.
	/// </summary>
	private const float SHOE_BOUNCE = 0.6f;
	private const float CRASH_BOUNCE = 1f;

	private AnimationState verticalAnimation = null;
	private AnimationState horizontalAnimation = null;
	private AnimationState segmentAnimation = null;

	private int segmentId = 0;
	private int nextNodeId = 0;
	private Direction currDirection = Direction.Left;
	private float animationSpeed;

	private bool justSpawned = false;
	private bool isHiding = false;

	#region base robal
	/// <summary>
	/// firstInit is true for the nodes of the starting body. A node grown later (or given back by a
	/// rewind) has just spawned: it sits in the previous node's slot, which becomes its own slot
	/// once the body moves on, until its first step (StartMoving / StartMovement).
	/// </summary>
	public void Initialize(int segmentId, Robal robalRef, bool firstInit)
	{
		InitVariables();

		this.segmentId = segmentId;
		RobalMain = robalRef;

		// A pooled node may have been used before, so its old state is cleared and the handler is
		// removed before it is added, never twice.
		replayOn = false;
		isHiding = false;
		justSpawned = !firstInit;
		State = RobalNodeState.Default;
		moveAnimator.AnimationEnded -= NodeReached;
		moveAnimator.AnimationEnded += NodeReached;

		animationManager.Initialize(robalRef, segmentId);

		if (justSpawned)
		{
			RefreshTransform(segmentId - 1);
		}
		else
		{
			RefreshTransform(segmentId);
		}
	}
	#endregion

	public int SegmentId
	{
		get { return segmentId; }
	}

	public int NextNodeId
	{
		get { return nextNodeId; }
	}

	/// <summary>
	/// Grown but not yet moved.
	/// </summary>
	public bool JustSpawned
	{
		get { return justSpawned; }
	}

	/// <summary>
	/// Being cut off: hiding, and removed at the next step.
	/// </summary>
	public bool IsHiding
	{
		get { return isHiding; }
	}

	/// <summary>
	/// A node that has just spawned makes its first step here and grows in over it.
	/// </summary>
	public override void StartMoving()
	{
		bool grow = justSpawned;

		StartMovement(false, false);

		if (grow)
		{
			PlaySegmentClip("segment_show", "segment_hide");
		}
	}

	public override void StopMoving()
	{
		animationManager.StopWalking();

		RefreshAnimations();
		AnimationPause();
	}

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
	/// One step of the segment along its move. justDie is set in a rewind for the last node when
	/// the step being undone is the one that grew it: it shrinks away over the step and Robal
	/// removes it at the next one. inverseAnimation turns a segment round where it stands.
	/// </summary>
	public void StartMovement(bool justDie = false, bool inverseAnimation = false)
	{
		justSpawned = false;

		// A forward start while the body is already moving eases speed from 0 to 1; replay and
		// first starts jump straight to full speed.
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
				// Negative walk speed plays the walk clip backwards during replay.
				animationManager.WalkStateSpeed = -1f;
			}
		}

		RefreshTransform(segmentId);
		CheckIceNode();

		if (!inverseAnimation)
		{
			BaseMove move = GetMove(CurrentMoveId);
			BaseMove moveOld = null;
			// multi scales the head's progress through the node into this segment's share of the
			// vertical clip.
			float multi = CalculateMulti(move.AnimationName);
			// AnimationNormalizedTime of -1 marks a move with no vertical clip.
			if (move.AnimationNormalizedTime > -1 && segUpDownAnimation[move.AnimationName])
			{
				if (replayOn)
				{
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

				segUpDownAnimation.Stop();
				segUpDownAnimation.Play(verticalAnimation.name);

				if (replayOn)
				{
					moveOld = GetMove(PreviousMoveId);
					verticalAnimation.speed = -1;
					// When the move starts a clip at 0 and the move before had one, the reversed
					// clip is entered from its end.
					if (moveOld.AnimationNormalizedTime > -1 && move.AnimationNormalizedTime == 0)
					{
						verticalAnimation.normalizedTime = 1 - (RobalMain.Head.NormalizedDelta / multi);
					}
					else
					{
						verticalAnimation.normalizedTime = move.AnimationNormalizedTime - (RobalMain.Head.NormalizedDelta / multi);
					}
				}
				else
				{
					// Clamped so a head that is ahead of the clip cannot push the sample past its
					// end.
					float delta = move.AnimationNormalizedTime + RobalMain.Head.NormalizedDelta / multi;
					if (delta > 1f)
					{
						delta = 1f;
					}

					verticalAnimation.normalizedTime = delta;
				}

				segUpDownAnimation.Sample();
			}
			else
			{
				verticalAnimation = null;
			}

			SegmentTurnAnimation();
			AnimationResume();

			moveAnimator.StartAnimation(AnimationType(currDirection));
		}
		else
		{
			// Reversing in place swaps the clip for its mirror and keeps the absolute time, so the
			// segment turns round mid-tunnel without jumping.
			if (segUpDownAnimation.isPlaying)
			{
				float time = verticalAnimation.time;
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

			InverseTurnAnimation();
			AnimationResume();
			moveAnimator.StartAnimation(AnimationType(currDirection));
		}

		if (justDie)
		{
			PlaySegmentClip("segment_hide", "segment_show");
		}
	}

	public bool IsUnder()
	{
		// The segment counts as under ground once its vertical child drops below -0.10 in local
		// space.
		if (segUpDown.transform.localPosition.y < -0.10f)
		{
			return true;
		}

		return false;
	}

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
			// Replay runs at fixed speed, so the ease-in must stop or it would keep overwriting
			// speeds.
			StopCoroutine("SmoothStart");
			animationSpeed = 1.0f;
			moveAnimator.AnimationSpeed = animationSpeed;
			animationManager.WalkStateSpeed = animationSpeed;
		}
	}

	/// <summary>
	/// The legs switch to the ice walk while the segment crosses an ice node (RobalAnimation
	/// ignores a repeated state).
	/// </summary>
	public void CheckIceNode()
	{
		animationManager.WalkOnIce(RobalMain.pathAsset.pathNode[GetMove(CurrentMoveId).NodeId].Ice);
	}

	#region Show and hide
	/// <summary>
	/// The cut-off takes this node: it hides over the step, and Robal removes it at the next one.
	/// </summary>
	public void GetDestroy()
	{
		isHiding = true;
		State = RobalNodeState.Hiding;

		PlaySegmentClip("segment_hide", "segment_show");
	}

	/// <summary>
	/// A rewind gives back a node that was being cut off (or had been): it shows again.
	/// </summary>
	public void ShowOnReplay()
	{
		isHiding = false;
		State = RobalNodeState.Default;

		PlaySegmentClip("segment_show", "segment_hide");
	}

	/// <summary>
	/// Removes the node from the body and returns it to the pool.
	/// </summary>
	public void SelfDestroy()
	{
		RobalMain.RobalNode.Remove(this);
		RobalMain.sceneManager.nodeFactory.ReleaseNode(this);
	}

	/// <summary>
	/// Plays a show or hide clip of the model in step with the head. Switching mid-way starts at the
	/// mirrored point of the other clip: show at 0.3 gives hide at 0.7.
	/// </summary>
	private void PlaySegmentClip(string name, string opposite)
	{
		float time = 0f;
		if (segRendererAnimation.IsPlaying(opposite))
		{
			time = 1f - segRendererAnimation[opposite].normalizedTime;
		}
		else
		{
			if (RobalMain.Head.NormalizedDelta < 1)
			{
				time = RobalMain.Head.NormalizedDelta;
			}
		}

		segmentAnimation = segRendererAnimation[name];
		segRendererAnimation.Play(name);
		segmentAnimation.normalizedTime = time;
		segRendererAnimation.Sample();
	}
	#endregion

	#region Bounces
	/// <summary>
	/// Poses the model at the first frame of the show clip before the bounce plays it.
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
	/// The ripple down the body when a shoe is collected (Robal.ShoeBounce).
	/// </summary>
	public void BounceShoe()
	{
		RandomBounce(SHOE_BOUNCE);
	}

	/// <summary>
	/// The jolt of each segment in the crash chain (Robal.Explode).
	/// </summary>
	public void PlayBamBuch()
	{
		RandomBounce(CRASH_BOUNCE);
	}

	public void RandomBounce(float r)
	{
		bounceNode.enabled = true;
		bounceNode.Bounce(r);
	}
	#endregion

	#region Animation state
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
				horizontalAnimation.normalizedTime = 0;
				segRotationAnimation.Sample();
			}
		}
	}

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

	private void AnimationResume()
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

	private void InverseTurnAnimation()
	{
		if (segRotationAnimation.isPlaying)
		{
			horizontalAnimation.speed = -animationSpeed;
			segRotationAnimation.Sample();
		}
	}

	/// <summary>
	/// Poses the segment at rest: the vertical clip at the move's point (its end once it has run
	/// out) and any turn finished.
	/// </summary>
	private void RefreshAnimations()
	{
		BaseMove move = GetMove(CurrentMoveId);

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
	#endregion

	/// <summary>
	/// id is the number of moves back from the newest move; replay places the segment on that
	/// move's node and faces it against the direction of the move before it.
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
			// A move through a portal places the segment at the portal node with the portal's
			// direction, not at the node it entered.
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

		// Segment 0 has no newer move behind the head, so its next node is the head's current
		// node.
		if (id > 0)
		{
			nextNodeId = GetMove(RobalMain.moveManager.MoveCount - id).NodeId;
		}
		else
		{
			nextNodeId = RobalMain.CurrNodeId;
		}

		transform.localRotation = q;

		if (replayOn)
		{
			segRotation.transform.localRotation = leftRotation;
		}
		else
		{
			segRotation.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	#region Turns
	/// <summary>
	/// Tunnels and the ramp map to their reverse clips and back; a turn maps to its mirror on the
	/// other side with the half swapped (right_1 to left_2). Unknown names come back unchanged.
	/// </summary>
	private string InverseAnimation(string name)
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
	/// Resets the rotation child before choosing. _1 is the half that starts a turn (next direction
	/// differs), _2 the half that ends it (last direction differs). Returns empty for straight runs
	/// and U-turns.
	/// </summary>
	private string CheckForTurn(Direction lastDirection, Direction direction, Direction nextDirection)
	{
		segRotationAnimation.Stop();
		segRenderer.transform.localRotation = Quaternion.Euler(Vector2.zero);
		segRenderer.transform.localPosition = Vector3.zero;

		if (nextDirection != direction)
		{
			if (direction == Direction.Left && nextDirection == Direction.Down) return "turn_left_1";
			if (direction == Direction.Left && nextDirection == Direction.Up) return "turn_right_1";

			if (direction == Direction.Right && nextDirection == Direction.Down) return "turn_right_1";
			if (direction == Direction.Right && nextDirection == Direction.Up) return "turn_left_1";

			if (direction == Direction.Up && nextDirection == Direction.Left) return "turn_left_1";
			if (direction == Direction.Up && nextDirection == Direction.Right) return "turn_right_1";

			if (direction == Direction.Down && nextDirection == Direction.Left) return "turn_right_1";
			if (direction == Direction.Down && nextDirection == Direction.Right) return "turn_left_1";
		}
		else if (lastDirection != direction)
		{
			if (lastDirection == Direction.Left && direction == Direction.Down) return "turn_left_2";
			if (lastDirection == Direction.Left && direction == Direction.Up) return "turn_right_2";

			if (lastDirection == Direction.Right && direction == Direction.Down) return "turn_right_2";
			if (lastDirection == Direction.Right && direction == Direction.Up) return "turn_left_2";

			if (lastDirection == Direction.Up && direction == Direction.Left) return "turn_left_2";
			if (lastDirection == Direction.Up && direction == Direction.Right) return "turn_right_2";

			if (lastDirection == Direction.Down && direction == Direction.Left) return "turn_right_2";
			if (lastDirection == Direction.Down && direction == Direction.Right) return "turn_left_2";
		}

		return string.Empty;
	}

	/// <summary>
	/// Replay plays the mirrored clip backwards from 1 minus the head delta, so both directions
	/// show the same pose at a given head progress.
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
	/// Segment 0 calls CheckForTurn only for its reset of the rotation child and never plays a
	/// turn. Other segments need more than segmentId + 2 moves so that PreviousMoveId and the move
	/// beyond it exist.
	/// </summary>
	private void SegmentTurnAnimation()
	{
		BaseMove currMove = GetMove(CurrentMoveId);
		string animName = string.Empty;

		if (replayOn)
		{
			if (segmentId == 0)
			{
				CheckForTurn(currMove.Direction, GetMove(PreviousMoveId).Direction, GetMove(PreviousMoveId - 1).Direction);
			}
			else if (RobalMain.moveManager.MoveCount > segmentId + 2)
			{
				animName = CheckForTurn(currMove.Direction, GetMove(PreviousMoveId).Direction, GetMove(PreviousMoveId - 1).Direction);
			}
		}
		else
		{
			if (segmentId == 0)
			{
				CheckForTurn(GetMove(PreviousMoveId).Direction, currMove.Direction, RobalMain.CurrDirection);
			}
			else if (RobalMain.moveManager.MoveCount > segmentId + 2)
			{
				animName = CheckForTurn(GetMove(PreviousMoveId).Direction, currMove.Direction, GetMove(NextMoveId).Direction);
			}
		}

		if (string.IsNullOrEmpty(animName))
		{
			return;
		}

		PlayChildAnimation(animName);
	}
	#endregion

	/// <summary>
	/// SmoothStep eases the start and end: at half the duration speed is 0.5. The loop ends once
	/// time passes 1, with speed at 1.
	/// </summary>
	private System.Collections.IEnumerator SmoothStart(float duraction)
	{
		float time = 0.0f;
		while (time <= 1.0f)
		{
			time += Time.deltaTime / duraction;
			animationSpeed = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, time));

			moveAnimator.AnimationSpeed = animationSpeed;
			animationManager.WalkStateSpeed = animationSpeed;

			if (segRotationAnimation.isPlaying && horizontalAnimation != null)
			{
				horizontalAnimation.speed = animationSpeed;
			}

			if (segUpDownAnimation.isPlaying && verticalAnimation != null)
			{
				verticalAnimation.speed = animationSpeed;
			}

			if (segRendererAnimation.isPlaying && segmentAnimation != null)
			{
				segmentAnimation.speed = animationSpeed;
			}

			yield return null;
		}
	}
}
