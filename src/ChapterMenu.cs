/*
 * Drives the chapter select screen. On entry it compares the stored shoe count with each chapter's
 * unlockCost, shows chapters 1 and 2 as locked or unlocked, and saves an unlock for any chapter
 * that has become affordable. Focus navigation has two rows: buttonFocusIdx 0 is the row of three
 * level previews, with levelIdx choosing among them, and 1 is the Skip button. CheckFocusOff must
 * run before either index changes and CheckFocusOn after. Picking an affordable chapter stores its
 * id on the menu and switches to the level menu, while an unaffordable one plays its lock
 * animation.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ChapterMenu : MenuScreen
{
	public enum Buttons
	{
		Level_1,
		Level_2,
		Level_3,
		Skip
	}
	
	Menu.MenuScreens switchScreen = Menu.MenuScreens.None; 
	
	public SpriteText[] levelNameText;
	
	public GameObject[] normalPrev;
	public GameObject[] grayPrev;
	public Material focusMaterial;
	
	public GameObject[] demoTexts;
	
	public GameObject[] unlockObj;
	
	public Animation[] lockAnimation;
	
	public int[] unlockCost;
	
	public ControlPopUp controlPopUp;
	public SpriteText shoeCountText;
	
	private int levelIdx;
	
	public FocusedItem[] levelObj;
	
	public override void OnEnter( Menu menu, Fade fade, bool fading ) 
	{
		base.OnEnter( menu, fade, fading );
		
		Initialize();
	}

	public override void ButtonClicked( ButtonClass buttonClicked )
	{
		switch(buttonsList.IndexOf(buttonClicked))
		{
			case (int) Buttons.Level_1:
				ChangeButtonIdx(0);
				ChapterSelected(0);
			break;

			case (int) Buttons.Level_2:
				ChangeButtonIdx(1);
				ChapterSelected(1);
			break;

			case (int) Buttons.Level_3:
				ChangeButtonIdx(2);
				ChapterSelected(2);
			break;

			case (int) Buttons.Skip:
				ChangeButtonIdx(3);
				Back();
			break;

			default:
			break;
		}
	}
	
	/// <summary>
	/// Keeps joypad focus on the clicked button: ids below 3 focus the level row at that preview,
	/// and 3 focuses Skip. When the joypad is disabled it returns at once and focus is left
	/// untouched.
	/// </summary>
	private void ChangeButtonIdx(int id)
	{
		if(!menu.keyManager.JoyPadEnabled) return;
		
		CheckFocusOff();
		
		if( id < 3 )
		{
			buttonFocusIdx = 0;
			levelIdx = id;
		}
		else
		{
			buttonFocusIdx = 1;
		}
		
		CheckFocusOn();
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public override void Back()
	{
		menu.SwitchToAfter( Menu.MenuScreens.MainMenu, 0.2f);
	}
	
	void Initialize()
	{
		controlPopUp.popObj.SetActive(false);
		
		// Chapter 0 is skipped here, and chapter i's lock objects sit at index i-1; for example,
		// chapter 2 uses unlockObj[1], normalPrev[1] and grayPrev[1].
		for(int i =1; i<3; i++)
		{
			if(GamePlayerPrefs.ShoeCount < unlockCost[i])
			{
				unlockObj[i-1].SetActive(true);
				normalPrev[i-1].SetActive(false);
				grayPrev[i-1].SetActive(true);
			}
			else
			{
				// Reaching the cost saves the unlock once, so later visits find the chapter
				// already unlocked.
				if(!GamePlayerPrefs.IsChapterUnlocked(i))
					GamePlayerPrefs.UnlockChapter(i);
				unlockObj[i-1].SetActive(false);
				normalPrev[i-1].SetActive(true);
				grayPrev[i-1].SetActive(false);
			}
		}

		for(int i=0; i<demoTexts.Length; i++)
		{
			demoTexts[i].SetActive(false);
		}
		
		TranslateLevelName();

		// On first run, input is disabled and the control pop-up appears after 0.2 seconds.
		// Choosing a control there clears FirstRun, so this branch runs only until then.
		if(GamePlayerPrefs.FirstRun)
		{
			menu.DisableInput();
			StartCoroutine("WaitControlShow");
		}
		
		shoeCountText.Text = string.Format("{0}x", GamePlayerPrefs.ShoeCount);
	}
	
	IEnumerator WaitControlShow()
	{
		yield return new WaitForSeconds(0.2f);
		controlPopUp.Show();
	}
	
	void TranslateLevelName()
	{
		for(int i=0; i<3; i++)
		{
			levelNameText[i].Text = string.Format("{0} {1}", Localization.current["M_Level"], i+1);
		}
	}
	
	/// <summary>
	/// If the shoe count is below the chapter's cost, the lock animation at id - 1 plays unless it
	/// is already playing, and nothing else happens. Otherwise the chapter's levels are checked,
	/// chapterId is set and the level menu opens after 0.2 seconds.
	/// </summary>
	void ChapterSelected(int id)
	{
		if(GamePlayerPrefs.ShoeCount < unlockCost[id])
		{
			if(!lockAnimation[id - 1].isPlaying)
			{
				lockAnimation[id - 1].Play();
			}
			else return;
		}
		else
		{
			GamePlayerPrefs.CheckUnlockedLeveles(id);
			menu.chapterId = id;
			menu.SwitchToAfter(Menu.MenuScreens.LevelMenu, 0.2f);
		}
	}
	
	/// <summary>
	/// Resets focus to the first preview directly, without going through CheckFocusOn.
	/// </summary>
	protected override void FocusOnButton()
	{
		buttonFocusIdx = 0;
		levelIdx = 0;
		levelObj[0].FocusOnState();
	}
	
	/// <summary>
	/// Clears the focus state on all three previews and on Skip, not only on the focused item.
	/// </summary>
	protected override void FocusOffButtons()
	{
		base.FocusOffButtons();
		levelObj[0].FocusOffState();
		levelObj[1].FocusOffState();
		levelObj[2].FocusOffState();
		buttonsList[3].FocusOffState();
	}

	protected override void MenuDown()
	{
		base.MenuDown();
		CheckFocusOff();
		
		buttonFocusIdx++;
		
		// The two rows wrap, so moving down from Skip (1) returns to the level row (0).
		if(buttonFocusIdx == 2) buttonFocusIdx = 0;
		CheckFocusOn();
	}

	protected override void MenuUp()
	{
		base.MenuUp();
		CheckFocusOff();
		
		buttonFocusIdx--;
		
		// Moving up from the level row (0) wraps to Skip (1).
		if(buttonFocusIdx == -1) buttonFocusIdx = 1;
		CheckFocusOn();
	}

	private void CheckFocusOff()
	{
		if( buttonFocusIdx == 0 )
		{
			LevelsOff();
		}
		
		if( buttonFocusIdx == 1)
		{
			buttonsList[3].FocusOff();
		}
	}

	private void CheckFocusOn()
	{
		if( buttonFocusIdx == 0 )
		{
			LevelsOn();
		}
		
		if( buttonFocusIdx == 1)
		{
			buttonsList[3].FocusOn();
		}
	}

	protected override void MenuLeft()
	{
		base.MenuLeft();
		
		// Left and right only move focus while the level row is focused.
		if(buttonFocusIdx == 0)
		{
			Left();
		}
	}

	protected override void MenuRight()
	{
		base.MenuRight();
		
		if(buttonFocusIdx == 0)
		{
			Right();
		}
	}

	private void LevelsOff()
	{
		levelObj[levelIdx].FocusOff();
	}

	private void LevelsOn()
	{
		levelObj[levelIdx].FocusOn();
	}

	public void Left()
	{
		LevelsOff();
		
		levelIdx--;
		
		// Wraps over the three previews: moving left from 0 goes to 2.
		if(levelIdx == -1)
			levelIdx = 2;
		
		LevelsOn();
	}

	public void Right()
	{
		LevelsOff();
		
		levelIdx++;
		
		// Moving right from preview 2 wraps to 0.
		if(levelIdx == 3)
			levelIdx = 0;
		
		LevelsOn();
	}

	protected override void MenuSelect()
	{
		if(buttonFocusIdx == 0)
		{
			// Level buttons occupy buttonsList entries 0 to 2 in the same order as levelIdx, so
			// the focused preview's button is clicked directly.
			buttonsList[levelIdx].Click();
		}
		
		if(buttonFocusIdx == 1)
		{
			buttonsList[3].Click();
		}
	}

	protected override void MenuBack()
	{
		// Back always clicks Skip at index 3, whatever is focused.
		buttonsList[3].Click();
	}
}
