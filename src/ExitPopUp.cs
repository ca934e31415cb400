/*
 * Shows a yes/no exit confirmation. BeforeShow places the two buttons left or right according to
 * the current localization's invertYesNo and moves the joypad icons under the matching button
 * sprites. Show resets focus to Yes and shows or hides the joypad icons. Left and Right cycle idx
 * over the two buttons. A click on Yes or No disables menu input and, after 0.2 seconds, either
 * exits the game or hides the pop-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExitPopUp : PopUp
{
	public Transform[] buttonsSprite;
	public GameObject[] joyIcons;
	
	public enum Buttons : int
	{
		Yes,
		No
	}
	
	/// <summary>
	/// idx is the focused button and matches both the Buttons values and the buttonsList order.
	/// </summary>
	private int idx = 0;

	protected override void BeforeShow()
	{
		LocalizeButtons();
	}
	
	public override void Show()
	{
		base.Show();
		FocusOffState();
		
		if(menu.keyManager.JoyPadEnabled)
		{
			// In joypad mode Yes starts highlighted; otherwise no button is focused.
			buttonsList[0].FocusOnState();
			
			if(!menu.keyManager.joyPadEnabled)
			{
				joyIcons[0].SetActive(false);
				joyIcons[1].SetActive(false);
			}
			else
			{
				joyIcons[0].SetActive(true);
				joyIcons[1].SetActive(true);
			}
		}
		else
		{
			joyIcons[0].SetActive(false);
			joyIcons[1].SetActive(false);
		}
	}
	
	/// <summary>
	/// Icons are shown when the joypad is enabled and attached and the pop-up is visible, and
	/// hidden when the joypad is disabled or detached. If the joypad is enabled and attached but
	/// the pop-up is hidden, they are left as they are.
	/// </summary>
	public void JoyChangedState()
	{	
		if(menu.keyManager.JoyPadEnabled && menu.keyManager.JoyAttached)
		{
			if(IsVisible)
			{
				joyIcons[0].SetActive(true);
				joyIcons[1].SetActive(true);
			}
		}
		else
		{
			joyIcons[0].SetActive(false);
			joyIcons[1].SetActive(false);
		}
	}
	
	void LocalizeButtons()
	{
		Vector3 enPos = new Vector3(7f, -6f, 0f);
		Vector3 jpPos = new Vector3(-7f, -6f, 0f);
		
		// Without invertYesNo, Yes sits at x -7 and No at x 7. With it the positions swap and each
		// joypad icon is reparented under the other button sprite.
		if(!Localization.current.invertYesNo)
		{
			buttonsList[0].transform.localPosition = jpPos;
			buttonsList[1].transform.localPosition = enPos;
			
			joyIcons[0].transform.parent = buttonsSprite[0];
			// Position and scale are set after reparenting, so they are relative to the new sprite
			// parent.
			joyIcons[0].transform.localPosition = new Vector3(0f, -2.5f, -0.2f);
			joyIcons[0].transform.localScale = new Vector3(0.4166667f, 0.4166667f, 1f);
			
			joyIcons[1].transform.parent = buttonsSprite[1];
			joyIcons[1].transform.localPosition = new Vector3(0f, -2.5f, -0.2f);
			joyIcons[1].transform.localScale = new Vector3(0.4166667f, 0.4166667f, 1f);
		}
		else
		{
			buttonsList[0].transform.localPosition = enPos;
			buttonsList[1].transform.localPosition = jpPos;
			
			joyIcons[0].transform.parent = buttonsSprite[1];
			joyIcons[0].transform.localPosition = new Vector3(0f, -2.5f, -0.2f);
			joyIcons[0].transform.localScale = new Vector3(0.4166667f, 0.4166667f, 1f);
			
			joyIcons[1].transform.parent = buttonsSprite[0];
			joyIcons[1].transform.localPosition = new Vector3(0f, -2.5f, -0.2f);
			joyIcons[1].transform.localScale = new Vector3(0.4166667f, 0.4166667f, 1f);
		}
	}

	public override void ButtonClicked( ButtonClass buttonClicked )
	{
		switch(buttonsList.IndexOf(buttonClicked))
		{
			case (int) Buttons.Yes:
				ChangeButtonIdx(0);
				Exit();
			break;

			case (int) Buttons.No:
				ChangeButtonIdx(1);
				Back();
			break;

			default:
			break;
		}
	}
	
	/// <summary>
	/// In non-joypad mode a click leaves idx and the highlight untouched.
	/// </summary>
	private void ChangeButtonIdx(int id)
	{
		if(!menu.keyManager.JoyPadEnabled) return;
		buttonsList[idx].FocusOff();
		idx = id;
		buttonsList[idx].FocusOn();
	}
	
	IEnumerator WaitAction(bool yes)
	{
		menu.DisableInput();
		
		yield return new WaitForSeconds(0.2f);
		
		if(yes)
			menu.ExitGame();
		else
			Hide();
	}

	public void Left() 
	{
		buttonsList[idx].FocusOff();
		
		idx--;
		
		// Wraps, so moving left from Yes (0) goes to No (1).
		if(idx == -1)
			idx = (int) Buttons.No;
		
		buttonsList[idx].FocusOn();
	}
	
	public void Right() 
	{
		buttonsList[idx].FocusOff();
		
		idx++;
		
		// Moving right from No wraps to Yes.
		if(idx == 2)
			idx = (int) Buttons.Yes;
		
		buttonsList[idx].FocusOn();
	}
	
	public void FocusOffState()
	{
		// Resets idx to Yes as well as clearing both highlights, so the next Left or Right starts
		// from Yes.
		idx = 0;
		
		buttonsList[0].FocusOffState();
		buttonsList[1].FocusOffState();
	}
	
	public void ButtonClick(int id = -1)
	{
		// An id of -1 clicks the focused button; any other id clicks that buttonsList entry
		// directly.
		if(id != -1)
			buttonsList[id].Click();
		else
			buttonsList[idx].Click();
	}

	public void Exit()
	{
		StartCoroutine("WaitAction", true);
	}

	public void Back()
	{
		StartCoroutine("WaitAction", false);
	}
	
	protected override void Hiden()
	{
		base.Hiden();
	}
}
