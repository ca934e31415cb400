/*
 * Shows the help screen: entering it initializes the tutorial, and its single Skip button, select
 * and back all return to the main menu after 0.2 seconds.
 */
using UnityEngine;

public class HelpMenu : MenuScreen
{
	public enum Buttons
	{
		Skip
	}
	
	public TutorialMenu tutorial;

	public override void OnEnter( Menu menu, Fade fade, bool fading )
	{
		base.OnEnter( menu, fade, fading );
		
		tutorial.Initialize();
	}

	public override void ButtonClicked( ButtonClass buttonClicked )
	{
		switch(buttonsList.IndexOf(buttonClicked))
		{
			case (int) Buttons.Skip:
				Back();
			break;

			default:
			break;
		}
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public override void Back()
	{
		menu.SwitchToAfter( Menu.MenuScreens.MainMenu, 0.2f);
	}

	protected override void FocusOnButton()
	{
		base.FocusOnButton();
		// With only one button, focus is always index 0.
		buttonFocusIdx = 0;
		buttonsList [buttonFocusIdx].FocusOnState();	  
	}

	protected override void FocusOffButtons()
	{
		base.FocusOffButtons();
	}

	protected override void MenuBack()
	{
		buttonsList[buttonFocusIdx].Click();
	}

	protected override void MenuSelect()
	{
		buttonsList[buttonFocusIdx].Click();
	}
}
