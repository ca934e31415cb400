/*
 * Runs one shared timing cycle, 0.15 units of curve time long, that every registered robal samples
 * each frame. Callers register a RobalBase in one of six static lists, one per motion kind.
 * LateUpdate advances the shared timeDelta by Time.deltaTime times speed, wraps it at either end
 * while calling robalHead.NodeReached, then evaluates the matching curves and hands the pose to
 * each registered robal. Start creates the lists, so it must run before any static Add, Remove or
 * ClearLists call. Start also bakes the start and end pose of each turn, and IsMoving starts and
 * stops the cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationEvaluate : MonoBehaviour
{	
	public AnimationClip clip_move;
	public AnimationClip clip_move_2;
	public AnimationClip clip_turn_right_1;
	public AnimationClip clip_turn_right_2;
	public AnimationClip clip_turn_left_1;
	public AnimationClip clip_turn_left_2;

	/// <summary>
	/// Each turn uses four curves: x and z of position, and the y and w components of a rotation
	/// about the vertical axis, whose x and z components are always zero. Move curves give only x.
	/// </summary>
	public AnimationCurve move_Pos_x;
	public AnimationCurve move_2_Pos_x;
	public AnimationCurve turn_right_1_Pos_x;
	public AnimationCurve turn_right_1_Pos_z;
	public AnimationCurve turn_right_1_Rot_y;
	public AnimationCurve turn_right_1_Rot_w;
	public AnimationCurve turn_right_2_Pos_x;
	public AnimationCurve turn_right_2_Pos_z;
	public AnimationCurve turn_right_2_Rot_y;
	public AnimationCurve turn_right_2_Rot_w;
	public AnimationCurve turn_left_1_Pos_x;
	public AnimationCurve turn_left_1_Pos_z;
	public AnimationCurve turn_left_1_Rot_y;
	public AnimationCurve turn_left_1_Rot_w;
	public AnimationCurve turn_left_2_Pos_x;
	public AnimationCurve turn_left_2_Pos_z;
	public AnimationCurve turn_left_2_Rot_y;
	public AnimationCurve turn_left_2_Rot_w;
	
	/// <summary>
	/// Filled in Start with two samples per turn: index 0 at curve time 0 and index 1 at 0.15, the
	/// two ends of one cycle.
	/// </summary>
	public static Vector3[] turn_right_1_Pos;
	public static Quaternion[] turn_right_1_Rot;
	
	public static Vector3[] turn_right_2_Pos;
	public static Quaternion[] turn_right_2_Rot;
	
	public static Vector3[] turn_left_1_Pos;
	public static Quaternion[] turn_left_1_Rot;
	
	public static Vector3[] turn_left_2_Pos;
	public static Quaternion[] turn_left_2_Rot;

	/// <summary>
	/// Robals registered for each motion kind; LateUpdate evaluates a kind's curves only while its
	/// list is non-empty.
	/// </summary>
	private static List<RobalBase> move;
	private static List<RobalBase> move_2;
	private static List<RobalBase> turn_right_1;
	private static List<RobalBase> turn_right_2;
	private static List<RobalBase> turn_left_1;
	private static List<RobalBase> turn_left_2;

	/// <summary>
	/// Must be assigned before the cycle first wraps, since LateUpdate calls NodeReached on it once
	/// per wrap.
	/// </summary>
	public static RobalBase robalHead;
	private static float timeDelta;
	private static bool isMoving;
	
	/// <summary>
	/// Last positions computed by LateUpdate, kept for GetCurrentMoveSample; each keeps its old
	/// value while its list is empty.
	/// </summary>
	public static Vector3 Move_Position;
	public static Vector3 Move_2_Position;
	
	public static float speed = 1f;
	
	private void Start()
	{
		move = new List<RobalBase>();
		move_2 = new List<RobalBase>();
		turn_right_1 = new List<RobalBase>();
		turn_right_2 = new List<RobalBase>();
		turn_left_1 = new List<RobalBase>();
		turn_left_2 = new List<RobalBase>();
		
		turn_right_1_Pos = new Vector3[2];
		turn_right_1_Rot = new Quaternion[2];
		
		turn_right_2_Pos = new Vector3[2];
		turn_right_2_Rot = new Quaternion[2];
		
		turn_left_1_Pos = new Vector3[2];
		turn_left_1_Rot = new Quaternion[2];
		
		turn_left_2_Pos = new Vector3[2];
		turn_left_2_Rot = new Quaternion[2];

		var time = 0f;
		for (var i = 0; i < 2; i++)
		{
			var x = turn_right_1_Pos_x.Evaluate(time);
			var z = turn_right_1_Pos_z.Evaluate(time);
			var y = turn_right_1_Rot_y.Evaluate(time);
			var w = turn_right_1_Rot_w.Evaluate(time);
			
			turn_right_1_Pos[i] = new Vector3(x, 0f, z);
			turn_right_1_Rot[i] = new Quaternion(0f, y, 0f, w);
			
			x = turn_right_2_Pos_x.Evaluate(time);
			z = turn_right_2_Pos_z.Evaluate(time);
			y = turn_right_2_Rot_y.Evaluate(time);
			w = turn_right_2_Rot_w.Evaluate(time);
			
			turn_right_2_Pos[i] = new Vector3(x, 0f, z);
			turn_right_2_Rot[i] = new Quaternion(0f, y, 0f, w);
			
			x = turn_left_1_Pos_x.Evaluate(time);
			z = turn_left_1_Pos_z.Evaluate(time);
			y = turn_left_1_Rot_y.Evaluate(time);
			w = turn_left_1_Rot_w.Evaluate(time);
			
			turn_left_1_Pos[i] = new Vector3(x, 0f, z);
			turn_left_1_Rot[i] = new Quaternion(0f, y, 0f, w);
			
			x = turn_left_2_Pos_x.Evaluate(time);
			z = turn_left_2_Pos_z.Evaluate(time);
			y = turn_left_2_Rot_y.Evaluate(time);
			w = turn_left_2_Rot_w.Evaluate(time);
			
			turn_left_2_Pos[i] = new Vector3(x, 0f, z);
			turn_left_2_Rot[i] = new Quaternion(0f, y, 0f, w);

			time += 0.15f;
		}
	}
	
	// Methods
	public static void ClearLists()
	{
		move.Clear();
		move_2.Clear();
		turn_right_1.Clear();
		turn_right_2.Clear();
		turn_left_1.Clear();
		turn_left_2.Clear();
	}
	
	/// <summary>
	/// Any moveId other than 0, negatives included, goes to the move_2 list.
	/// </summary>
	public static void Move_Add(RobalBase robalBase, int moveId)
	{
		if (moveId == 0)
		{
			Move_Add(robalBase);
		}
		else
		{
			Move_2_Add(robalBase);
		}
	}
	
	/// <summary>
	/// A robal already in the list is ignored, so it appears at most once per list, though it may
	/// sit in several lists at once.
	/// </summary>
	public static void Move_Add(RobalBase robalBase)
	{
		if (!move.Contains(robalBase))
		{
			move.Add(robalBase);
		}
	}
	
	/// <summary>
	/// Removing a robal that is not in the list does nothing.
	/// </summary>
	public static void Move_Remove(RobalBase robalBase)
	{
		if (move.Contains(robalBase))
		{
			move.Remove(robalBase);
		}
	}
	
	public static void Move_2_Add(RobalBase robalBase)
	{
		if (!move_2.Contains(robalBase))
		{
			move_2.Add(robalBase);
		}
	}
	
	public static void Move_2_Remove(RobalBase robalBase)
	{
		if (move_2.Contains(robalBase))
		{
			move_2.Remove(robalBase);
		}
	}
	
	public static void Turn_right_1_Add(RobalBase robalBase)
	{
		if (!turn_right_1.Contains(robalBase))
		{
			turn_right_1.Add(robalBase);
		}
	}
	
	public static void Turn_right_1_Remove(RobalBase robalBase)
	{
		if (turn_right_1.Contains(robalBase))
		{
			turn_right_1.Remove(robalBase);
		}
	}
	
	public static void Turn_right_2_Add(RobalBase robalBase)
	{
		if (!turn_right_2.Contains(robalBase))
		{
			turn_right_2.Add(robalBase);
		}
	}
	
	public static void Turn_right_2_Remove(RobalBase robalBase)
	{
		if (turn_right_2.Contains(robalBase))
		{
			turn_right_2.Remove(robalBase);
		}
	}
	
	public static void Turn_left_1_Add(RobalBase robalBase)
	{
		if (!turn_left_1.Contains(robalBase))
		{
			turn_left_1.Add(robalBase);
		}
	}
	
	public static void Turn_left_1_Remove(RobalBase robalBase)
	{
		if (turn_left_1.Contains(robalBase))
		{
			turn_left_1.Remove(robalBase);
		}
	}

	public static void Turn_left_2_Add(RobalBase robalBase)
	{
		if (!turn_left_2.Contains(robalBase))
		{
			turn_left_2.Add(robalBase);
		}
	}
	
	public static void Turn_left_2_Remove(RobalBase robalBase)
	{
		if (turn_left_2.Contains(robalBase))
		{
			turn_left_2.Remove(robalBase);
		}
	}

	public static float Delta
	{
		get
		{
			return timeDelta;
		}
		
		set
		{
			timeDelta = value;
		}
	}
	/// <summary>
	/// Maps timeDelta onto 0..1 of the cycle, e.g. 0.075 reads as 0.5. The getter clamps but the
	/// setter does not, so setting 2 gives timeDelta 0.3.
	/// </summary>
	public static float NormalizedDelta
	{
		get
		{
			return Mathf.Clamp(timeDelta / 0.15f, 0f, 1f);
		}
		
		set
		{
			timeDelta = value * 0.15f;
		}
	}
	
	public static bool Moving
	{
		get
		{
			return isMoving;
		}
	}
	
	/// <summary>
	/// Speed is always stored, but timeDelta is reset only on a change from stopped to moving: to 0
	/// for positive speed, and to 0.15 for zero or negative speed, so a reversed cycle starts from
	/// its end. A call while already moving keeps the current phase.
	/// </summary>
	public static void IsMoving(bool state, float speedValue)
	{
		speed = speedValue;
		if (!isMoving && state)
		{
			if (speed > 0f)
			{
				timeDelta = 0f;
			}
			else
			{
				timeDelta = 0.15f;
			}
		}
		isMoving = state;
	}
	
	/// <summary>
	/// Returns the last value LateUpdate computed, not a fresh sample. A robal in both move lists
	/// gets Move_Position because that list is checked first; one in neither gets Vector3.zero.
	/// </summary>
	public static Vector3 GetCurrentMoveSample(RobalBase robalBase)
	{
		if (move.Contains(robalBase))
		{
			return Move_Position;
		}
		if (move_2.Contains(robalBase))
		{
			return Move_2_Position;
		}
		return Vector3.zero;
	}

	private void LateUpdate()
	{
		if (!isMoving)
		{
			return;
		}

		// Forward example with speed 1: timeDelta 0.14 plus a 0.02 frame gives 0.16, which wraps
		// to 0.01 and reports one node reached. At most one wrap happens per frame.
		timeDelta += Time.deltaTime * speed;
		if (speed > 0f)
		{
			if (timeDelta > 0.15f)
			{
				timeDelta = (timeDelta - 0.15f);
				robalHead.NodeReached();
			}
		}
		else if (timeDelta < 0f)
		{
			// Reverse example with speed -1: timeDelta 0.01 minus 0.02 gives -0.01, which wraps to
			// 0.14. With speed exactly 0 neither branch fires and the pose holds.
			timeDelta = 0.15f + timeDelta;
			robalHead.NodeReached();
		}
		
		// Each kind is evaluated once per frame at the shared timeDelta, and the same pose goes to
		// every robal in its list, so robals of one kind move in step.
		if (move.Count > 0)
		{
			var x = move_Pos_x.Evaluate(timeDelta);
			Move_Position = new Vector3(x, 0f, 0f);
			for (var i = 0; i < move.Count; i++)
			{
				move[i].Sample_Move(Move_Position);
			}
		}
		if (move_2.Count > 0)
		{
			var x = move_2_Pos_x.Evaluate(timeDelta);
			Move_2_Position = new Vector3(x, 0f, 0f);
			for (var i = 0; i < move_2.Count; i++)
			{
				move_2[i].Sample_Move_2(Move_2_Position);
			}
		}
		if (turn_right_1.Count > 0)
		{
			var x = turn_right_1_Pos_x.Evaluate(timeDelta);
			var z = turn_right_1_Pos_z.Evaluate(timeDelta);
			var y = turn_right_1_Rot_y.Evaluate(timeDelta);
			var w = turn_right_1_Rot_w.Evaluate(timeDelta);
			
			var pos = new Vector3(x, 0f, z);
			var rot = new Quaternion(0f, y, 0f, w);
			for (var i = 0; i < turn_right_1.Count; i++)
			{
				turn_right_1[i].Sample_Turn_Right_1(pos, rot);
			}
		}
		if (turn_right_2.Count > 0)
		{
			var x = turn_right_2_Pos_x.Evaluate(timeDelta);
			var z = turn_right_2_Pos_z.Evaluate(timeDelta);
			var y = turn_right_2_Rot_y.Evaluate(timeDelta);
			var w = turn_right_2_Rot_w.Evaluate(timeDelta);
			
			var pos = new Vector3(x, 0f, z);
			var rot = new Quaternion(0f, y, 0f, w);
			for (var i = 0; i < turn_right_2.Count; i++)
			{
				turn_right_2[i].Sample_Turn_Right_2(pos, rot);
			}
		}
		if (turn_left_1.Count > 0)
		{
			var x = turn_left_1_Pos_x.Evaluate(timeDelta);
			var z = turn_left_1_Pos_z.Evaluate(timeDelta);
			var y = turn_left_1_Rot_y.Evaluate(timeDelta);
			var w = turn_left_1_Rot_w.Evaluate(timeDelta);
			
			var pos = new Vector3(x, 0f, z);
			var rot = new Quaternion(0f, y, 0f, w);
			for (var i = 0; i < turn_left_1.Count; i++)
			{
				turn_left_1[i].Sample_Turn_Left_1(pos, rot);
			}
		}
		if (turn_left_2.Count > 0)
		{
			var x = turn_left_2_Pos_x.Evaluate(timeDelta);
			var z = turn_left_2_Pos_z.Evaluate(timeDelta);
			var y = turn_left_2_Rot_y.Evaluate(timeDelta);
			var w = turn_left_2_Rot_w.Evaluate(timeDelta);
			
			var pos = new Vector3(x, 0f, z);
			var rot = new Quaternion(0f, y, 0f, w);
			for (var i = 0; i < turn_left_2.Count; i++)
			{
				turn_left_2[i].Sample_Turn_Left_2(pos, rot);
			}
		}
	}
}
