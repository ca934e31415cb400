/*
 * Runs the confirm pop-up for buying a shop item with stars. PrepareItem sets the item and lays
 * out the buttons for the locale. Show resets focus and, with the joypad enabled, focuses Yes and
 * shows the joypad icons. Yes waits 0.2 seconds with input off, then passes the negative price to
 * StarCount, adds every packaged item and commits once. Hiden refreshes the shop counts and plays
 * the count animation only after a purchase.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShopBuyItemPopUp : PopUp {

	public enum Buttons
	{
		Yes, No
	}
	
	public SpriteTex itemSprite;
	private ItemSlot item;
	public ItemsShopMenu shopMenu;
	private bool wasBought;
	public Transform[] buttonsSprite;
	public GameObject[] joyIcons;
	
	/// <summary>
	/// Focused button: 0 is Yes, 1 is No.
	/// </summary>
	private int idx = 0;
	
	public void PrepareItem(ItemSlot item)
	{
		this.item = item;
		itemSprite.ChangeFrameByName(item.itemName, true, true);
		itemSprite.transform.localPosition = new Vector3(0,0,0);
		LocalizeButtons();
	}
	
	public override void Show()
	{
		base.Show();

		FocusOffState();
		
		if(menu.keyManager.JoyPadEnabled)
		{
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
	
	private void LocalizeButtons()
	{
		Vector3 leftFocus = new Vector3(7, -6, 0);
		Vector3 rightFocus = new Vector3(-7, -6, 0);
		
		if(!Localization.current.invertYesNo)
		{
			buttonsList[0].transform.localPosition = rightFocus;
			buttonsList[1].transform.localPosition = leftFocus;

			// Each icon is re-parented to a button sprite so it moves with that button; an
			// inverted layout swaps which sprite each icon goes to.
			joyIcons[0].transform.parent = buttonsSprite[0];
			joyIcons[0].transform.localPosition = new Vector3(0,-2.5f,-0.2f);
			joyIcons[0].transform.localScale = new Vector3(0.41666666666667f, 0.41666666666667f, 1);

			joyIcons[1].transform.parent = buttonsSprite[1];
			joyIcons[1].transform.localPosition = new Vector3(0,-2.5f,-0.2f);
			joyIcons[1].transform.localScale = new Vector3(0.41666666666667f, 0.41666666666667f, 1);
		}
		else
		{
			buttonsList[0].transform.localPosition = leftFocus;
			buttonsList[1].transform.localPosition = rightFocus;

			joyIcons[0].transform.parent = buttonsSprite[1];
			joyIcons[0].transform.localPosition = new Vector3(0,-2.5f,-0.2f);
			joyIcons[0].transform.localScale = new Vector3(0.41666666666667f, 0.41666666666667f, 1);
			
			joyIcons[1].transform.parent = buttonsSprite[0];
			joyIcons[1].transform.localPosition = new Vector3(0,-2.5f,-0.2f);
			joyIcons[1].transform.localScale = new Vector3(0.41666666666667f, 0.41666666666667f, 1);
		
		}
		
	}

    #region buttons

    public override void ButtonClicked(ButtonClass buttonClicked)
    {
        switch (buttonsList.IndexOf(buttonClicked))
        {
            case (int)Buttons.Yes:
				ChangeButtonIdx(0);
                BuyYes();
                break;
            case (int)Buttons.No:
				ChangeButtonIdx(1);
                BuyNo();
                break;
        }
    }

    #endregion

    private void ChangeButtonIdx(int id)
	{
		if(!menu.keyManager.JoyPadEnabled)
			return;
		
		// The old focus is cleared before idx changes, so only one button stays highlighted.
		buttonsList[idx].FocusOff();
		idx = id;
		buttonsList[idx].FocusOn();
	}

    #region visibility methods

    IEnumerator WaitAction(bool yes)
    {
        menu.DisableInput();
        yield return new WaitForSeconds(0.2f);

        if (yes)
        {
            GamePlayerPrefs.StarCount = -item.price;
			wasBought = true;
            for (int i = 0; i < item.itemsInPackage.Length; i++)
            {
                // The false argument defers saving, so CommitItemData below writes once for the
                // whole package.
                GamePlayerPrefs.AddItem(item.itemsInPackage[i].itemType, item.itemsInPackage[i].itemCount, false);    
            }
            GamePlayerPrefs.CommitItemData();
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
		shopMenu.RefreshItemsCount();
		
		if(wasBought)
			shopMenu.RefreshItemCountAnimation(item);
		
		// Reset so a later cancel does not replay the count animation.
		wasBought = false;
	}
	
	public void Left()
	{
		buttonsList[idx].FocusOff();
		
		idx--;
		
		// idx wraps between 0 and 1: left from 0 goes to 1.
		if(idx == -1)
			idx = 1;
		
		buttonsList[idx].FocusOn();
	}
	
	public void Right()
	{
		buttonsList[idx].FocusOff();
		
		idx++;
		
		if(idx == 2)
			idx = 0;
		
		buttonsList[idx].FocusOn();
	}
	
	public void FocusOffState()
	{
		idx = 0;
		buttonsList[0].FocusOffState();
		buttonsList[1].FocusOffState();
	}
	
	/// <summary>
	/// -1 clicks the focused button; any other id clicks that button directly.
	/// </summary>
	public void ButtonClick(int id = -1)
	{
		if(id != -1)
			buttonsList[id].Click();
		else
			buttonsList[idx].Click();
	}
	

}
