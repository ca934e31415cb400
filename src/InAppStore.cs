/*
 * Base store component that the shop screens hold a reference to. It keeps links to the wait
 * popup, the menu and the item shop. It exposes virtual hooks for opening, closing and counting,
 * which do nothing or return -1 here. It hides popups through coroutines started by name, and each
 * starter stops its coroutine by name before restarting it, so repeated calls leave only one
 * pending timer.
 */
using UnityEngine;
using System.Collections;

public class InAppStore : MonoBehaviour
{
#region BASE
	public PopUp				waitPopUp;
	public Menu					menu;
	public ItemsShopMenu		itemMenu;

    [HideInInspector]
    public int                  itemCount;
    [HideInInspector]
    public int					buyCount;

#region Unity Message Functions
    #region Start
    protected virtual void Start()
    {
        InitializeEvents();
    }
    protected virtual void InitializeEvents()
    {
        
    }
    #endregion
    #region Destroy
    protected virtual void OnDestroy()
    {
    }
    #endregion
#endregion

#region Soomla Outsource Function
    #region Open/Close Store Function
    public virtual void OpenStore()
    {
    }
    public virtual void CloseStore()
    {
    }
    #endregion //Open/Close Store Function
    #region Getting Information
    /// <summary>
    /// Both base counts return -1 until a derived store overrides them.
    /// </summary>
    public virtual int GetItemCount(InvSlotType itemType)
    {
		return -1;
    }

    public virtual int GetStarCount()
    {
		return -1;
    }
    #endregion //Getting Information
#endregion //Soomla Outsource Function
	
	#region WAIT_POPUP
	protected void WaitPopUpHide()
	{
		StopCoroutine( "WaitForHide");
		StartCoroutine( "WaitForHide");
	}

	#endregion
	#region BUYITEM_POPUP

	protected void BuyItemHide()
	{
		StopCoroutine( "WaitForHideBuyItem");
		StartCoroutine( "WaitForHideBuyItem");
	}

#endregion

	public void StartTimeOut()
	{
		StopCoroutine( "TimeOut");
		StartCoroutine( "TimeOut");
	}

	public void StopTimeOut()
	{
		StopCoroutine( "TimeOut");
	}

	IEnumerator WaitForHide()
	{
		yield return new WaitForSeconds( 0.2f);
		waitPopUp.Hide();
	}

	/// <summary>
	/// Visibility is checked after the delay because the buy popup may already have been hidden
	/// during those 0.2 seconds.
	/// </summary>
	IEnumerator WaitForHideBuyItem()
	{
		yield return new WaitForSeconds( 0.2f);
		if( itemMenu.buyPopUp.IsVisible)
		{
			itemMenu.buyPopUp.Hide();
		}		
	}

	/// <summary>
	/// Hides the wait popup after 60 seconds unless StopTimeOut cancels it first, so the wait popup
	/// is not left showing indefinitely.
	/// </summary>
	IEnumerator TimeOut()
	{
		yield return new WaitForSeconds( 60);
		waitPopUp.Hide();
	}
#endregion
}
