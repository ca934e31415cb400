/*
 * Runs the item shop screen: a sideways-paging row of item slots, star and shoe counters, a buy
 * popup and a cash shop. pageId sets destPosition at x = -9-9*pageId, and LateUpdate eases the
 * slider there whenever ItemSlotSlider is not dragging; taps and flicks from the slider call back
 * into ItemSelected, SetPageId and the Scroll methods. For joypad play, buttonFocusIdx 0 means the
 * item row, with selectorIdx as the focused slot, and 1 means buttonsList[0]. Selecting an item
 * either opens the buy popup or, when stars are short, plays the star counter animation.
 */
using UnityEngine;
using System.Collections;

public class ItemsShopMenu : MenuScreen
{
	/// <summary>
	/// Values match positions in buttonsList, which ButtonClicked and ArrowVisible index by.
	/// </summary>
	public enum Buttons{Skip, Left, Right, BuyMore}

	Menu.MenuScreens				switchScreen;
	InAppStore                    	storeMain;
	public InAppStore				StoreMain{get{return storeMain;}}
 	public InAppStore				amazonStore;
 	public InAppStore				soomlaStore;
	
	public GameObject[]				ownItemList;
	public CashShopMenu				cashShop;
	public Transform				sliderTransform;
	public ItemSlotSlider			screenSlider;

	Vector3							destPosition;
	/// <summary>
	/// The scroll and snap methods keep this between 0 and ItemsCount-2.
	/// </summary>
	int								pageId = 0;
	
	public Transform				pc_leftBar;
	public Transform				pc_rightBar;

	public Transform				leftBar;
	public Transform				rightBar;

	public SpriteText[]				itemCount;
	public SpriteText				starCount;
	public SpriteText				shoeCount;

	public ShopBuyItemPopUp			buyPopUp;
	public ShopNoCashPopUp			needCashPopUp;

	bool							starAnimOnceMore = false;
	public SpriteText				pc_StarCounterAnim;
	public OnAnimationEvent			starCounterAnimationEvent;
	public GameObject				starSprite;

	#region focus
	public Transform				selector;
	public SpriteTex				selectorSprite;
	int								selectorIdx = 0;
	/// <summary>
	/// Slot index last sent to the buy popup, used to restore focus when the joypad state changes
	/// while that popup is open.
	/// </summary>
	int								selectedItem = -1;
	bool							itemSelection = true;
	#endregion

	/// <summary>
	/// Listens for the end of the star counter animation so StarAnimFinished can replay it or
	/// restore the static counter.
	/// </summary>
	protected override void Awake()
	{
		starCounterAnimationEvent.SendEvent += new OnEvent( StarAnimFinished);
	}

	public override void OnEnter( Menu menu, Fade fade, bool fading)
	{
		base.OnEnter( menu, fade, fading);
		Initialize();
	}

	/// <summary>
	/// The clicked button's list index selects the action, so buttonsList order must follow the
	/// Buttons enum.
	/// </summary>
	public override void ButtonClicked( ButtonClass buttonClicked)
	{
		switch( buttonsList.IndexOf( buttonClicked))
		{
		case (int)Buttons.Skip:
			ChangeButtonIdx( 0);
			Back();
			break;
		case (int)Buttons.Left:
			ScrollLeft();
			ChangeButtonIdx( 1);
			break;
		case (int)Buttons.Right:
			ScrollRight();
			ChangeButtonIdx( 2);
			break;
		case (int)Buttons.BuyMore:
			BuyMore();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Keeps joypad focus consistent after a pointer click and does nothing without a joypad. Id 0
	/// moves focus to buttonsList[0]. Ids 1 and 2 move focus from that button back to the item row,
	/// onto slot pageId+1 clamped to 0..9.
	/// </summary>
	void ChangeButtonIdx( int id)
	{
		if( !menu.keyManager.JoyPadEnabled)
		{
			return;
		}
		if( id == 0)
		{
			CheckFocusOff();
			buttonFocusIdx = 1;
			CheckFocusOn();
		}
		if( id == 1)
		{
			if( buttonFocusIdx == 1)
			{
				buttonsList[0].FocusOff();
				selectorIdx = pageId+1;
				OnItemsFocusOn();
			}
			buttonFocusIdx = 0;
			screenSlider.itemSlot[selectorIdx].FocusOff();
			selectorIdx = pageId+1;
			selectorIdx = Mathf.Clamp( selectorIdx, 0, 9);
			screenSlider.itemSlot[selectorIdx].FocusOn();
			SetSelectorOnPosition();
		}
		if( id == 2)
		{
			if( buttonFocusIdx == 1)
			{
				buttonsList[0].FocusOff();
				selectorIdx = pageId+1;
				OnItemsFocusOn();
			}
			buttonFocusIdx = 0;
			screenSlider.itemSlot[selectorIdx].FocusOff();
			selectorIdx = pageId+1;
			selectorIdx = Mathf.Clamp( selectorIdx, 0, 9);
			screenSlider.itemSlot[selectorIdx].FocusOn();
			SetSelectorOnPosition();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	/// <summary>
	/// With the cash shop open, Back only closes it and refreshes the counters; otherwise it
	/// returns to the main menu after 0.2 seconds.
	/// </summary>
	public override void Back()
	{
		if( !cashShop.IsVisible)
		{
			menu.SwitchToAfter( Menu.MenuScreens.MainMenu, 0.2f);
		}
		else
		{
			cashShop.Hide();
			RefreshItemsCount();
		}
	}

	/// <summary>
	/// Input is disabled before the 0.2 second delay, so no other tap lands before the cash shop is
	/// shown.
	/// </summary>
	void BuyMore()
	{
		menu.DisableInput();
		StartCoroutine( "WaitBuyMore");
	}
	
	IEnumerator WaitBuyMore()
	{
		yield return new WaitForSeconds( 0.2f);
		cashShop.Show();
	}

	public int PageId{get{return pageId;}}

	void ChangePage( int id)
	{
		if( id != pageId)
		{
			pageId = id;
			destPosition = new Vector3( -9-9*pageId, 0, 0);
			CheckArrows();
		}
	}

	/// <summary>
	/// Resets the screen on every entry. Page 0 at x = -9 is placed directly rather than eased, all
	/// popups are made inactive, arrows and counters are refreshed, and the selector is hidden when
	/// no joypad is in use.
	/// </summary>
	void Initialize()
	{
		buttonsList[3].gameObject.SetActive( true);

		leftBar.position = pc_leftBar.position;
		rightBar.position = pc_rightBar.position;
		pc_StarCounterAnim.gameObject.SetActive( false);

		pageId = 0;
		destPosition = new Vector3( -9-9*pageId, 0, 0);
		sliderTransform.localPosition = destPosition;
		buyPopUp.popObj.SetActive( false);
		needCashPopUp.popObj.SetActive( false);
		cashShop.popObj.SetActive( false);
		CheckArrows();

		RefreshItemsCount();
		
		if( !menu.keyManager.JoyPadEnabled)
		{
			InitSelector( false);
		}
	}

	/// <summary>
	/// Each frame the slider covers deltaTime*6 of the remaining gap to destPosition.
	/// </summary>
	void LateUpdate()
	{
		if( !screenSlider.dragging)
		{
			sliderTransform.localPosition = Vector3.Lerp( sliderTransform.localPosition, destPosition, Time.deltaTime*6);
		}
	}

	/// <summary>
	/// count is clamped to 1..pageId, so a large flick stops at page 0; for example, pageId 3 with
	/// count 5 moves to page 0. At page 0 this only resets destPosition, which eases a dragged
	/// slider back.
	/// </summary>
	public void ScrollLeft( int count = 1)
	{
		count = Mathf.Clamp( count, 1, pageId);
		if( pageId > 0)
		{
			pageId -= count;
			destPosition = new Vector3( -9-9*pageId, 0, 0);
			CheckArrows();
		}
		else
		{
			destPosition = new Vector3( -9-9*pageId, 0, 0);
		}
	}

	/// <summary>
	/// Mirrors ScrollLeft, with the last page at ItemsCount-2. For example, with ItemsCount 9 and
	/// pageId 5, the step is clamped to at most 2, so the scroll ends no later than page 7.
	/// </summary>
	public void ScrollRight( int count = 1)
	{
		count = Mathf.Clamp( count, 1, ItemsCount-pageId-2);
		if( pageId < ItemsCount-2)
		{
			pageId += count;
			destPosition = new Vector3( -9-9*pageId, 0, 0);
			CheckArrows();
		}
		else
		{
			destPosition = new Vector3( -9-9*pageId, 0, 0);
		}
	}
 	
	/// <summary>
	/// Finds the page whose rest position -9-9*i lies within 3 units of the slider: x = -20 falls
	/// in page 1's window (-21, -15], so pageId becomes 1. Positions between windows, such as -13,
	/// match no page and leave pageId and focus unchanged. On a match, joypad focus also moves to
	/// slot pageId+1.
	/// </summary>
	public void SetPageId()
	{
		float position = sliderTransform.localPosition.x;
		for( int i=0; i<=ItemsCount-2; i++)
		{
			int x = -i*9 - 9;
			if( position > x-3 && position <= x+3)
			{
				pageId = i;

				screenSlider.itemSlot[selectorIdx].FocusOff();
				selectorIdx = pageId + 1;
				buttonFocusIdx = 0;
				selectorIdx = Mathf.Clamp( selectorIdx, 0, 9);
				screenSlider.itemSlot[selectorIdx].FocusOn();
				SetSelectorOnPosition();

				CheckArrows();
				break;
			}
		}
	}
	
	/// <summary>
	/// Called when a drag ends without a flick, so the slider eases back to the chosen page's rest
	/// position.
	/// </summary>
	public void SetDestinationPosition()
	{
		SetPageId();
		destPosition = new Vector3( -9-9*pageId, 0, 0);
	}

	/// <summary>
	/// Shows the left arrow on every page but 0, and the right arrow on every page but
	/// ItemsCount-2, the same bounds the scroll methods keep.
	/// </summary>
	public void CheckArrows()
	{
		if( pageId == 0)
		{
			ArrowVisible( Buttons.Left, false);
		}
		else
		{
			ArrowVisible( Buttons.Left, true);
		}

		if( pageId == ItemsCount-2)
		{
			ArrowVisible( Buttons.Right, false);
		}
		else
		{
			ArrowVisible( Buttons.Right, true);
		}
	}

	public void ArrowVisible( Buttons arrow, bool active)
	{
		// The GameObject is toggled only when its state differs, so the slider's per-frame calls
		// do not reactivate it each frame.
		if( buttonsList[(int)arrow].gameObject.activeSelf != active)
		{
			buttonsList[(int)arrow].gameObject.SetActive( active);
		}
	}

	public void RefreshItemsCount()
	{
		// Label i shows the stored count of item type i+1, so itemCount needs at least five
		// entries in InvSlotType order starting at 1.
		for( int i = 0; i < 5; ++i)
			itemCount[i].Text = string.Format("{0}x", GamePlayerPrefs.GetItemCount((InvSlotType)(i+1)));

		starCount.Text = string.Format("{0}", GamePlayerPrefs.StarCount);
		shoeCount.Text = string.Format("{0}", GamePlayerPrefs.ShoeCount);
	}
	
	public void RefreshItemCountAnimation( ItemSlot itemSlot)
	{

		// ownItemList is indexed by item type minus one, matching the i+1 mapping of the count
		// labels.
		for( int i = 0; i < itemSlot.itemsInPackage.Length; ++i)
			ownItemList[(int)itemSlot.itemsInPackage[i].itemType-1].animation.Play();
	}

	public int ItemsCount
	{
		get
		{
			// One fewer than the number of slots; the last page index is ItemsCount-2.
			return screenSlider.itemSlot.Count-1;
		}
	}

	/// <summary>
	/// Starts the buy flow for slot id and moves joypad focus there, first returning focus from the
	/// button to the row if needed. Picking a slot past the current page scrolls one page: with
	/// pageId 0, selecting slot 2 gives 2-1 &gt; 0, so the view scrolls right to page 1.
	/// </summary>
	public void ItemSelected( int id)
	{
		StartCoroutine( "WaitForShow", id);

		if( buttonFocusIdx == 1)
		{
			buttonsList[0].FocusOff();
			buttonFocusIdx = 0;
			OnItemsFocusOn();
		}
		if( selectorIdx != id)
		{
			screenSlider.itemSlot[selectorIdx].FocusOff();
			selectorIdx = id;
			screenSlider.itemSlot[selectorIdx].FocusOn();
			SetSelectorOnPosition();

			if( selectorIdx > 1 && selectorIdx < 9 && selectorIdx-1 > pageId)
			{
				ScrollRight();
			}
			else if( selectorIdx > 0 && selectorIdx < 8 && selectorIdx-1 < pageId)
			{
				ScrollLeft();
			}
		}
	}

	/// <summary>
	/// Input is disabled before the price check. When the slot costs more stars than the player
	/// has, input comes straight back and the star counter animation plays, or is flagged to replay
	/// if it is already running. Otherwise, after 0.2 seconds, the buy popup is filled from the
	/// slot and shown.
	/// </summary>
	IEnumerator WaitForShow( int id)
	{
		screenSlider.itemSlot[id].animation.Play();
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "menu_click");

		menu.DisableInput();
		if( screenSlider.itemSlot[id].price > GamePlayerPrefs.StarCount)
		{
			menu.EnableInput();
			if( pc_StarCounterAnim.gameObject.activeSelf)
			{
				starAnimOnceMore = true;
			}
			else
			{
				starAnimOnceMore = false;
				starCount.gameObject.SetActive( false);
				pc_StarCounterAnim.gameObject.SetActive( true);
				pc_StarCounterAnim.Text = starCount.Text;
				starSprite.animation.Play( "lock_click_star");
			}
		}
		else
		{
			yield return new WaitForSeconds( 0.2f);
			selectedItem = id;
			buyPopUp.PrepareItem( screenSlider.itemSlot[id]);
			buyPopUp.Show();
		}
	}
	
	/// <summary>
	/// A tap during the animation sets starAnimOnceMore, so the animation restarts once; otherwise
	/// WaitFrame restores the static counter a frame later.
	/// </summary>
	void StarAnimFinished( int id)
	{
		if( starAnimOnceMore)
		{
			starAnimOnceMore = false;
			starSprite.animation.Stop();
			starSprite.animation.Play( "lock_click_star");
		}
		else
		{
			StartCoroutine( "WaitFrame");
		}
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		starCount.gameObject.SetActive( true);
		pc_StarCounterAnim.gameObject.SetActive( false);
	}

	#region focus
	void InitSelector( bool state)
	{
		if( state)
		{
			selector.gameObject.SetActive( true);
			SetSelectorOnPosition();
			screenSlider.itemSlot[selectorIdx].FocusOnState();
		}
		else
		{
 			selector.gameObject.SetActive( false);
		}
	}

	void OnItemsFocusOff()
	{
		selector.gameObject.SetActive( false);
	}

	void OnItemsFocusOn()
	{
		selector.gameObject.SetActive( true);
	}

	/// <summary>
	/// Resets joypad focus to slot 1 of the item row and, if the buy popup is open, moves the
	/// popup's focus to its first button.
	/// </summary>
	protected override void FocusOnButton()
	{
		base.FocusOnButton();
		buttonFocusIdx = 0;
		if( buyPopUp.IsVisible)
		{
			buyPopUp.FocusOffState();
			buyPopUp.buttonsList[0].FocusOnState();
		}
		selectorIdx = 1;
		InitSelector( menu.keyManager.JoyPadEnabled);
	}

	protected override void FocusOffButtons()
	{
		base.FocusOffButtons();
		for( int i=0; i<screenSlider.itemSlot.Count; i++)
		{
			screenSlider.itemSlot[i].FocusOffState();
		}
		buttonsList[0].FocusOffState();
		if( buyPopUp.IsVisible)
		{
			buyPopUp.FocusOffState();
		}
	}

	/// <summary>
	/// Ignored while the buy popup is open; otherwise focus cycles between the item row (0) and the
	/// button (1), wrapping at both ends.
	/// </summary>
	protected override void MenuDown()
	{
		if( buyPopUp.IsVisible)
			return;

		base.MenuDown();
		CheckFocusOff();
		buttonFocusIdx ++;
		if( buttonFocusIdx == 2)
		{
			buttonFocusIdx = 0;
		}
		CheckFocusOn();
	}
	protected override void MenuUp()
	{
		if( buyPopUp.IsVisible)
			return;

		base.MenuUp();
		CheckFocusOff();
		buttonFocusIdx --;
		if( buttonFocusIdx == -1)
		{
			buttonFocusIdx = 1;
		}
		CheckFocusOn();
	}

	/// <summary>
	/// CheckFocusOff and CheckFocusOn are paired around changes of buttonFocusIdx, so the old
	/// target loses focus before the new one gains it.
	/// </summary>
	void CheckFocusOff()
	{
		if( buttonFocusIdx == 0)
		{
			screenSlider.itemSlot[selectorIdx].FocusOff();
			OnItemsFocusOff();
		}
		if( buttonFocusIdx == 1)
		{
			buttonsList[0].FocusOff();
		}
	}

	void CheckFocusOn()
	{
		if( buttonFocusIdx == 0)
		{
			screenSlider.itemSlot[selectorIdx].FocusOn();
			OnItemsFocusOn();
		}
		if( buttonFocusIdx == 1)
		{
			buttonsList[0].FocusOn();
		}
	}

	/// <summary>
	/// Moves focus one slot left and scrolls a page when the new slot is 1 to 7; landing on slot 0
	/// does not scroll.
	/// </summary>
	protected override void MenuLeft()
	{
		base.MenuLeft();

		if( buyPopUp.IsVisible)
		{
			buyPopUp.Left();
		}
		else
		if( buttonFocusIdx == 0 && selectorIdx > 0)
		{
			screenSlider.itemSlot[selectorIdx].FocusOff();
			selectorIdx--;
			selectorIdx = Mathf.Clamp( selectorIdx, 0, 9);
			screenSlider.itemSlot[selectorIdx].FocusOn();
			if( selectorIdx > 0 && selectorIdx < 8)
			{
				ScrollLeft( 1);
			}
			SetSelectorOnPosition();
		}
	}
	/// <summary>
	/// Scrolls right when the new slot is 2 to 8; reaching slot 9 does not scroll.
	/// </summary>
	protected override void MenuRight()
	{
		base.MenuRight();

		if( buyPopUp.IsVisible)
		{
			buyPopUp.Right();
		}
		else
		if( buttonFocusIdx == 0 && selectorIdx < 9)
		{
			screenSlider.itemSlot[selectorIdx].FocusOff();
			selectorIdx++;
			selectorIdx = Mathf.Clamp( selectorIdx, 0, 9);
			screenSlider.itemSlot[selectorIdx].FocusOn();
			if( selectorIdx > 1 && selectorIdx < 9)
			{
				ScrollRight( 1);
			}
			SetSelectorOnPosition();
		}
	}

	/// <summary>
	/// Reparents the selector under the slot's scaled object and resets its local transform, so the
	/// selector moves and scales with the slot. Its sprite frame is picked by the slot's item name.
	/// </summary>
	void SetSelectorOnPosition()
	{
		selector.parent = screenSlider.itemSlot[selectorIdx].scaleObj.transform;
		selector.localPosition = new Vector3( 0, 0, 0);
 		selector.localScale = new Vector3( 1, 1, 1);
		selectorSprite.ChangeFrameByName( screenSlider.itemSlot[selectorIdx].itemName, true);
 	}

	/// <summary>
	/// While the buy popup is open, all selection goes to it; otherwise the focused target, slot or
	/// button, is activated.
	/// </summary>
	protected override void MenuSelect()
	{
		if( buyPopUp.IsVisible)
		{
			buyPopUp.ButtonClick( -1);
			return;
		}
		if( buttonFocusIdx == 0)
		{
			ItemSelected( selectorIdx);
		}
		if( buttonFocusIdx == 1)
		{
			buttonsList[0].Click();
		}
	}
	
	/// <summary>
	/// Closes the innermost open layer first: the buy popup, then needCashPopUp, then the cash
	/// shop's own buy popup or the cash shop itself. With none open, it clicks buttonsList[0].
	/// </summary>
	protected override void MenuBack()
	{
		if( buyPopUp.IsVisible)
		{
			buyPopUp.Hide();
			return;
		}
		if( needCashPopUp.IsVisible)
		{
			needCashPopUp.Hide();
			return;
		}
		if( cashShop.IsVisible)
		{
			if( cashShop.buyPopUp.IsVisible)
			{
 				cashShop.buyPopUp.Hide();
			}
			else
			{
 				cashShop.Hide();
			}
			return;
		}
		buttonsList[0].Click();
	}
	
	/// <summary>
	/// Focus returns to the slot shown in the buy popup if that popup is open, or otherwise to slot
	/// pageId+1. The selector is shown only when state is true.
	/// </summary>
	public override void JoyPadAttached( bool state)
	{
		base.JoyPadAttached( state);

		if( buyPopUp.IsVisible)
		{
			buyPopUp.FocusOffState();
			if( state)
			{
				buyPopUp.buttonsList[0].FocusOnState();
			}
			selectorIdx = selectedItem;
		}
		else
		{
			selectorIdx = pageId+1;
		}

		buyPopUp.JoyChangedState();
		InitSelector( state);
	}

	/// <summary>
	/// Yes and No map to the buy popup's buttons 0 and 1 and do nothing while it is closed.
	/// </summary>
	protected override void MenuYes()
	{
		if( buyPopUp.IsVisible)
		{
			buyPopUp.ButtonClick( 0);
			return;
		}
	}
	protected override void MenuNo()
	{
		if( buyPopUp.IsVisible)
		{
			buyPopUp.ButtonClick( 1);
			return;
		}
	}
	#endregion
}
