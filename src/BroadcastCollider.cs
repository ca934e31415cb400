using UnityEngine;

/// <summary>
/// Passes on what TraceCollider sees on this object's collider: the touch phases as Input and the
/// world position of a held touch as DragInput. It has no input logic of its own.
/// </summary>
public class BroadcastCollider : MonoBehaviour
{
	public delegate void InputEventHandler(InputPhase inputPhase, BroadcastCollider broadcastCollider);
	public delegate void DragInputEventHandler(Vector3 position);

	public event InputEventHandler Input;
	public event DragInputEventHandler DragInput;

	internal void RaiseInput(InputPhase inputPhase)
	{
		if (Input != null)
			Input(inputPhase, this);
	}

	internal void RaiseDragInput(Vector3 position)
	{
		if (DragInput != null)
			DragInput(position);
	}
}
