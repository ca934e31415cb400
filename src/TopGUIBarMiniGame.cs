/*
 * Top bar for mini-games. Hiding ignores the current state, a pause click opens the popup only
 * when the bar is Down but always raises the bar, and counters and clock are turned off by empty
 * overrides.
 */
using UnityEngine;

public class TopGUIBarMiniGame : TopGUIBarBase {

	public override void Initialize ()
	{
		base.Initialize();
	}
	
	public override void ButtonClicked (ButtonClass buttonClicked)
	{
		base.ButtonClicked(buttonClicked);
		
		RiseUp();
	}
	
	public override void RiseUp ()
	{		
		// Unlike the base version, this plays the hide clip from any state and does not release
		// zoom-out.
		animationPlayer.Play("topBarHide");
		GameUIBase.Instance.inputManager.HideInput();
		topBarState = TopBarState.GoUp;
		pauseButton.SetEnabled(false);
	}
	
	public override void ResetCounters ()
	{
	}
	protected override void LateUpdate ()
	{
	}
}
