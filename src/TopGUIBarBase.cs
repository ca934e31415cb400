/*
 * Shared top bar. A four-state machine of Up, GoDown, Down and GoUp is driven by FallDown and
 * RiseUp, which play topBarShow and topBarHide. The animationPlayer's end callback finishes each
 * move in AnimationFinished. The pause button is enabled only once the bar has settled Down, and
 * only then does a click open the pause popup. The class also keeps a play-time clock that
 * advances in LateUpdate while the game is Playing. The ball and sound methods are empty hooks for
 * subclasses.
 */
using UnityEngine;
using System;

public class TopGUIBarBase : MonoBehaviour {
	
	public enum TopBarState
	{
		Up,
		Down,
		GoUp,
		GoDown
	}
	
	protected TopBarState topBarState = TopBarState.Up;
	
	public ButtonClass pauseButton;
	public Transform leftBar;
	public Transform rightBar;
	
	public AnimationPlayer animationPlayer;
	
	public BottomBar bottomBar;
	
	public SpriteText timeCounter;
	
	protected float time = 0;	
	
	public virtual void Initialize()
	{
		// Bars are placed and the button connected before ResetCounters, which subclasses override
		// to touch their own counters.
		SetBarsPosition();
		ConnectButtons();
		ResetCounters();
		
		if (animationPlayer != null)
			animationPlayer.onAnimationEnded += new OnAnimationEnded(AnimationFinished);
	}
	
	public void AnimationFinished (string name)
	{
		// The clip that just ended decides the settled state: topBarShow means Down, topBarHide
		// means Up.
		if (name == "topBarShow")
			TopBarOnDown();
		if (name == "topBarHide")
			TopBarOnUp();
	}
	
	public virtual void FallDown()
	{
		if (topBarState == TopBarState.Up)
		{
			animationPlayer.Play("topBarShow");
			topBarState = TopBarState.GoDown;
			GameUIBase.Instance.inputManager.ShowInput();
			
			// The pause button stays off until TopBarOnDown runs at the end of the show animation.
			pauseButton.SetEnabled(false);
		}
		else if (topBarState == TopBarState.GoUp)
		{			
			// Reverses a hide that is still running. With a length of 1.0 and 0.3 already played,
			// the show clip starts at 0.7.
			float startTime = animationPlayer.Length - animationPlayer.CurrentTime;
			animationPlayer.Play("topBarShow",startTime);
			topBarState = TopBarState.GoDown;
			
			pauseButton.SetEnabled(false);
		}
	}
	
	public virtual void RiseUp()
	{
		// Zoom-out is released on every call, whatever the state.
		bottomBar.levelZoomOut.ButtonUp();
		
		if (topBarState == TopBarState.Down)
		{
			animationPlayer.Play("topBarHide");
			GameUIBase.Instance.inputManager.HideInput();
			topBarState = TopBarState.GoUp;
			pauseButton.SetEnabled(false);
		}
		else if (topBarState == TopBarState.GoDown)
		{
			// An unfinished show is cut off and the hide clip starts from its beginning, unlike
			// FallDown's mid-clip reversal.
			animationPlayer.ForceStop();
			animationPlayer.Play("topBarHide");
			topBarState = TopBarState.GoUp;
			pauseButton.SetEnabled(false);
		}
	}
	
	public virtual void TopBarOnDown()
	{
		topBarState = TopBarState.Down;
		
		pauseButton.SetEnabled(true);
	}
	
	public virtual void TopBarOnUp ()
	{
		// Reaching Up does not re-enable the pause button.
		topBarState = TopBarState.Up;
	}
	
	protected virtual void ConnectButtons ()
	{
		pauseButton.ButtonWasClicked += new ButtonClicked(ButtonClicked);
	}
	
	protected virtual void SetBarsPosition ()
	{
		// Each bar sits one unit inside its screen edge: a screen width of 20 puts them at x -9
		// and x 9.
		leftBar.localPosition = new Vector3(0-GameUIBase.Instance.ScreenSize.x*0.5f+1,0,0);
		rightBar.localPosition = new Vector3(GameUIBase.Instance.ScreenSize.x*0.5f-1,0,0);		
	}
	
	public virtual void ButtonClicked (ButtonClass buttonClicked)
	{
		if (topBarState == TopBarState.Down)
		{
			GameUIBase.Instance.ShowPausePop(); //PAUSE POP
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public virtual void ResetCounters()
	{
		timeCounter.Text = "00:00:00";
		time = 0;
	}
	
	protected void TimeCount()
	{
		time += Time.deltaTime;
		SetTimeCounterText();
	}
	
	/// <summary>
	/// Worked example: time 75.456 gives 1 minute, 15 seconds and 45.6 hundredths clamped to 0–99.
	/// GetTimeExtendedString formats this as "01:15:46".
	/// </summary>
	public int GetMinutes{ get { return Mathf.FloorToInt(time/60); } }
	public int GetSeconds{ get { return Mathf.FloorToInt(time - GetMinutes*60); } }
	public float GetMiliSeconds{ get { return Mathf.Clamp((time - GetMinutes*60 - GetSeconds)*100,0f,99f); } }
	public string GetTimeString{ get { return String.Format("{0:00}:{1:00}", GetMinutes, GetSeconds); } }
	public string GetTimeExtendedString{ get { return String.Format("{0:00}:{1:00}:{2:00}", GetMinutes, GetSeconds, GetMiliSeconds); } }
	
	protected void SetTimeCounterText ()
	{
		timeCounter.Text = GetTimeExtendedString;
	}
	
	protected virtual void LateUpdate() 
	{
		// Time accumulates only in the Playing state, so pauses and menus are not counted.
		if (GameUIBase.Instance.GameState == GameState.Playing)
			TimeCount();
	}
	
	public int GetTime { get { return Mathf.FloorToInt(time); } }

	//only inside gameGui
	public virtual void SetBallCounter ( int count , bool playAnimation = false,int ballCount = 1)
	{
	}
	
	public virtual void FadeOutSounds (int exludeId)
	{
	}
	
	public virtual void PlayBallReqSound ()
	{
		
	}
	
	public virtual void PlayBallZeroSound ()
	{
		
	}
	
	public virtual void PlayScoreSound (string name)
	{
		
	}
}
