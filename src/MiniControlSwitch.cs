/*
 * Lets the player pick a control scheme from buttons: each click reaches ButtonClicked, whose
 * position in buttonsList becomes the ControlType given to the input manager, after which the
 * player reconnects its controller and the tutorial skips its controls step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniControlSwitch : MonoBehaviour
{
	public List< ButtonClass > buttonsList ;
	Tutorial tutorial;
	
	public virtual void Awake()
	{
		// buttonsList must be filled before Awake; calling ConnectButtons again would subscribe
		// each button twice.
		ConnectButtons();
		tutorial = FindObjectOfType<Tutorial>();
	}

	public void ConnectButtons()
	{
		for(int i=0;i<buttonsList.Count;i++)
		{
			buttonsList[i].ButtonWasClicked += new ButtonClicked(ButtonClicked);
		}
		   
	}
	
	public void Show()
	{
		animation.Play("show");
		animation.Sample();
	}
	
	protected void Hide()
	{
		gameObject.SetActive( false) ;
	}
	
	public void ButtonClicked( ButtonClass buttonClicked )
	{
		SetControl( buttonsList.IndexOf( buttonClicked ));
		tutorial.SkipControls();
	}

	void SetControl(int id)
	{
		// The list index is cast directly, so button order must match ControlType order.
		GameUIBase.Instance.inputManager.ChangeControl((ControlType)id);
		MiniGameBase.instance.player.connectControler();
	}
}
