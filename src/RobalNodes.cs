using UnityEngine;

/// <summary>
/// One body segment of the worm, pooled by RobalNodeFactory. It walks the move history segmentId
/// moves behind the head exactly as the tail does, so it takes RobalEnd's movement and animation
/// logic and adds only what a body segment does: growing in when spawned, hiding when cut off,
/// going back to the pool, the shoe and crash bounces and walking on ice. The tail's waiting state,
/// hide/show and add-turn clips are never started for a segment (Robal starts them on robalEnd).
/// </summary>
public class RobalNodes : RobalEnd
{
	/// <summary>
	/// Bounce heights (NodeBounce.Bounce) for the shoe ripple and the crash jolt; the cut-off
	/// bounce gets 0.1 to 1 from Robal.
	/// </summary>
	private const float SHOE_BOUNCE = 0.6f;
	private const float CRASH_BOUNCE = 1f;

	private bool justSpawned = false;
	private bool isHiding = false;

	/// <summary>
	/// firstInit is true for the nodes of the starting body. A node grown later (or given back by a
	/// rewind) has just spawned: it sits in the previous node's slot, which becomes its own slot
	/// once the body moves on, until its first step (StartMoving / StartMovement). Unlike the tail,
	/// a segment's walk cycle is offset by its own id and its idle is left to Robal.
	/// </summary>
	public void Initialize(int segmentId, Robal robalRef, bool firstInit)
	{
		InitVariables();

		SegmentId = segmentId;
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

		base.StartMoving();

		if (grow)
		{
			PlaySegmentClip("segment_show", "segment_hide");
		}
	}

	/// <summary>
	/// The walk stops with StopWalking rather than the tail's StartIdle, so RobalAnimation decides
	/// whether this segment may idle on its own.
	/// </summary>
	public override void StopMoving()
	{
		StopCoroutine("SmoothStart");
		animationManager.StopWalking();

		RefreshAnimations();
		AnimationPause();
	}

	/// <summary>
	/// One step of the segment along its move, as the tail's. justDie is set in a rewind for the last
	/// node when the step being undone is the one that grew it: it shrinks away over the step and
	/// Robal removes it at the next one.
	/// </summary>
	public override void StartMovement(bool justDie = false, bool inverseAnimation = false)
	{
		justSpawned = false;

		base.StartMovement(justDie, inverseAnimation);
		CheckIceNode();

		if (justDie)
		{
			PlaySegmentClip("segment_hide", "segment_show");
		}
	}

	/// <summary>
	/// Only the tail reports that the worm has come through a portal.
	/// </summary>
	protected override void CheckPortal()
	{
	}

	/// <summary>
	/// The legs switch to the ice walk while the segment crosses an ice node (RobalAnimation
	/// ignores a repeated state).
	/// </summary>
	public void CheckIceNode()
	{
		BaseMove move = GetMove(RobalMain.moveManager.MoveCount - 1 - SegmentId);
		animationManager.WalkOnIce(RobalMain.pathAsset.pathNode[move.NodeId].Ice);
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
	public override void SelfDestroy()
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

		// RobalEnd.SmoothStart eases segmentAnimation's speed along with the walk.
		segmentAnimation = segRendererAnimation[name];
		segRendererAnimation.Play(name);
		segmentAnimation.normalizedTime = time;
		segRendererAnimation.Sample();
	}
	#endregion

	#region Bounces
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
	#endregion
}
