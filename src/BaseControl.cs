/*
 * Holds the state and default behaviour shared by the controls derived from it: a stored
 * direction, an enabled flag, and a ChangedDirection event that subclasses raise through
 * OnInputDir. Enabling and disabling both reset the direction first. Most other hooks are empty
 * here, so a derived control overrides only what it uses.
 */
using UnityEngine;

public class BaseControl :  MonoBehaviour {
	protected Direction inputDirection;
	private bool isEnabled;

    public event ChangedDirectionEventHandler ChangedDirection;

    public virtual Direction InputDirection {
		get{ 
			return inputDirection; 
		}
		set {
			inputDirection = value;
		}
	}
	public bool IsEnabled {
		get{ return isEnabled; }
	}

	public virtual void EnableInput() {
		ResetControl ();
		isEnabled = true;
	}

    public virtual void DisableInput() {
        ResetControl();
		isEnabled = false;
        // Dropping every subscriber means listeners must subscribe again after the next
        // EnableInput.
        ChangedDirection = null;
	}

	protected virtual void Update() {
		if (!IsEnabled)
			return;
	}
    
	public virtual void ConnectInput() {

	}

	public virtual void DisconnectInput() {

	}

    protected virtual void OnInputDir(Vector2 v)
    {
        if (ChangedDirection != null)
            ChangedDirection(v);
    }

    public virtual void  ResetControl() {
		 inputDirection = Direction.None;
	}
    
    /// <summary>
    /// Focus gained counts as a press and focus lost counts as a release, so both routes reach the
    /// same two overridable handlers.
    /// </summary>
    public virtual void HandleInput(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        if (inputPhase == InputPhase.InputBegan)
            InputBegan(broadcastCollider);
        if (inputPhase == InputPhase.InputFocusOn)
            InputBegan(broadcastCollider);
        if (inputPhase == InputPhase.InputFocusOff)
            InputEnded(broadcastCollider);
        if (inputPhase == InputPhase.InputEnded)
            InputEnded(broadcastCollider);
    }

    public virtual void InputBegan(BroadcastCollider broadcastCollider) { }

    public virtual void InputEnded(BroadcastCollider broadcastCollider) { }

	public virtual void InputShow() {

	}

	public virtual void InputHide() {

	}

	public virtual void InputHiden() {

	}

    public virtual bool ResetBuffor()
    {
        return true;
    }
}
