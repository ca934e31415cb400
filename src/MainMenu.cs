using UnityEngine;

/// <summary>
/// Title page: a button for each menu page, the exit popup on Back, the Google services panel and
/// the full-version button, which shows only outside the full version.
/// </summary>
public class MainMenu : MenuScreen
{
	/// <summary>
	/// The order must match buttonsList. FullVersion sits at index 10 because VariablePosition reads
	/// buttonsList[10]; no caller names indices 7 to 9, so they do nothing here.
	/// </summary>
	public enum Buttons
	{
		Play,
		Options,
		Credits,
		Help,
		Shop,
		Exit,
		GoogleServices,
		FullVersion = 10
	}
	
	public ExitPopUp exitPopUp;
	public GoogleServicesPopUP googleServices;
	public InAppStore store;
	
	public override void OnEnter(Menu menu, Fade fade, bool fading)
	{
		base.OnEnter(menu, fade, fading);
		
		// Same rule as VariablePosition.AdjustPosition.
		buttonsList[(int)Buttons.FullVersion].gameObject.SetActive(!GamePlayerPrefs.IsFullVersion);
	}
	
	public override void ButtonClicked(ButtonClass buttonClicked)
	{
		int id = buttonsList.IndexOf(buttonClicked);
		
		// Pad focus follows a button clicked with the mouse or a touch.
		ChangeButtonIdx(id);
		
		switch(id)
		{
			case (int)Buttons.Play:
				menu.SwitchToAfter(Menu.MenuScreens.ChapterMenu, 0.2f);
				break;
			case (int)Buttons.Options:
				menu.SwitchToAfter(Menu.MenuScreens.OptionsMenu, 0.2f);
				break;
			case (int)Buttons.Credits:
				menu.SwitchToAfter(Menu.MenuScreens.CreditsMenu, 0.2f);
				break;
			case (int)Buttons.Help:
				menu.SwitchToAfter(Menu.MenuScreens.HelpMenu, 0.2f);
				break;
			case (int)Buttons.Shop:
				menu.SwitchToAfter(Menu.MenuScreens.ItemsShopMenu, 0.2f);
				break;
			case (int)Buttons.Exit:
				Back();
				break;
			case (int)Buttons.GoogleServices:
				googleServices.ChangeState();
				break;
			case (int)Buttons.FullVersion:
				store.OpenStore();
				break;
			default:
				break;
		}
	}
	
	private void ChangeButtonIdx(int id)
	{
		if(!menu.keyManager.JoyPadEnabled)
			return;
		
		buttonsList[buttonFocusIdx].FocusOff();
		buttonFocusIdx = id;
		buttonsList[buttonFocusIdx].FocusOn();
	}
	
	/// <summary>
	/// Back on the title page asks whether to leave the game. The popup is left alone while it is
	/// showing, hiding or shown.
	/// </summary>
	public override void Back()
	{
		if(!exitPopUp.popObj.activeSelf)
		{
			exitPopUp.Show();
		}
	}
	
	#region focus
	
	protected override void FocusOnButton()
	{
		buttonFocusIdx = 0;
		buttonsList[buttonFocusIdx].FocusOnState();
	}
	
	/// <summary>
	/// Moves the focus by step through the buttons shown, wrapping at both ends.
	/// </summary>
	private void MoveFocus(int step)
	{
		buttonsList[buttonFocusIdx].FocusOff();
		
		do
		{
			buttonFocusIdx = (buttonFocusIdx + step + buttonsList.Count) % buttonsList.Count;
		}
		while(!buttonsList[buttonFocusIdx].gameObject.activeSelf);
		
		buttonsList[buttonFocusIdx].FocusOn();
	}
	
	#endregion
	
	#region keyboard controller
	
	protected override void MenuLeft()
	{
		base.MenuLeft();
		
		if(exitPopUp.IsVisible)
			exitPopUp.Left();
		else
			MoveFocus(-1);
	}
	
	protected override void MenuRight()
	{
		base.MenuRight();
		
		if(exitPopUp.IsVisible)
			exitPopUp.Right();
		else
			MoveFocus(1);
	}
	
	protected override void MenuUp()
	{
		if(exitPopUp.IsVisible)
			return;
		
		base.MenuUp();
		MoveFocus(-1);
	}
	
	protected override void MenuDown()
	{
		if(exitPopUp.IsVisible)
			return;
		
		base.MenuDown();
		MoveFocus(1);
	}
	
	protected override void MenuSelect()
	{
		if(exitPopUp.IsVisible)
		{
			// -1 clicks the popup button that has focus.
			exitPopUp.ButtonClick(-1);
			return;
		}
		
		buttonsList[buttonFocusIdx].Click();
	}
	
	protected override void MenuBack()
	{
		if(exitPopUp.IsVisible)
		{
			exitPopUp.ButtonClick((int)ExitPopUp.Buttons.No);
			return;
		}
		
		Back();
	}
	
	protected override void MenuYes()
	{
		if(exitPopUp.IsVisible)
			exitPopUp.ButtonClick((int)ExitPopUp.Buttons.Yes);
	}
	
	protected override void MenuNo()
	{
		if(exitPopUp.IsVisible)
			exitPopUp.ButtonClick((int)ExitPopUp.Buttons.No);
	}
	
	#endregion
	
	#region joystick controller
	
	public override void JoyPadAttached(bool state)
	{
		base.JoyPadAttached(state);
		
		if(exitPopUp.IsVisible)
		{
			exitPopUp.FocusOffState();
			if(state)
				exitPopUp.buttonsList[0].FocusOnState();
		}
		
		exitPopUp.JoyChangedState();
	}
	
	#endregion
}
