using UnityEngine;

/// <summary>
/// Swipe steering: a touch that goes down on the touch area and is dragged further than sensitive
/// gives the direction of the larger axis; in mini games the sideways part of the drag is a push.
/// </summary>
public class SwipeControl : BaseControl {
	public BroadcastCollider inputCollider;
	public float radius = 4.0f;
	public float sensitive = 0.6f;

	private bool con;
	private bool startDragging;
	private bool dragging;
	private Vector3 startPosition;
	private Vector3 dragPosition;

	public override void EnableInput() {
		base.EnableInput();
		inputCollider.collider.enabled = true;
		ConnectInput();
	}

	public override void DisableInput() {
		base.DisableInput();
		DisconnectInput();
		inputCollider.collider.enabled = false;
	}

	public override void ConnectInput() {
		// The con flag stops handlers from being added twice when ConnectInput is called again.
		if (con) return;
		inputCollider.Input += HandleInput;
		inputCollider.DragInput += HandleDrag;
		con = true;
	}

	public override void DisconnectInput() {
		if (!con) return;
		inputCollider.Input -= HandleInput;
		inputCollider.DragInput -= HandleDrag;
		con = false;
	}

	public override void InputBegan(BroadcastCollider broadcastCollider)
	{
		if (TouchAllowed()) {
			// This only arms the swipe; the next HandleDrag records where the touch went down.
			startDragging = true;
			dragging = false;
		}
	}

	public override void InputEnded(BroadcastCollider broadcastCollider)
	{
		if (TouchAllowed())
			dragging = false;
	}

	/// <summary>
	/// JoyControl's guards: no touch with a hardware pad enabled; in a worm level only while time
	/// runs or the camera is zoomed out, and never during item select or pause; in a mini game only
	/// while time runs.
	/// </summary>
	private bool TouchAllowed()
	{
		if (GamePlayerPrefs.PadEnabled)
			return false;
		if (GameUIBase.Instance.isMiniGame)
			return Time.timeScale > 0.0f;
		return (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
			&& GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause;
	}

	private void HandleDrag(Vector3 position) {
		if (startDragging) {
			startPosition = position;
			startDragging = false;
			dragging = true;
		}
		if (!dragging)
			return;
		dragPosition = position;
		if (GameUIBase.Instance.isMiniGame || Vector2.Distance(position, startPosition) <= sensitive)
			return;
		Direction direction;
		float x = position.x - startPosition.x;
		float y = position.y - startPosition.y;
		if (Mathf.Abs(x) > Mathf.Abs(y))
			direction = x > 0 ? Direction.Right : Direction.Left;
		else
			direction = y > 0 ? Direction.Up : Direction.Down;
		if (direction != inputDirection) {
			inputDirection = direction;
			// As a key press does, a new direction clears the worm's direction buffer.
			GameUI.Instance.sceneManager.RobalMain.ResetDirectionBuffor();
		}
	}

	protected override void Update() {
		base.Update();
		if (MiniGameBase.instance != null) {
			MiniMover();
		}
	}

	/// <summary>
	/// The push is the drag's x offset over radius, clamped to 1, times 55; a released touch or an
	/// offset within sensitive sends zero.
	/// </summary>
	private void MiniMover() {
		if (dragging && Vector2.Distance(dragPosition, startPosition) > sensitive) {
			float x = Mathf.Clamp((dragPosition.x - startPosition.x) / radius, -1.0f, 1.0f);
			OnInputDir(new Vector2(x * 55, 0));
		}
		else
			OnInputDir(Vector2.zero);
	}

	public override void ResetControl() {
		base.ResetControl();
		dragging = false;
		startDragging = false;
	}

	/// <summary>
	/// The swiped direction is held until the worm's buffer runs out, then cleared.
	/// </summary>
	public override bool ResetBuffor() {
		inputDirection = Direction.None;
		return true;
	}
}
