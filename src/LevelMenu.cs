/*
 * Drives a level-select screen that builds a 4-column grid of 32 level slots, scrolls it in pages
 * of two rows, and opens a result pop-up for an unlocked level. Initialize clones the slot
 * template, then InitStartPosition restores the last played slot when the game manager holds scene
 * details. LateUpdate eases the scroll toward destPosition, which the paging methods set. Keyboard
 * and joypad input move selectedId through the grid or, while the pop-up is open, toggle buttonIdx
 * between Again and Skip. Choosing a level waits 0.2 seconds with input off, then fills and shows
 * the pop-up.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelMenu : MenuScreen {
	
	/// <summary>
	/// The order must match buttonsList, because ButtonClicked and the focus code index buttonsList
	/// by these values (Skip is 0, Again is 3).
	/// </summary>
	public enum Buttons
	{
		Skip,
		Up,
		Down,
		Again,
		Hide,
		Page1,
		Page2,
		Page3,
		Page4
	}
	private Menu.MenuScreens switchScreen;
	
	public SpriteText shoeCountText;
	
	public LevelResult resultPopUp;
	public LevelScreenSlider screenSlider;
	public Transform levelScroll;
	private Vector3 destPosition;
	/// <summary>
	/// Current page, 0 to pageLimit; the scroll target is 16 units of local y per page.
	/// </summary>
	private int pageId;
	public Transform pageIndicator;
	[HideInInspector]
	public int levelsLimit;
	private int pageLimit;
	public GameObject pageFour;
	public LevelSlot slotOrigin;
	public List<LevelSlot> levelList;
	
	public Transform selector;
	public SpriteTex selectorSprite;
	/// <summary>
	/// Slot index 0 to 31 under the joypad selector; ChangeButtonIdx(0) also sets it to 31 when
	/// focus moves to Skip.
	/// </summary>
	private int selectedId;
	
	/// <summary>
	/// Local index (0 to 31) of the level whose pop-up was last opened; Back and JoyPadAttached put
	/// the selector back on it.
	/// </summary>
	private int selectedLevel = -1;
	
	/// <summary>
	/// True after returning from a level, so the first focus or joypad change keeps the restored
	/// slot instead of resetting it.
	/// </summary>
	private bool loadFromLevel;
	
	/// <summary>
	/// Pop-up focus: 0 is the Again button, 1 is the Skip button.
	/// </summary>
	private int buttonIdx;
	private bool isSkipFocused;
	
	public int PageId
	{
		get
		{
			return pageId;
		}
	}
	
	#region menu screen methods
	
	public override void OnEnter (Menu menu, Fade fade, bool fading)
	{
		base.OnEnter(menu, fade, fading);
		Initialize();
	}
	
	#region buttons
	
	public override void ButtonClicked(ButtonClass buttonClicked)
	{
		// A button missing from buttonsList gives -1 and falls to default.
		switch(buttonsList.IndexOf(buttonClicked))
		{	
			case (int)Buttons.Skip:
				if(isSkipFocused)
					ChangeButtonIdx(0);
				Back();
				break;
			case (int)Buttons.Up:
				ScrollUp();
				break;
			case (int)Buttons.Down:
				ScrollDown();
				break;
			case (int)Buttons.Again:
				// SelectedLevel stays -1 until a pop-up has been prepared, so Again does nothing
				// before a level was picked.
				if(resultPopUp.SelectedLevel>-1)
				{
					ChangeButtonIdx(1);
					PlayAgain();
				}
				break;
			case (int)Buttons.Hide:
				if(resultPopUp.IsVisible)
				{
					if(isSkipFocused)
						ChangeButtonIdx(0);
					Back();
				}
				break;
			case (int)Buttons.Page1:
				ChangePage(0);
				break;
			case (int)Buttons.Page2:
				ChangePage(1);
				break;
			case (int)Buttons.Page3:
				ChangePage(2);
				break;
			case (int)Buttons.Page4:
				ChangePage(3);
				break;
			default:
				break;
		}
	}
	
	#endregion
	

	
	public override void OnExit ()
	{
		loadFromLevel = false;
		
		base.OnExit();
	}
	

	/// <summary>
	/// Without the pop-up this leaves for the main menu after 0.2 seconds; with it, the pop-up is
	/// hidden and, for the joypad, the selector returns to the slot that opened it.
	/// </summary>
	public override void Back ()
	{
		if(!resultPopUp.IsVisible)
		{
			menu.SwitchToAfter(Menu.MenuScreens.MainMenu, 0.2f);
		}
		else
		{
			buttonsList[0].FocusOff();
			
			if(menu.keyManager.JoyPadEnabled)
			{
				selectedId = selectedLevel;
				OnLevelFocusOn();
				SetSelectorOnPosition();
				selector.position = levelList[selectedId].transform.position;
			}
			
			resultPopUp.Hide();	
		}			
	}
	#endregion
	
	#region pop up

	/// <summary>
	/// Joypad only: 0 focuses Skip and hides the selector, 1 focuses Again (buttonIdx 0), 2 focuses
	/// Skip inside the pop-up (buttonIdx 1).
	/// </summary>
	private void ChangeButtonIdx(int id)
	{
		if(!menu.keyManager.JoyPadEnabled)
			return;
		
		if(id == 0)
		{
			selectedId = 31;
			isSkipFocused = true;
			buttonsList[0].FocusOn();
			OnLevelFocusOff();
		}
				
		if(id == 1)
		{
			if(buttonIdx == 1)
				buttonsList[0].FocusOff();
			
			buttonIdx = 0;
			buttonsList[3].FocusOn();
		}
		
		if(id == 2)
		{
			if(buttonIdx == 0)
				buttonsList[3].FocusOff();
			
			buttonIdx = 1;
			buttonsList[0].FocusOn();
		}
		
	}
	#endregion
	
	#region level screen
	
	private void ChangePage(int id)
	{
		if(id != pageId)
		{
			pageId = id;
			destPosition = new Vector3(0, 16f * pageId, 24f);
			CheckArrows();
			UpdateSelection(2);
		}
	}

	/// <summary>
	/// Initialize calls this before building slots, because the slot loop runs levelsLimit times.
	/// </summary>
	private void LimitLevels()
	{
		levelsLimit = 32;
		pageLimit = 3;
		pageFour.SetActive(true);
		buttonsList[2].transform.localPosition = new Vector3(0,-8.5f,0);
	}
	
	private void Initialize()
	{
		pageId = 0;
		LimitLevels();	
		
		levelScroll.localPosition = new Vector3(0, 0, 24f);
		destPosition = levelScroll.localPosition;
		
		// pageId is 0 here, so Up always starts hidden; with pageLimit 3 the Down check does not
		// fire.
		if(pageId == 0)
			buttonsList[1].gameObject.SetActive(false);
		
		if(pageId == pageLimit)
			buttonsList[2].gameObject.SetActive(false);
		
		// The template is active while cloned so the copies start active, then it is hidden so
		// only the clones show.
		slotOrigin.gameObject.SetActive(true);
		
		// On re-entry the old slots are destroyed first, so the list never holds more than
		// levelsLimit slots.
		if(levelList.Count > 0)
		{
			for(int i=0; i < levelList.Count; i++)
			{
				levelList[i].DestroySelf();	
			}
			
			levelList.Clear();
		}
		else
		{
			levelList = new List<LevelSlot>();	
		}
		
		for(int i=0; i<levelsLimit; i++)
		{
			levelList.Add(CreateSlot(slotOrigin, i));	
		}
		
		slotOrigin.gameObject.SetActive(false);
			
		screenSlider.Initialize();
		resultPopUp.popObj.SetActive(false);
		
		// Must run after the slots exist, since it indexes levelList by selectedId.
		InitStartPosition();

		shoeCountText.Text = string.Format("{0}x", GamePlayerPrefs.ShoeCount);
	}
	
	/// <summary>
	/// Each frame the scroll eases toward destPosition unless the slider is dragging; the indicator
	/// follows at 1/5.3 of the scroll y, clamped to -9..0, so page 3 (y 48) gives -9.06, clamped to
	/// -9.
	/// </summary>
	private void LateUpdate()
	{
		if(!screenSlider.dragging)
		{
			levelScroll.localPosition = Vector3.Lerp(levelScroll.localPosition, destPosition, Time.deltaTime*4);
		}
		
		float yVal = Mathf.Clamp( ((-levelScroll.localPosition.y)/5.3f) , -9f,0);
			
		pageIndicator.localPosition = new Vector3(pageIndicator.localPosition.x, yVal, 0);
	}
	
	public void ScrollUp(int count = 1)
	{
		count = Mathf.Clamp(count, 1, pageId);
		if(pageId > 0)
		{
			pageId -= count;
			destPosition = new Vector3(0, 16f * pageId, 24f);
			CheckArrows();
		}
		else
		{
			destPosition = new Vector3(0, 16f * pageId, 24f);
		}
		
		UpdateSelection(2);
	}
	
	public void ScrollDown(int count = 1)
	{
		// From page 2 a count of 5 is clamped to 1, so paging stops at the last page.
		count = Mathf.Clamp(count, 1, (pageLimit - pageId));
		if(pageId < pageLimit)
		{
			pageId += count;
			destPosition = new Vector3(0, 16f * pageId, 24f);
			CheckArrows();
		}
		else
		{
			destPosition = new Vector3(0, 16f * pageId, 24f);
		}
		
		UpdateSelection(2);
	}
	
	/// <summary>
	/// Joypad only; direction 0 moves 8 slots down, 1 moves 8 up, 2 jumps to the page's first slot
	/// (page 3 gives 24); moves leaving 0..31 are ignored.
	/// </summary>
	private void UpdateSelection(int direction)
	{
		if(!menu.keyManager.JoyPadEnabled)
			return;
		
		if(isSkipFocused)
			buttonsList[0].FocusOff();
		
		if(direction == 0)  //down
		{
			if(selectedId + 8 <= 31)
				selectedId += 8;
		}
		if(direction == 1)  //up
		{
			if(selectedId - 8 >= 0)
				selectedId -= 8;
		}
		if(direction == 2)  //during selecting
		{
			selectedId = pageId * 8;	
		}		
		
		OnLevelFocusOn();
		SetSelectorOnPosition();
		selector.position = levelList[selectedId].transform.position;
	}
	
	public void SetPageId()
	{
		// Pages sit 16 apart but this divides by 12, so a drag to y 12 already counts as page 1
		// while y 11 stays on page 0.
		pageId = Mathf.FloorToInt(levelScroll.localPosition.y/12f);
		pageId = Mathf.Clamp(pageId, 0, pageLimit);
		UpdateSelection(2);
		CheckArrows();
	}
	
	public void SetDestinationPosition()
	{
		SetPageId();
		destPosition = new Vector3(0, 16f * pageId, 24f);
	}

	public void CheckArrows()
	{
		if(pageId == 0)
		{
			ArrowVisible(Buttons.Up, false);
		}
		else
		{
			ArrowVisible(Buttons.Up, true);
		}
			
		if(pageId == pageLimit)
		{
			ArrowVisible(Buttons.Down, false);
		}
		else
		{
			ArrowVisible(Buttons.Down, true);
		}	
	}
	
	public void ArrowVisible(Buttons arrow, bool active)
	{
		if(buttonsList[(int)arrow].gameObject.activeSelf != active)
			buttonsList[(int)arrow].gameObject.SetActive(active);
	}
	
	#endregion
	
	#region pop up buttons
	
	private void PlayAgain()
	{
		// Global ids 0, 32 and 64 go through LoadMovie; every other id loads the level itself.
		if(resultPopUp.SelectedLevel == 0 || resultPopUp.SelectedLevel == 32 || resultPopUp.SelectedLevel == 64)
			menu.LoadMovie(resultPopUp.SelectedLevel);
		else
			menu.LoadLevel(resultPopUp.SelectedLevel);
	}
	
	#endregion
	
	#region level selection
	
	public void LevelSelected(int id)
	{
		// Adds 32 per chapter, so slot 5 in chapter 1 is level 37.
		int levelId = id + 32 * menu.chapterId;
		
		if(menu.keyManager.JoyPadEnabled)
		{
			if(isSkipFocused)
				buttonsList[0].FocusOff();
			
			selectedId = id;
			OnLevelFocusOn();
			SetSelectorOnPosition();
			selector.position = levelList[selectedId].transform.position;
		}
		
		// A visible lock sprite means the level is locked: only the lock animation plays and no
		// pop-up opens.
		if(!levelList[id].lockSprite.activeSelf)
		{
			levelList[id].animation.Play();
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "menu_click");
			StartCoroutine("WaitForLevelShow", levelId);
		}
		else
		{
			levelList[id].PlayLockAnimation();
		}
	}
	
	IEnumerator WaitForLevelShow(int levelId)
	{
		menu.DisableInput();
		yield return new WaitForSeconds(0.2f);
		
		// Level 37 gives chapter 1 and local id 5.
		int chapterId = levelId/32;
		selectedLevel = levelId - chapterId*32; //change to local level id 
		
		if(menu.keyManager.JoyPadEnabled)
		{
			buttonIdx = 0;
			buttonsList[(int)Buttons.Again].FocusOnState();
		}

		resultPopUp.PrepareShow(levelId);
		
		resultPopUp.Show();
	}

	private LevelSlot CreateSlot(LevelSlot slotOrigin, int index)
	{
		GameObject slotObject =  GameObject.Instantiate(slotOrigin.gameObject) as GameObject;
		slotObject.transform.parent = slotOrigin.gameObject.transform.parent;
		// Index 9 is column 1, row 2, so its local position is (-4, -12, 0).
		float column = index%4;
		float row = Mathf.FloorToInt((float)index/4);
		slotObject.transform.localPosition = new Vector3(-12f + column*8f, 4f - row*8f,0);
		slotObject.transform.localRotation = Quaternion.identity;
		slotObject.name = "LEVEL_"+index;
		LevelSlot levelSlot = slotObject.GetComponent<LevelSlot>();
		levelSlot.Initialize(index, menu.chapterId);
		
		return levelSlot;
	}
	
	#endregion
	

	
	#region selection
	
	private void InitStartPosition()
	{
		if(GameManager.Instance.sceneDetails != null)
		{
			if(GameManager.Instance.sceneDetails.LevelId != -1)
			{
				selectedId = GameManager.Instance.sceneDetails.LevelId;
				selector.position = levelList[selectedId].transform.position;
				// Row 2 sits at y -12, so |-12 - 4| / 16 = 1: two rows share a page.
				pageId = Mathf.FloorToInt(Mathf.Abs(selector.localPosition.y - 4f)/16f);
				destPosition = new Vector3(0, 16f * pageId, 24f);
				levelScroll.localPosition = destPosition;
				loadFromLevel = true;
				// Cleared so the restored slot applies only once.
				GameManager.Instance.sceneDetails = null;
			}
			else
			{
				loadFromLevel = false;
				selectedId = 0;
			}
		}
		else
		{
			loadFromLevel = false;
			selectedId = 0;
		}
		
		CheckArrows();
		InitSelector(menu.keyManager.JoyPadEnabled);
	}
	
	private void GetPageFromSelection()
	{
		selector.position = levelList[selectedId].transform.position;
		pageId = Mathf.FloorToInt(Mathf.Abs(selector.localPosition.y - 4f)/16f);
		destPosition = new Vector3(0, 16f * pageId, 24f);
		CheckArrows();
	}
	
	private void InitSelector(bool state)
	{
		if(state)
		{
			selector.gameObject.SetActive(true);
			selector.position = levelList[selectedId].transform.position;
			SetSelectorOnPosition();	
		}
		else
		{
			selector.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Minigame slots use their small circle frame and a different offset than normal slots.
	/// </summary>
	private void SetSelectorOnPosition()
	{
		if(levelList[selectedId].IsMinigameLevel())
		{
		    selectorSprite.ChangeFrameByName(levelList[selectedId].miniCircle.name, true, false);
			selectorSprite.transform.localPosition = new Vector3(-0.2832866f,-0.3863001f, 6f);
		}
		else
		{
			selectorSprite.ChangeFrameByName(levelList[selectedId].normalCircle.name, true, false);
			selectorSprite.transform.localPosition = new Vector3(-0.04655719f, 0, 6f);	
		}
	}

	#endregion
	
	#region focus
	
	protected override void FocusOnButton()
	{
		base.FocusOnButton ();
		
		buttonFocusIdx = 0;
		isSkipFocused = false;
		
		if(resultPopUp.IsVisible)
		{
			buttonIdx = 0;
			buttonsList[(int)Buttons.Again].FocusOnState();
		}

		// The grid selection goes back to slot 0 unless the screen was entered from a level.
		if(!loadFromLevel)
			selectedId = 0;
	}
	
	protected override void FocusOffButtons()
	{
		base.FocusOffButtons ();
		buttonsList[(int)Buttons.Skip].FocusOffState();
		buttonsList[(int)Buttons.Again].FocusOffState();
	}	
	#endregion
	
	#region keyboard controller

	private void ResultChangeFocus()
	{
		if(buttonIdx == 0)
			buttonIdx = 1;
		else
			buttonIdx = 0;	
		
		if(buttonIdx == 0) //again
		{
			buttonsList[(int)Buttons.Skip].FocusOff();
			buttonsList[(int)Buttons.Again].FocusOn();
		}
		else //resume
		{
			buttonsList[(int)Buttons.Skip].FocusOn();
			buttonsList[(int)Buttons.Again].FocusOff();				
		}
	}
	
	/// <summary>
	/// In the grid this steps one slot within 0..31 and the page follows, so slot 8 to 7 moves from
	/// page 1 to page 0.
	/// </summary>
	protected override void MenuLeft()
	{
		base.MenuLeft();
		
		if(resultPopUp.IsVisible)
		{
			ResultChangeFocus();
		}
		else
		{
			if (selectedId > 0) 
			{
				selectedId -= 1;			
			}
			SetSelectorOnPosition();
			GetPageFromSelection();
		}
	}
	
	protected override void MenuRight()
	{
		base.MenuRight();
		
		if(resultPopUp.IsVisible)
		{
			ResultChangeFocus();
		}
		else
		{
			if(selectedId < 31)
			{
				selectedId += 1;
			}
			SetSelectorOnPosition();
			GetPageFromSelection();
		}
	}
	
	private void OnLevelFocusOff()
	{
		selector.gameObject.SetActive(false);
	}
	
	private void OnLevelFocusOn()
	{
		selector.gameObject.SetActive(true);
	}
	
	protected override void MenuDown()
	{
		if(resultPopUp.IsVisible)
		{
			return;
		}
		else
		{
			base.MenuRight();
			// One row is 4 slots; from the bottom row (28 to 31) focus drops to Skip and the
			// selector hides.
			if(selectedId+4 <= 31)
			{
				selectedId += 4;
			}
			else
			{
				isSkipFocused = true;
				buttonsList[(int)Buttons.Skip].FocusOn();
				OnLevelFocusOff();
			}
			SetSelectorOnPosition();
			GetPageFromSelection();
		}
	}
	
	protected override void MenuUp()
	{
		if(resultPopUp.IsVisible)
		{
			return;
		}
		else
		{
			base.MenuRight();
			// Up from Skip returns to the grid at the unchanged selectedId.
			if(isSkipFocused)
			{
				isSkipFocused = false;
				buttonsList[(int)Buttons.Skip].FocusOff();
				OnLevelFocusOn();
			}
			else
			{
				if(selectedId-4>=0)
				{
					selectedId -= 4;
				}
			}
			SetSelectorOnPosition();
			GetPageFromSelection();
		}	
	}
	
	/// <summary>
	/// In the pop-up buttonIdx picks Again or Skip; in the grid it clicks Skip or opens the
	/// selected level.
	/// </summary>
	protected override void MenuSelect()
	{
		if(resultPopUp.IsVisible)
		{
			if(buttonIdx == 0)
			{
				buttonsList[(int)Buttons.Again].Click();
			}
			if(buttonIdx == 1)
			{
				isSkipFocused = false;
				buttonIdx = 0;
				buttonsList[(int)Buttons.Skip].Click();
			}
		}
		else
		{
			if(isSkipFocused)
				buttonsList[(int)Buttons.Skip].Click();
			else
				LevelSelected(selectedId);
		}
	}
	
	protected override void MenuBack()
	{
		if(resultPopUp.IsVisible)
		{
			buttonsList[(int)Buttons.Skip].FocusOff();
			resultPopUp.Hide();
		}
		else
		{
			buttonsList[(int)Buttons.Skip].Click();
		}
	}
	
	#endregion
	
	#region joystick controller
	
	/// <summary>
	/// After returning from a level the restored slot is kept and the flag cleared; otherwise the
	/// pop-up's level or the page's first slot is chosen before the selector is shown or hidden.
	/// </summary>
	public override void JoyPadAttached (bool state)
	{
		base.JoyPadAttached (state);
		
		if(resultPopUp.IsVisible)
		{
			buttonIdx = 0;
			if(state)
				buttonsList[(int)Buttons.Again].FocusOnState();
			
			if(loadFromLevel)
			{
				loadFromLevel = false;
			}
			else
			{
				selectedId = selectedLevel;
			}	
		}
		else
		{
			if(loadFromLevel)
			{
				loadFromLevel = false;	
			}
			else
			{
				selectedId = pageId * 8;
			}	
		}

		InitSelector(state);
	}
	#endregion
}
