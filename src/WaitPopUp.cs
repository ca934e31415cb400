/*
 * Shows and hides a wait pop-up, dimming the screen with a half fade and disabling menu input both
 * times.
 */
using UnityEngine;

public class WaitPopUp : PopUp {
	public Fade halfFade;
	
	public override void Show()
	{
		BeforeShow();
		halfFade.FadeOut(4f);
		menu.DisableInput();
		
		popObj.SetActive(true);
		
		animation.Play("show");
		animation.Sample();
	}
	
	public override void Hide()
	{
		halfFade.FadeIn(4f);
		menu.DisableInput();
		
		animation.Play("hide");
		animation.Sample();
		
		isVisible = false;
	}
}
