/*
 * Implements a floating on-screen joystick. A touch on the background collider places the pad at
 * the touch point and calls TraceCollider.TransferColliderID from the background collider to the
 * knob collider; later drags move the knob inside a box set by the drag angle and radius. Reading
 * InputDirection maps the knob's offset from startPosition, or a gamepad's axes when
 * GamePlayerPrefs.PadEnabled is set, to one of four directions. Update springs a released knob
 * back and, in a mini game, sends a horizontal speed to listeners.
 */
using UnityEngine;

public class JoyControl :  BaseControl {
	public BroadcastCollider inputCollider;
	public BroadcastCollider bkgCollider;
	public GameObject joyPad;
    public GameObject joyObj;
    public GameObject bkgObj;
	public float radius = 4.0f;
	public float joySpeed = 20.0f;
    public float sensitive = 0.6f;

	private bool con;
	/// <summary>
	/// startDragging marks a press whose first drag event has not arrived yet; that first drag sets
	/// dragging, and a release clears it.
	/// </summary>
	private bool startDragging;
	private bool dragging;
	private Vector3 destPosition;
	private Vector3 delta;
	private Vector3 startPosition;
	
	private float timeNow, lastTime;

    private bool isVisible;

    public AnimationPlayer animationPlayer;

	public override void EnableInput() {


		base.EnableInput();
        joyPad.SetActive(true);
        SetVisible(false);
		bkgCollider.collider.enabled = true;
		startPosition = inputCollider.transform.position;
		ConnectInput();
	}
	
	public override void DisableInput() {

		base.DisableInput();
		DisconnectInput();
		bkgCollider.collider.enabled = false;
        joyPad.SetActive(false);
    }
	
	public override void ConnectInput() {

        if (con) return;
		bkgCollider.Input += HandleBackInput;
		inputCollider.Input += HandleInput;
		inputCollider.DragInput += HandleDrag;
		con = true;
	}
	
	public override void DisconnectInput() {
		if (!con) return;
		bkgCollider.Input -= HandleBackInput;
		inputCollider.Input -= HandleInput;
		inputCollider.DragInput -= HandleDrag;
		con = false;
	}

    /// <summary>
    /// Ignored while a hardware pad is in use. Outside mini games a press counts only while time
    /// runs or the camera is zoomed out, and never during item select or pause; in a mini game only
    /// a running timeScale is needed. The same gates recur in InputEnded and HandleBackInput.
    /// </summary>
    public override void InputBegan(BroadcastCollider broadcastCollider)
    {
        if (GamePlayerPrefs.PadEnabled)
            return;
        if(!GameUIBase.Instance.isMiniGame)
        {
            if (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
            {
                if (GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause)
                {
                    startDragging = true;
                    dragging = false;
                }
            }
        }
        else if (Time.timeScale > 0.0f)
        {
            startDragging = true;
            dragging = false;
        }
   }



    public override void InputEnded(BroadcastCollider broadcastCollider)
    {
        if (GamePlayerPrefs.PadEnabled)
            return;
        if (!GameUIBase.Instance.isMiniGame)
        {
            if (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
            {
                if (GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause)
                {
                    dragging = false;
                }
            }
        }
        else if (Time.timeScale > 0.0f)
        {
            dragging = false;
        }
    }

    private void HandleBackInput(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        if (GamePlayerPrefs.PadEnabled)
            return;
        if (inputPhase == InputPhase.InputBegan)
        {
            if (!GameUIBase.Instance.isMiniGame)
            {
                if (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
                {
                    if (GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause)
                    {
                        // ShowJoyPad always returns true, so the transfer happens on every
                        // accepted background press.
                        if (ShowJoyPad())
                        {
                            TraceCollider.Instance.TransferColliderID(broadcastCollider, inputCollider);
                        }
                    }
                }
            }
            else if (Time.timeScale > 0.0f)
            {
                if (ShowJoyPad())
                {
                    TraceCollider.Instance.TransferColliderID(broadcastCollider, inputCollider);
                }
            }

        }
    }
	
	private void HandleDrag(Vector3 position) {
		// The first drag stores the pointer's offset from the knob, so the knob keeps that offset
		// instead of jumping under the pointer.
		if (startDragging) {
			inputDirection = Direction.None;	
			delta = position - inputCollider.transform.position;
			startDragging = false;
			dragging = true;
		}
		if (dragging) {
			destPosition = position - delta;
			ClampPosition(ref destPosition);
			inputCollider.transform.position = destPosition;
		}
	}
	
	/// <summary>
	/// Builds a box around startPosition whose half-sizes follow the drag direction. Vector2.Angle
	/// gives 0 to 180 degrees measured against straight down; the half-width is sin times radius
	/// and the half-height is |cos| times radius. With radius 4, a point straight to the right is
	/// at 90 degrees, so x is limited to start ±4 and y is held at start. At 45 degrees, both
	/// limits are about 2.83.
	/// </summary>
	private void ClampPosition(ref Vector3 position) {
        float newPosX, newPosY;
        float angle = Vector2.Angle(startPosition - position, new Vector2(0.0f, -1.0f));
        angle *= (Mathf.PI / 180);
        newPosX = Mathf.Sin(angle) * radius;
        newPosY = Mathf.Cos(angle) * radius;
        if (newPosY < 0)
            newPosY = -newPosY;

        position.x = Mathf.Clamp(position.x, startPosition.x - newPosX, startPosition.x + newPosX);
        position.y = Mathf.Clamp(position.y, startPosition.y - newPosY, startPosition.y + newPosY);
    }

    /// <summary>
    /// Returns None unless the knob is more than sensitive from startPosition or a hardware pad is
    /// in use. The vector is start minus knob, so cos above 0.5 means the knob was pushed down. For
    /// example, a knob at start + (0, -2) gives cos 1 and Down, while a knob at start + (3, 0)
    /// gives x = -3, cos 0 and Right.
    /// </summary>
    private Direction CheckDirection()
    {
        float x, y;
        float cos;
        Vector3 axes;
        if (Vector2.Distance(inputCollider.transform.position, startPosition) > sensitive || GamePlayerPrefs.PadEnabled)
        {
            if (!GamePlayerPrefs.PadEnabled)
            {
                x = startPosition.x - inputCollider.transform.position.x;
                y = startPosition.y - inputCollider.transform.position.y;

                cos = Vector3.Dot(((startPosition - inputCollider.transform.position).normalized), Vector3.up);
            }
            else
            {
                // Of the stick and d-pad axes, the one with the larger magnitude is used. x is
                // negated to match the start-minus-knob sign of the touch branch; y keeps Vertical
                // as it is but negates DVertical.
                if (Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("DHorizontal")))
                    x = -Input.GetAxis("Horizontal");
                else
                    x = -Input.GetAxis("DHorizontal");

                if (Mathf.Abs(Input.GetAxis("Vertical")) > Mathf.Abs(Input.GetAxis("DVertical")))
                    y = Input.GetAxis("Vertical");
                else
                    y = -Input.GetAxis("DVertical");

                if (Mathf.Abs(x) < 0.1f && Mathf.Abs(y) < 0.1f)
                    return Direction.None;
                // axes is not normalized, so here the 0.5 limits apply to the raw y value: y 0.6
                // gives Down, and x only matters while y is within plus or minus 0.5.
                axes = Vector3.one;
                axes.x = x;
                axes.y = y;
                cos = Vector3.Dot(axes, Vector3.up);
            }

            if (cos > 0.5f)
                return Direction.Down;
            else if (cos < -0.5f)
                return Direction.Up;
            else if (cos < 0.5f && cos > -0.5f)
            {
                if (x > 0)
                    return Direction.Left;
                else
                    return Direction.Right;
            }
            OnInputDir(new Vector2(x, y));
            
        }
        return Direction.None;
    }

	/// <summary>
	/// The getter recomputes from the knob or pad on every read; the inputDirection stored by the
	/// setter is not returned.
	/// </summary>
	public override Direction InputDirection {
		get{ 
            return CheckDirection();
		}
		set {
			inputDirection = value;
		}
	}

    /// <summary>
    /// This is the real-time step between the last two Updates and is unaffected by Time.timeScale,
    /// so the knob still springs back while the game is paused.
    /// </summary>
    private float MyDelta
    {
        get
        {
            return timeNow - lastTime;
        }
    }

    protected override void Update()
    {
        base.Update();
        lastTime = timeNow;
        timeNow = Time.realtimeSinceStartup;

		if (!dragging) {
            if (GamePlayerPrefs.PadEnabled)
            {
                if (MiniGameBase.instance != null)
                {
                    MiniMover();
                }
            }
            else
            {

                // The factor MyDelta * 12 is about 0.2 at 60 frames a second; Lerp clamps it at 1,
                // so one long frame snaps the knob home.
                inputCollider.transform.position = Vector3.Lerp(inputCollider.transform.position, startPosition, MyDelta * 12);
                if (MiniGameBase.instance != null)
                {
                    OnInputDir(Vector2.zero);
                }
            }
			return;
		}
        if (MiniGameBase.instance != null)
        {
            MiniMover();
        }
    }

    private void MiniMover()
    {
        // ClampPosition caps the knob's x offset at radius, so the ratio stays within -1 to 1; for
        // example, 2 units right with radius 4 gives 0.5 and a speed of 27.5. The pad axes are
        // used without negation here, unlike in CheckDirection.
        if (Vector2.Distance(inputCollider.transform.position, startPosition) > sensitive || GamePlayerPrefs.PadEnabled)
        {
            float x;
            if (!GamePlayerPrefs.PadEnabled)
            {
                x = (inputCollider.transform.position.x - startPosition.x) / radius;
            }
            else
            {
                if (Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("DHorizontal")))
                    x = Input.GetAxis("Horizontal");
                else
                    x = Input.GetAxis("DHorizontal");
            }

            OnInputDir(new Vector2(x * 55, 0));
        }
        else
            OnInputDir(Vector2.zero);
    }

    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
    }
    
    private void SetVisible(bool state)
    {
        joyObj.SetActive(state);
        bkgObj.SetActive(state);

        joyObj.transform.localScale = Vector3.one;
        bkgObj.transform.localScale = Vector3.one;
        isVisible = state;
    }

    /// <summary>
    /// Runs from both EnableInput and DisableInput through the base, hiding the visuals and
    /// dropping any drag in progress.
    /// </summary>
    public override void ResetControl()
    {
        base.ResetControl();
        SetVisible(false);
        dragging = false;
        startDragging = false;
    }

    private bool ShowJoyPad()
    {
        // The hit point gets a fixed depth: 50 inside a mini scene and 100 otherwise. Its offset
        // from the UI centre is clamped so the pad stays at least 2.2 radii from the left and
        // right edges, 2.2 radii from the -y edge, and 2 radii plus 5 from the +y edge; with
        // radius 4, these margins are 8.8, 8.8 and 13 units.
        Vector3 hitPosition = TraceCollider.Instance.Hit.point;
        if (MiniSceneManager.Instance != null)
        {
            hitPosition.z = 50;
        }
        else
        {
            hitPosition.z = 100;
        }
        Vector2 halfSize = GameUIBase.Instance.ScreenSize * 0.5f;
        Vector3 diff = GameUIBase.Instance.transform.position - hitPosition;
        diff.x = Mathf.Clamp(diff.x, -halfSize.x + radius * 2.2f, halfSize.x - radius * 2.2f);
        diff.y = Mathf.Clamp(diff.y, -halfSize.y + radius * 2.0f + 5, halfSize.y - radius * 2.2f);
        hitPosition = GameUIBase.Instance.transform.position - diff;
        startPosition = hitPosition;
        SetVisible(true);
        joyPad.transform.position = hitPosition;
        inputCollider.transform.position = startPosition;
        return true;
    }

	public override void InputHide() {
        base.InputHide();
		SetVisible(false);
	}

	void AnimationFinished(string name) {
		if (name == "hide") {
			InputHiden();
		}
	}

	public override void InputHiden() {
        base.InputHiden();
		SetVisible(false);
	}

    public override bool ResetBuffor()
    {
        return false;
    }
}
