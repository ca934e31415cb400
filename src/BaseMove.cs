/*
 * Holds one robal step as plain serializable data: the direction and path node it heads to,
 * whether that node is a crossroad, its segment count, an optional portal target, the animation to
 * show, and several flags and counters that callers set and read through properties. Nothing here
 * acts on the data; it only stores it.
 */
using UnityEngine;

[System.Serializable]
public class BaseMove
{
	private Direction direction;
	private int pathNodeId;
	private bool crossRoad;
	private string animationName;
	private float animationTime;
	private bool cutOff;
	private bool hammerUse;
	private bool wallCrush;
	private int ballId;
	private int segmentCount;
	private float pos_y;
	private int portalNodeId;
	private Direction portalDirection;
	private bool nodeAdded;
	private bool nodeRemoved;
	private int ballCountAdd;
	private int nextBallFor;
	private int queueNode;

	private RobalNodeState robalEndState;

	private int cuttingCounter;

	/// <summary>
	/// Leaves every field at its type's default, so AnimationName is null rather than empty, BallId
	/// and PortalNodeId are 0 rather than -1, and the enums take their zero value.
	/// </summary>
	public BaseMove()
	{

	}

	/// <summary>
	/// The portal arguments default to Direction.None and node -1 for a step without a portal; -1
	/// also marks animationTime and ballId as not yet set.
	/// </summary>
	public BaseMove(Direction direction, int pathNodeId, bool crossRoad, int segmentCount, Direction portalDirection = global::Direction.None, int portalNodeId = -1)
	{
		this.direction = direction;
		this.pathNodeId = pathNodeId;
		this.crossRoad = crossRoad;
		this.segmentCount = segmentCount;
		this.portalDirection = portalDirection;
		this.portalNodeId = portalNodeId;
		this.pos_y = 0f;
		this.animationName = string.Empty;
		this.animationTime = -1f;
		this.ballId = -1;
		this.robalEndState = RobalNodeState.Default;
		this.cuttingCounter = 0;
		ballCountAdd = 0;
		nextBallFor = 0;
		queueNode = 0;
		cutOff = false;
		hammerUse = false;
		wallCrush = false;
		nodeAdded = false;
		nodeRemoved = false;
	}
	
	/// <summary>
	/// Returns the raw time given to SetAnimation, -1 until that is called after the full
	/// constructor; nothing clamps it to 0..1.
	/// </summary>
	public float AnimationNormalizedTime
	{
		get
		{
			return animationTime;
		}
	}
	
	public string AnimationName
	{
		get
		{
			return animationName;
		}
	}
	
	public int NodeId
	{
		get
		{
			return pathNodeId;
		}
	}
	
	public Direction Direction
	{
		get
		{
			return direction;
		}
	}
	
	public void SetAnimation(string name, float time)
	{
		animationName = name;
		animationTime = time;
	}
	
	/// <summary>
	/// Stored as the vertical offset that OffsetInY returns.
	/// </summary>
	public void SetOffset(float offset)
	{
		pos_y = offset;
	}
	
	public void SetBallId(int id)
	{
		ballId = id;
	}
	
	public int BallId
	{
		get
		{
			return ballId;
		}
	}
	
	public int SegmentCount
	{
		get
		{
			return segmentCount;
		}
	}
	
	public bool IsCrossRoad
	{
		get
		{
			return crossRoad;
		}
	}
	
	public float OffsetInY
	{
		get
		{
			return pos_y;
		}
	}
	
	public bool IsHammerUse
	{
		get {return hammerUse;}
		set {hammerUse = value;}
	}
	
	public bool IsCutOff
	{
		get {return cutOff;}
		set {cutOff = value;}
	}

	public bool IsWallCrush
	{
		get {return wallCrush;}
		set {wallCrush = value;}
	}
	
	public int PortalNodeId
	{
		get
		{
			return portalNodeId;
		}
	}
	
	public Direction PortalDirection
	{
		get
		{
			return portalDirection;
		}
	}
	
	public RobalNodeState RobalEndState
	{
		get
		{
			return robalEndState;
		}
		set
		{
			robalEndState = value;
		}
	}
	
	public int CuttingCounter
	{
		get
		{
			return cuttingCounter;
		}
		set
		{
			cuttingCounter = value;
		}
	}

	public bool NodeAdded
	{
		get {return nodeAdded;}
		set {nodeAdded = value;}
	}
	
	public bool NodeRemoved
	{
		get {return nodeRemoved;}
		set {nodeRemoved = value;}
	}
	
	public int BallCountAdd
	{
		get {return ballCountAdd;}
		set {ballCountAdd = value;}
	}
	
	public int NextBallFor
	{
		get {return nextBallFor;}
		set {nextBallFor = value;}
	}
	
	public int QueueNode
	{
		get {return queueNode;}
		set {queueNode = value;}
	}
}
