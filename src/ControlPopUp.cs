/*
 * Lets the player choose a control scheme: with input disabled, it waits 0.2 seconds, stores the
 * clicked button's index as ControlType, clears FirstRun, commits the data and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlPopUp : PopUp
{
	public override void ButtonClicked( ButtonClass buttonClicked )
	{
		menu.DisableInput();
		StartCoroutine("SetControl", buttonsList.IndexOf(buttonClicked));
	}
	
	IEnumerator SetControl( int id )
	{
		yield return new WaitForSeconds(0.2f);
		
		GamePlayerPrefs.ControlType = id;
		GamePlayerPrefs.FirstRun = false;
		GamePlayerPrefs.CommitGameData();
		Hide();
	}
}
