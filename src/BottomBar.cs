using UnityEngine;

/// <summary>
/// The bottom strip of the level's HUD, holding the zoom-out button. It slides in and out with the
/// top bar (TopGUIBar), with the same Up/Down/GoUp/GoDown states as TopGUIBarBase; its clips are
/// "bottomBarShow" and "bottomBarHide".
/// </summary>
public class BottomBar : MonoBehaviour
{
	public LevelZoomOut levelZoomOut;
	public AnimationPlayer animationPlayer;
	
	private TopGUIBarBase.TopBarState barState = TopGUIBarBase.TopBarState.Up;
	
	public void Initialize()
	{
		animationPlayer.onAnimationEnded += new OnAnimationEnded(AnimationFinished);
	}
	
	/// <summary>
	/// Puts the bar out of view (the first frame of the show clip). TopGUIBar calls this from its
	/// ResetCounters, before Initialize.
	/// </summary>
	public void Reset()
	{
		gameObject.SampleAnimation(animation["bottomBarShow"].clip, 0);
		barState = TopGUIBarBase.TopBarState.Up;
	}
	
	public void FallDown()
	{
		if (barState == TopGUIBarBase.TopBarState.Up)
		{
			animationPlayer.Play("bottomBarShow");
			barState = TopGUIBarBase.TopBarState.GoDown;
		}
		else if (barState == TopGUIBarBase.TopBarState.GoUp)
		{
			// Reversing mid-hide starts the show at the mirrored point so the bar does not jump.
			float time = animationPlayer.Length - animationPlayer.CurrentTime;
			animationPlayer.Play("bottomBarShow", time);
			barState = TopGUIBarBase.TopBarState.GoDown;
		}
	}
	
	public void RiseUp()
	{
		if (barState == TopGUIBarBase.TopBarState.Down)
		{
			animationPlayer.Play("bottomBarHide");
			barState = TopGUIBarBase.TopBarState.GoUp;
		}
		else if (barState == TopGUIBarBase.TopBarState.GoDown)
		{
			// The show is cut off and the hide starts from its beginning.
			animationPlayer.ForceStop();
			animationPlayer.Play("bottomBarHide");
			barState = TopGUIBarBase.TopBarState.GoUp;
		}
	}
	
	private void AnimationFinished(string name)
	{
		if (name == "bottomBarShow")
			barState = TopGUIBarBase.TopBarState.Down;
		if (name == "bottomBarHide")
			barState = TopGUIBarBase.TopBarState.Up;
	}
}
