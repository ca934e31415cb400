/*
 * Base for animated popups. Show dims the menu, blocks input, activates popObj and plays the show
 * clip; Shown then re-enables input and sets isVisible. Hide clears isVisible at once and plays
 * the hide clip, and Hiden gives input back and deactivates popObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUp : MonoBehaviour
{
    public Menu                 menu;
    public GameObject           popObj;
	
    public List<ButtonClass>	buttonsList;

	protected bool				isVisible = false;
	public bool					IsVisible{get{return isVisible;}}

	/// <summary>
	/// Set to false to leave menu input disabled after Shown.
	/// </summary>
	public bool					enableInputOnShown = true;

	/// <summary>
	/// Derived overrides must call this so buttons get wired and the popup starts inactive.
	/// </summary>
	public virtual void Awake()
	{
		ConnectButtons();
		popObj.SetActive( false);
	}

	public virtual void ConnectButtons()
	{
		for( int i=0; i<buttonsList.Count; i++)
		{
			buttonsList[i].ButtonWasClicked += ButtonClicked;
		}
	}

	public virtual void ButtonClicked( ButtonClass buttonClicked)
    {
	}

	protected virtual void BeforeShow()
	{
		
	}

	public virtual void Show()
	{
		BeforeShow();
		menu.halfFade.FadeOut(4f);

		menu.DisableInput();
		popObj.SetActive( true);
		animation.Play( "show");
		// Sample applies the clip's current frame immediately, so the popup is not drawn for a
		// frame in its previous pose.
		animation.Sample();
	}

	protected virtual void Shown()
	{
		if( enableInputOnShown)
		{
			menu.EnableInput();
		}
		isVisible = true;
	}

	public virtual void Hide()
	{
		menu.halfFade.FadeIn(4f);

		menu.DisableInput();
		animation.Play( "hide");
		animation.Sample();
		// isVisible drops before the hide animation ends, so IsVisible checks treat a closing
		// popup as closed.
		isVisible = false;
	}

	protected virtual void Hiden()
	{
		menu.EnableInput();
		popObj.SetActive( false);
	}
}
