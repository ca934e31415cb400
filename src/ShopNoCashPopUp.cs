/*
 * Asks whether to open the cash shop when stars run short. Yes waits 0.2 seconds with input off,
 * sets openCashShop and hides; Hiden then opens the cash shop after the hide finishes and clears
 * the flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShopNoCashPopUp : PopUp {
	public enum Buttons
	{
		Yes, No
	}
	
	public CashShopMenu cashShop;
	private bool openCashShop;
	
	/// <summary>
	/// Lays out Yes and No for the locale before each show.
	/// </summary>
	protected override void BeforeShow ()
	{
		LocalizeButtons();
	}
	
	private void LocalizeButtons()
	{
		Vector3 leftFocus = new Vector3(7, -6, 0);
		Vector3 rightFocus = new Vector3(-7, -6, 0);
		
		if(!Localization.current.invertYesNo)
		{
			buttonsList[0].transform.localPosition = rightFocus;
			buttonsList[1].transform.localPosition = leftFocus;	
		}
		else
		{
			buttonsList[0].transform.localPosition = leftFocus;
			buttonsList[1].transform.localPosition = rightFocus;	
		}
	}

    #region buttons

    public override void ButtonClicked(ButtonClass buttonClicked)
    {
        switch (buttonsList.IndexOf(buttonClicked))
        {
            case (int)Buttons.Yes:
                BuyYes();
                break;
            case (int)Buttons.No:
                BuyNo();
                break;
        }
    }

    #endregion

    #region visibility methods

    IEnumerator WaitAction(bool yes)
    {
        menu.DisableInput();
        yield return new WaitForSeconds(0.2f);

        if (yes)
        {
			openCashShop = true;
            Hide();
        }
        else
        {
            Hide();
        }
    }

    #endregion
	
	public void BuyYes()
	{
		StartCoroutine("WaitAction", true);
	}	
	
	public void BuyNo()
	{
		StartCoroutine("WaitAction", false);
	}
	
	protected override void Hiden ()
	{
		base.Hiden ();
		if(openCashShop)
			cashShop.Show();
		
		// Cleared so a later No does not open the shop.
		openCashShop = false;
	}
}
