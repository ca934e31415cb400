/*
 * Drives an on-screen pad of direction buttons. Each button's index in controlButton is cast to
 * Direction, so the array order must match that enum. Pressed directions go onto a list that acts
 * as a stack: the newest held button sets the current direction, and releasing it falls back to
 * the one held before. Update animates the held button and, in a mini game, turns Left or Right
 * into a horizontal speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PadControl : BaseControl {
	public GameObject gamePad;
	public Transform horizontal;
	public Transform vertical;
	public BroadcastCollider[] controlButton;
	private List<Direction> directionQuere;
	
	/// <summary>
	/// Index of the button drawn as held, or -1 when none is; Update's switch sends -1 to its
	/// default branch, which means no movement.
	/// </summary>
	private int downId = -1;

	private float timeNow, lastTime;
	
	public AnimationPlayer animationPlayer;

	public override void EnableInput() {


		base.EnableInput();
		SetPosition();
        directionQuere = new List<Direction>();
        directionQuere.Clear();
        ConnectInput();
	}
	
	public override void DisableInput() {

		base.DisableInput();
		DisconnectInput();
	}
	
	public override void ConnectInput() {

        for (int i = 0; i < controlButton.Length; i++)
        {
            controlButton[i].Input += HandleInput;
        }
    }

    public override void DisconnectInput()
    {
        for (int i = 0; i < controlButton.Length; i++)
        {
            controlButton[i].Input -= HandleInput;
        }
    }

    /// <summary>
    /// Presses count outside mini games only while time runs or the camera is zoomed out, and not
    /// during item select or pause; in a mini game only a running timeScale is needed.
    /// </summary>
    public override void InputBegan(BroadcastCollider broadcastCollider)
    {
        for (int i = 0; i < controlButton.Length; i++)
        {
            if(!GameUIBase.Instance.isMiniGame)
            {
                if (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
                {
                    if (GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause)
                    {
                        if (controlButton[i].Equals(broadcastCollider))
                            KeyDown(i);
                    }
                }
            }
            else if (Time.timeScale > 0.0f)
            {
                if (controlButton[i].Equals(broadcastCollider))
                    KeyDown(i);
            }
        }
    }
    
    /// <summary>
    /// IndexOf gives -1 for a direction that is not held, which KeyUp ignores; otherwise the
    /// earliest matching entry is removed.
    /// </summary>
    public override void InputEnded(BroadcastCollider broadcastCollider)
    {
        for (int i = 0; i < controlButton.Length; i++)
        {
            if(!GameUIBase.Instance.isMiniGame)
            {
                if (Time.timeScale > 0.0f || GameUI.Instance.gameCamera.isZoomedOut)
                {
                    if (GameUI.Instance.GameState != GameState.ItemSelect && GameUI.Instance.GameState != GameState.Pause)
                    {
                        if (controlButton[i].Equals(broadcastCollider))                            
                            KeyUp(directionQuere.IndexOf((Direction)i));
                    }
                }
            }
            else if (Time.timeScale > 0.0f)
            {
                if (controlButton[i].Equals(broadcastCollider))                    
                    KeyUp(directionQuere.IndexOf((Direction)i));
            }
        }
    }

	

	/// <summary>
	/// Each press also resets RobalMain's direction buffer when a GameUI exists.
	/// </summary>
	private void KeyDown(int id) {
		inputDirection = (Direction)id;
        if (directionQuere == null)
        {
            Debug.Log("NULL");
        }
        directionQuere.Add(inputDirection);
        downId = id;
        if (GameUI.Instance != null)
        {
            GameUI.Instance.sceneManager.RobalMain.ResetDirectionBuffor();
        }
    }

	private void KeyUp(int id) {
        if (id >= 0)
        {
            directionQuere.RemoveAt(id);
            if (GameUI.Instance != null)
            {
                GameUI.Instance.sceneManager.RobalMain.ResetDirectionBuffor();
            }
            // Example: hold Left, then Up, and the direction is Up. Release Up and it returns to
            // Left. Release Left and downId becomes -1, while inputDirection stays Left until
            // ResetBuffor clears it.
            if (directionQuere.Count > 0)
            {
                inputDirection = directionQuere[directionQuere.Count - 1];
                downId = (int)inputDirection;
            }
            else
                downId = -1;
        }
    }

    private float MyDelta
    {
        get
        {
            return timeNow - lastTime;
        }
    }

	protected override void Update() {
		base.Update();
        lastTime = timeNow;
        timeNow = Time.realtimeSinceStartup;

        if (!IsEnabled)
        {
            return;
        }
		for (int i=0; i < controlButton.Length; i++) {
			if (i == downId) 
			{
				// The held button eases toward scale 0.8 and the others ease back to 1, using real
				// time so the effect runs even when timeScale is 0.
				controlButton[i].transform.localScale = Vector3.Lerp(controlButton[i].transform.localScale,new Vector3(0.8f,0.8f,0.8f), MyDelta*10);
			}else{
                controlButton[i].transform.localScale = Vector3.Lerp(controlButton[i].transform.localScale,Vector3.one, MyDelta*10);
			}
		}

		if (MiniGameBase.instance != null) 
		{
			switch((Direction)downId) {
			case Direction.Left:
				OnInputDir(-Vector2.right * 55);
				break;

			case Direction.Right:
				OnInputDir(Vector2.right * 55);
				break;
			default:
                OnInputDir(Vector2.zero);
				break;
			}
		}
	}

	/// <summary>
	/// Places the horizontal group 6.5 units in from the right screen edge and the vertical group 3
	/// units in from the left, keeping their heights.
	/// </summary>
	private void SetPosition() {
		horizontal.localPosition = new Vector3(GameUIBase.Instance.ScreenSize.x*0.5f-6.5f, horizontal.localPosition.y, 0.0f);
		vertical.localPosition = new Vector3(-GameUIBase.Instance.ScreenSize.x*0.5f+3.0f, vertical.localPosition.y, 0.0f);
	}

    public override void ResetControl()
    {
        base.ResetControl();
        // The list can still be null here, because base.EnableInput calls ResetControl before
        // EnableInput creates the list.
        if (directionQuere != null)
            directionQuere.Clear();

        for (int i = 0; i < controlButton.Length; i++)
        {
            controlButton[i].transform.localScale = Vector3.one;
        }
        downId = -1;
    }

    public override void InputShow()
    {
        base.InputShow();
        gamePad.SetActive(true);
        animationPlayer.Play("show", 0.0f, 1.0f, -1.0f);
    }

    public override void InputHide()
    {
        base.InputHide();
        animationPlayer.Play("hide", 0.0f, 1.0f, -1.0f);
        // Removed before it is added, so repeated hides keep one handler.
        animationPlayer.onAnimationEnded -= AnimationFinished;
        animationPlayer.onAnimationEnded += AnimationFinished;
    }

	/// <summary>
	/// Once the hide clip ends, InputHiden deactivates the pad object.
	/// </summary>
	void AnimationFinished(string name) {
		if (name == "hide") {
			InputHiden();
		}
	}

    public override void InputHiden()
    {
        base.InputHiden();
        gamePad.SetActive(false);
    }

    /// <summary>
    /// Reports false while any button is still held; only when none is held does it clear the
    /// direction and report true.
    /// </summary>
    public override bool ResetBuffor()
    {
        if (directionQuere.Count > 0)
        {
            return false;
        }
        inputDirection = Direction.None;
        return true;
    }
}
