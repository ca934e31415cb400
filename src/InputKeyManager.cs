/*
 * Polls Unity input every frame and switches between gamepad mode and keyboard/mouse mode when a
 * joystick connects or disconnects. Each switch updates the saved control type, the cursor, and
 * JoyAttachedEvent. Query methods map each action to keyboard or pad buttons depending on the
 * mode. Every query returns false or Direction.None while input is disabled through InputState.
 */
using UnityEngine;
using System.Collections;

public class InputKeyManager : MonoBehaviour {
    public JoyAttached JoyAttachedEvent;
    private Direction inputDirection;
    private float horizontal, vertical;
    private bool joyAttached;
    /// <summary>
    /// JoyPadEnabled also reports true when this is set, but the button queries read only
    /// joyPadEnabled.
    /// </summary>
    public bool inputArrow = false;
    public bool joyPadEnabled = false;
    private bool inputEnabled = true;
    private Direction menuDirection;
    private Vector2 lastCursorPosition;
    private string[] joystickNames;

    public bool JoyAttached {
        get { return joyAttached; }
    }
    public bool JoyPadEnabled
    {
        get { return joyPadEnabled || inputArrow; }
        set { joyPadEnabled = value; }
    }
    public void InputState(bool state) {
        inputEnabled = state;
    }

    // Use this for initialization
    void Start() {
        ResetInput();
    }
    
    /// <summary>
    /// Runs every frame with the detected state but only acts on a change. On the first frame it
    /// does nothing if no pad is found, because joyAttached starts false.
    /// </summary>
    public void JoyPadAttached(bool state) {
        if (state == joyAttached)
            return;

        joyAttached = state;
        if (joyAttached == true)
        {
            inputArrow = false;
        }
        // With forceControl set, the mode follows the saved ControlType instead of the attach
        // state: 3 means keyboard, anything else means pad.
        if (!GameManager.Instance.forceControl)
        {
            joyPadEnabled = state;
        }
        else {
            if (GamePlayerPrefs.ControlType == 3)
            {
                joyPadEnabled = false;
            }
            else {               
                joyPadEnabled = true;            
            }
        }
        GamePlayerPrefs.PadEnabled = state;

        if (DebugType.Controller)
            Debug.Log("JoyPadAttached: " + state);

        // Writes ControlType back as 1 for pad or 3 for keyboard. The event receives the chosen
        // mode, not the raw attach state.
        if (joyPadEnabled) {
            HideCursor();
            GamePlayerPrefs.ControlType = 1;
        } else {
            ShowCursor();
            GamePlayerPrefs.ControlType = 3;
        }

        if (JoyAttachedEvent != null)
            JoyAttachedEvent.Invoke(joyPadEnabled);
    }

    /// <summary>
    /// Restarts the timer, so the cursor hides 2 seconds after the most recent call.
    /// </summary>
    public void HideCursor() {
        StopCoroutine("HideCursorWait");
        StartCoroutine("HideCursorWait");
    }

    /// <summary>
    /// Cancels any pending hide. In pad mode it starts a new one, so the cursor disappears 2
    /// seconds after the mouse last moved.
    /// </summary>
    public void ShowCursor() {
        StopCoroutine("HideCursorWait");

        if (joyPadEnabled)
            StartCoroutine("HideCursorWait");

        if (Screen.showCursor)
            return;

        if (DebugType.Controller)
            Debug.Log("Cursor: Shown");
        Screen.showCursor = true;
    }

    void CheckCursorMove()
    {
        Vector2 mousePosition = Input.mousePosition;
        // Movements of 5 pixels or less are ignored. The reference point is updated only on larger
        // moves.
        if (Vector2.Distance(lastCursorPosition, mousePosition) > 5) {
            ShowCursor();
            lastCursorPosition = mousePosition;
        }
    }

    IEnumerator HideCursorWait() {
        yield return new WaitForSeconds(2);
        if (DebugType.Controller)
            Debug.Log("Cursor: Hidden");
        Screen.showCursor = false;
    }

    void Update() {
        // Pad attach detection also stops while input is disabled.
        if (!inputEnabled)
            return;
        CheckArrowInput();

		UpdateCheckJoyPad();
    }

    /// <summary>
    /// Latches the last pressed direction for keyboard menus. If several are pressed in the same
    /// frame, the last check (Down) wins. A release clears the latch only if it matches the latched
    /// direction.
    /// </summary>
    void CheckArrowInput() {
        if (joyPadEnabled)
            return;

        if (Input.GetButtonDown("Right")) {
            menuDirection = Direction.Right;
        }
        if (Input.GetButtonDown("Left")) {
            menuDirection = Direction.Left;
        }
        if (Input.GetButtonDown("Up")) {
            menuDirection = Direction.Up;
        }
        if (Input.GetButtonDown("Down")) {
            menuDirection = Direction.Down;
        }

        if (menuDirection != Direction.None) {
            if (Input.GetButtonUp("Right") && menuDirection == Direction.Right) {
                menuDirection = Direction.None;
            }

            if (Input.GetButtonUp("Left") && menuDirection == Direction.Left) {
                menuDirection = Direction.None;
            }

            if (Input.GetButtonUp("Up") && menuDirection == Direction.Up) {
                menuDirection = Direction.None;
            }

            if (Input.GetButtonUp("Down") && menuDirection == Direction.Down) {
                menuDirection = Direction.None;
            }
        }
    }
	
	private void UpdateCheckJoyPad(){
		JoyPadAttached(CheckJoystickState());

        // Checked again because JoyAttachedEvent handlers run inside JoyPadAttached.
        if (!inputEnabled)
            return;

        if (joyPadEnabled)
            CheckCursorMove();
    }

    /// <summary>
    /// Empty or null names are not counted, so a list with only empty entries reports no pad.
    /// </summary>
    bool CheckJoystickState() {
        joystickNames = Input.GetJoystickNames();
        int count = joystickNames.Length;

        if (count > 0) {
            for (int i = 0; i < joystickNames.Length; i++) {
                if (string.IsNullOrEmpty(joystickNames[i])) {
                    count--;
                }
            }
        }

        return count > 0;
    }

    public bool GetDirectionButtonDown(Direction direction) {
        if (!inputEnabled)
            return false;
		
		if(direction == Direction.Right && (Input.GetButtonDown("Right")))
			return true;
		if(direction == Direction.Left && (Input.GetButtonDown("Left")))
			return true;
		if(direction == Direction.Down && (Input.GetButtonDown("Down")))
			return true;
		if(direction == Direction.Up && (Input.GetButtonDown("Up")))
			return true;
		
        return false;
    }

    public bool GetDirectionButtonUp(Direction direction) {
        if (!inputEnabled)
            return false;

        if (direction == Direction.Right && (Input.GetButtonUp("Right")))
            return true;
        if (direction == Direction.Left && (Input.GetButtonUp("Left")))
            return true;
        if (direction == Direction.Down && (Input.GetButtonUp("Down")))
            return true;
        if (direction == Direction.Up && (Input.GetButtonUp("Up")))
            return true;

        return false;
    }

    public bool ShowMenuKeyDown() {
        if (!inputEnabled)
            return false;

        // Keyboard uses Escape. Pad mode uses the PadMenu button only.
        if (!joyPadEnabled)
            return Input.GetKeyDown(KeyCode.Escape);

        return Input.GetButtonDown("PadMenu");
    }

    public bool GetPopUpDown() {
        if (!inputEnabled)
            return false;
        
        if (!joyPadEnabled)
            return Input.GetButtonDown("ItemMenu");

        return Input.GetButtonDown("PadItemMenu");
    }



	public bool GetSelectDown() {
		if (!inputEnabled)
        	return false;
		
		// In pad mode either Select or PadSelect counts.
		if (!joyPadEnabled)
            return Input.GetButtonDown("Select");
		else
            return (Input.GetButtonDown("Select") || Input.GetButtonDown("PadSelect"));
	}
	
	public bool GetBackDown() {
        if (!inputEnabled)
            return false;
		
		// Keyboard uses Escape. Pad mode accepts Back or PadBack.
		if (!joyPadEnabled)
            return Input.GetKeyDown(KeyCode.Escape);
        else
            return (Input.GetButtonDown("Back") || Input.GetButtonDown("PadBack"));
    }

    /// <summary>
    /// Reports whether the button is held, not just pressed this frame. It is also blocked when
    /// GameUI input is disabled.
    /// </summary>
    public bool GetZoomOutDown() {
        if (!inputEnabled || !GameUI.Instance.InputEnabled)
            return false;

        if (!joyPadEnabled)
            return Input.GetButton("ZoomOut");
        return Input.GetButton("PadZoomOut");
    }

    public bool GetZoomOutUp() {
        if (!inputEnabled || !GameUI.Instance.InputEnabled)
            return false;

        if (!joyPadEnabled)
            return Input.GetButtonUp("ZoomOut");
        return Input.GetButtonUp("PadZoomOut");
    }

    public Direction GetMenuInputDirection {
        get { return menuDirection; }
    }

    /// <summary>
    /// Keyboard mode returns the latched menuDirection, which can also be Up or Down. Pad mode
    /// reads the axes.
    /// </summary>
    public Direction GetGUIHorizontalInputDirection {
        get {
        if (!inputEnabled)
            return Direction.None;

            if (!joyPadEnabled)
                return menuDirection;
            return GetHorizontalInput();
        }
    }

    public Direction GetArrowHorizontalInput()
    {
        if (!inputEnabled)
            return Direction.None;

        // If both arrows are held, Left wins.
        if (Input.GetKey(KeyCode.LeftArrow))
            return Direction.Left;
        else if (Input.GetKey(KeyCode.RightArrow))
            return Direction.Right;

        return Direction.None;
    }

    public Direction GetArrowVerticalInput()
    {
        if (!inputEnabled)
            return Direction.None;

        if (Input.GetKey(KeyCode.UpArrow))
            return Direction.Up;
        else if (Input.GetKey(KeyCode.DownArrow))
            return Direction.Down;

        return Direction.None;
    }

    public Direction GetHorizontalInput() {
        if (!inputEnabled)
            return Direction.None;
		
		// Either axis past 0.1 counts. Right is checked first, so it wins when the two axes
		// disagree.
		if(Input.GetAxis("Horizontal") > 0.1f || Input.GetAxis("DHorizontal") > 0.1f)
			return Direction.Right;
		if(Input.GetAxis("Horizontal") < -0.1f || Input.GetAxis("DHorizontal") < -0.1f)
			return Direction.Left;

		return Direction.None;
    }
	
    public Direction GetVerticalInput() {
        if (!inputEnabled)
            return Direction.None;

        // Arrow key presses count only on the frame they go down, and they take priority over the
        // axes.
        if (Input.GetKeyDown(KeyCode.UpArrow))
            return Direction.Up;
		
		if (Input.GetKeyDown(KeyCode.DownArrow))
            return Direction.Down;

		// The two axes use opposite signs: Vertical 0.5 gives Down, while DVertical 0.5 gives Up.
		if(Input.GetAxis("Vertical") > 0.1f || Input.GetAxis("DVertical") < -0.1f)
			return Direction.Down;
		if(Input.GetAxis("Vertical") < -0.1f || Input.GetAxis("DVertical") > 0.1f)
			return Direction.Up;

		return Direction.None;
    }

    public void ResetInput() {
        menuDirection = Direction.None;
    }
}
