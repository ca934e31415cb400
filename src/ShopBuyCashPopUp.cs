/*
 * Runs the confirm pop-up for buying a cash item. PrepareItem fills the price and sprite and
 * clears the shop's buying flag. Yes waits 0.2 seconds with input off, then on Android passes the
 * item SKU to a static Pay method of a native Java activity class and hides. OnPaySucc maps a pay
 * code to an amount of stars or shoes, stores it and commits item data. Hide and Hiden restore the
 * fade and input only when the cash menu is not buying.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShopBuyCashPopUp : PopUp {
	public enum Buttons
	{
		Yes, No
	}
	
	public SpriteTex itemSprite;
	public SpriteText priceText;
	public CashShopMenu cashMenu;
	private CashSlot item;
	public Fade halfFade;
	
    private static Dictionary<string, int> dd;

	public void PrepareItem(CashSlot item)
	{
		this.item = item;
		priceText.Text = string.Format("{0}", item.price);
		itemSprite.ChangeFrameByName(item.itemName, true, true);
		itemSprite.transform.localPosition = new Vector3(0,0,0);
		cashMenu.isBuying = false;
		
		LocalizeButtons();
	}
	
	private void LocalizeButtons()
	{
		// By default Yes sits at x -7 and No at x 7; an inverted yes/no locale swaps them.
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
            Debug.Log("info:" + item.id);

            // Only starts payment; the stored currency changes in OnPaySucc.
            doPay(item.itemSKU);
            
            Hide();
        }
        else
        {
            Hide();
        }
    }
    

    #endregion

    public void BuyNo()
    {
        StartCoroutine("WaitAction", false);
    }
	
	public void doPay(string payCode)
    {
        Debug.Log("Paycode:" + payCode.ToString());

        // On any other platform nothing is paid.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.draledex.millie.egame.UnityPlayerNativeActivity"))
            {
                //使用java对象的 静态方法 如果方法有参数 则new object[]{代参1，代参2}，
                cls_UnityPlayer.CallStatic("Pay", new object[] { payCode });
            }
        }
    }

    public void OnPaySucc(string payCode)
    {
        Debug.Log("OnPaySucc" + payCode);

        int value = 0;

        // Codes 001 to 005 pass 1, 10, 45, 100 or 150 to StarCount; 006 to 010 pass 1, 5, 10, 15
        // or 20 to ShoeCount. An unknown code changes nothing, though data is still committed.
        switch (payCode)
        {
            case "001":
                value = 1;
                GamePlayerPrefs.StarCount = value;
                break;

            case "002":
                value = 10;
                GamePlayerPrefs.StarCount = value;
                break;

            case "003":
                value = 45;
                GamePlayerPrefs.StarCount = value;
                break;

            case "004":
                value = 100;
                GamePlayerPrefs.StarCount = value;
                break;

            case "005":
                value = 150;
                GamePlayerPrefs.StarCount = value;
                break;

            case "006":
                value = 1;
                GamePlayerPrefs.ShoeCount = value;
                break;

            case "007":
                value = 5;
                GamePlayerPrefs.ShoeCount = value;
                break;

            case "008":
                value = 10;
                GamePlayerPrefs.ShoeCount = value;
                break;

            case "009":
                value = 15;
                GamePlayerPrefs.ShoeCount = value;
                break;

            case "010":
                value = 20;
                GamePlayerPrefs.ShoeCount = value;
                break;
        }

        GamePlayerPrefs.CommitItemData();
    }

	public void BuyYes()
	{
		StartCoroutine("WaitAction", true);
	}	
	
	public override void Show()
	{
		BeforeShow();

		halfFade.FadeOut(4f);
		menu.DisableInput();
		
		popObj.SetActive(true);
		
		animation.Play("show");
		animation.Sample();
	}
	
	/// <summary>
	/// While the cash menu is buying, the half fade stays on.
	/// </summary>
	public override void Hide()
	{
		if(!cashMenu.isBuying)
		{
			halfFade.FadeIn(4f);	
		}
		
		menu.DisableInput();
		
		animation.Play("hide");
		animation.Sample();
		
		isVisible = false;
	}
	
	/// <summary>
	/// Runs after the hide animation; input comes back only when no purchase is in progress.
	/// </summary>
	protected override void Hiden ()
	{
		if(!cashMenu.isBuying)
		{
			menu.EnableInput();	
			cashMenu.isBuying = false;
		}

        popObj.SetActive(false);
	}
	

}
