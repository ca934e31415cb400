using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's jobs through the host's scenes: chapters, keys and joypad, options, item and cash shops,
/// credits, help, exit, Google services, the movies and the full version.
/// </summary>
public class MenuJobTests
{
	static Menu Menu
	{
		get { return UnityEngine.Object.FindObjectOfType<Menu>(); }
	}

	static void Press(string command, int times = 1)
	{
		for (int i = 0; i < times; i++)
			Host.Command(command);
	}

	/// <summary>A focused button's sprite is scaled up.</summary>
	static bool Focused(string name)
	{
		return GameObject.Find(name).GetComponent<MenuButton>().spriteObj.localScale.x > 1.01f;
	}

	/// <summary>Mouse held on from, moved to to over a few frames, released.</summary>
	static void Drag(Vector3 from, Vector3 to)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(from);
		Host.Frames(1);
		Input.SetMouseButton(0, true);
		Host.Frames(1);
		for (int i = 1; i <= 10; i++)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f));
			Host.Frames(1);
		}
		Input.SetMouseButton(0, false);
		Host.Frames(1);
	}

	/// <summary>What the game logs (Debug.Log) while act runs.</summary>
	static string Log(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			act();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	/// <summary>The saved options and items, read back as a new run reads them.</summary>
	static void Reload()
	{
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		GamePlayerPrefs.LoadGamePlayerPrefs();
	}

	[Fact]
	public void ChapterOpensAtItsShoeCostAndTheFirstRunAsksTheControlOnce()
	{
		TestWorld.StartGame();
		Host.Click("Play");
		Host.Frames(30);
		Assert.True(Menu.chapterMenu.controlPopUp.IsVisible);
		Host.Click("Control_Swipe");
		Reload();
		Assert.Equal(0, GamePlayerPrefs.ControlType);
		Assert.False(GamePlayerPrefs.FirstRun);

		// Chapter 2 costs 50 shoes: with 49 it plays its lock and stays shut.
		GamePlayerPrefs.ShoeCount = 49;
		Host.Click("ChapterBack");
		Host.Click("Play");
		Host.Click("Chapter_2");
		Assert.False(Menu.chapterMenu.controlPopUp.popObj.activeSelf);
		Assert.True(Menu.chapterMenu.lockAnimation[0].isPlaying);
		Assert.Equal(Menu.MenuScreens.ChapterMenu, Menu.CurrentScreen);
		Assert.False(GamePlayerPrefs.IsChapterUnlocked(1));

		GamePlayerPrefs.ShoeCount = 1;
		Host.Click("ChapterBack");
		Host.Click("Play");
		Assert.False(Menu.chapterMenu.unlockObj[0].activeSelf);
		Assert.True(Menu.chapterMenu.unlockObj[1].activeSelf);
		Host.Click("Chapter_2");
		Assert.Equal(Menu.MenuScreens.LevelMenu, Menu.CurrentScreen);
		Assert.Equal(1, Menu.chapterId);
		Reload();
		Assert.True(GamePlayerPrefs.IsChapterUnlocked(1));
		Assert.True(GamePlayerPrefs.level[32].isUnlocked);
	}

	[Fact]
	public void KeysAndAJoypadAttachedAndDetachedNavigateTheScreens()
	{
		TestWorld.StartGame();
		GamePlayerPrefs.FirstRun = false;

		// Keys: Select presses the focused button (Play first), the arrows move the focus, Escape goes back.
		Press("Select");
		Assert.Equal(Menu.MenuScreens.ChapterMenu, Menu.CurrentScreen);
		Press("Right");
		Press("Select");
		Assert.True(Menu.chapterMenu.lockAnimation[0].isPlaying);
		Press("Left");
		Press("Select");
		Assert.Equal(Menu.MenuScreens.LevelMenu, Menu.CurrentScreen);
		Press("Right");
		Assert.Equal(Menu.levelMenu.levelList[1].transform.position, Menu.levelMenu.selector.position);
		Press("Escape");
		Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		Menu.MenuScreens[] pages = { Menu.MenuScreens.OptionsMenu, Menu.MenuScreens.CreditsMenu, Menu.MenuScreens.HelpMenu, Menu.MenuScreens.ItemsShopMenu };
		string[] buttons = { "Options", "Credits", "Help", "Shop" };
		for (int i = 0; i < pages.Length; i++)
		{
			Press("Right");
			Assert.True(Focused(buttons[i]));
			Press("Select");
			Assert.Equal(pages[i], Menu.CurrentScreen);
			Press("Escape");
			Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		}

		// A pad attached: focus on the first button, the stick moves it, PadSelect and PadBack.
		Input.SetJoystickNames(new[] { "Pad" });
		Host.Frames(2);
		Assert.Equal(1, GamePlayerPrefs.ControlType);
		Assert.True(Focused("Play"));
		Input.SetAxis("Horizontal", 1f);
		Host.Frames(1);
		Input.SetAxis("Horizontal", 0f);
		Host.Frames(10);
		Assert.True(Focused("Options"));
		Press("PadSelect");
		Assert.Equal(Menu.MenuScreens.OptionsMenu, Menu.CurrentScreen);
		Assert.True(Menu.optionsMenu.controlSelect.gameObject.activeSelf);
		Press("PadBack");
		Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);

		// Detached: back to keys, no focus shown.
		Input.SetJoystickNames(new string[0]);
		Host.Frames(20);
		Assert.Equal(3, GamePlayerPrefs.ControlType);
		Assert.False(Focused("Play"));
		Assert.False(Focused("Options"));
	}

	/// <summary>
	/// With a pad, the chapter's last level (a bonus level, open with its shoes) opens its result; hiding
	/// it puts the selector back on that slot.
	/// </summary>
	[Fact]
	public void WithAPadTheChaptersLastLevelOpensItsResultAndHidingItReturnsToItsSlot()
	{
		TestWorld.StartGame();
		GamePlayerPrefs.FirstRun = false;
		Input.SetJoystickNames(new[] { "Pad" });
		Host.Frames(2);
		GamePlayerPrefs.level[31].isUnlocked = true;
		GamePlayerPrefs.ShoeCount = GamePlayerPrefs.level[31].unlockCost;
		Host.Click("Play");
		Host.Click("Chapter_1");
		Host.Click("LEVEL_31");
		Host.Wait(0.3f);
		Assert.True(Menu.levelMenu.resultPopUp.IsVisible);
		Host.Click("HideResult");
		Assert.False(Menu.levelMenu.resultPopUp.IsVisible);
		Assert.Equal(Menu.levelMenu.levelList[31].transform.position, Menu.levelMenu.selector.position);
	}

	[Fact]
	public void OptionsChangeVolumesLiveSkipPutsThemBackSaveCommitsThemWithControlAndLanguage()
	{
		TestWorld.StartGame();
		SoundSystem sound = SoundSystem.Instance;
		AudioSource music = sound.MusicPlayer.audioSource;
		SpriteText title = Menu.levelMenu.transform.Find("LevelTitle").GetComponent<SpriteText>();
		Assert.Equal("Level", title.Text);
		Host.Click("Options");

		// Music slider from the middle (0.5) to three quarters, SFX from full to a quarter.
		Drag(new Vector3(0f, 15f, 0f), new Vector3(5f, 15f, 0f));
		Drag(new Vector3(9f, 8f, 0f), new Vector3(-5f, 8f, 0f));
		Assert.Equal(0.75f, sound.MusicVolume, 3);
		Assert.Equal(0.25f, sound.SfxVolume, 3);
		Assert.Equal(sound.MasterVolume * 0.75f, music.volume, 3);
		Host.Click("OptionsBack");
		Assert.Equal(0.5f, sound.MusicVolume, 3);
		Assert.Equal(1f, sound.SfxVolume, 3);
		Assert.Equal(sound.MasterVolume * 0.5f, music.volume, 3);

		// With a pad the control choice shows; Save keeps the music, the control type and German.
		Input.SetJoystickNames(new[] { "Pad" });
		Host.Click("Options");
		Drag(new Vector3(0f, 15f, 0f), new Vector3(5f, 15f, 0f));
		Host.Click("ControlRight");
		Host.Click("LangRight");
		Assert.Equal("English", Localization.current.name);
		Host.Click("OptionsSave");
		Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		Assert.Equal("German", Localization.current.name);
		Assert.Equal("Stufe", title.Text);
		Reload();
		Assert.Equal(0.75f, GamePlayerPrefs.MusicVolume, 3);
		Assert.Equal(1f, GamePlayerPrefs.SfxVolume, 3);
		Assert.Equal(2, GamePlayerPrefs.ControlType);
		Assert.Equal(1, GamePlayerPrefs.LanguageID);
	}

	[Fact]
	public void ShopSellsAPackForStarsAndLocksWhatCostsMore()
	{
		TestWorld.StartGame();
		GamePlayerPrefs.StarCount = 5;
		ItemsShopMenu shop = Menu.itemsShopMenu;
		Host.Click("Shop");
		int hammers = GamePlayerPrefs.GetItemCount(InvSlotType.Hammer);

		// Item_0: one hammer for 3 stars.
		Host.Click("Item_0");
		Assert.True(shop.buyPopUp.IsVisible);
		Host.Click("BuyYes");
		Assert.False(shop.buyPopUp.popObj.activeSelf);
		Assert.Equal("2", shop.starCount.Text);
		Assert.Equal((hammers + 1) + "x", shop.itemCount[0].Text);
		Reload();
		Assert.Equal(2, GamePlayerPrefs.StarCount);
		Assert.Equal(hammers + 1, GamePlayerPrefs.GetItemCount(InvSlotType.Hammer));

		// Item_5: five hammers for 12 stars, more than the 2 left: the star counter's lock, no popup.
		Host.Click("Item_5");
		Assert.True(shop.starSprite.animation.IsPlaying("lock_click_star"));
		Assert.True(shop.pc_StarCounterAnim.gameObject.activeSelf);
		Assert.False(shop.buyPopUp.popObj.activeSelf);
		Host.Frames(60);
		Assert.True(shop.starCount.gameObject.activeSelf);
		Assert.False(shop.pc_StarCounterAnim.gameObject.activeSelf);
		Assert.Equal(2, GamePlayerPrefs.StarCount);
		Assert.Equal(hammers + 1, GamePlayerPrefs.GetItemCount(InvSlotType.Hammer));
	}

	/// <summary>
	/// A slow drag to the end of the item row rests on the last page; on a page placed off the screen's
	/// centre a tap on an item still selects it.
	/// </summary>
	[Fact]
	public void ShopRowRestsOnTheLastPageAndATapSelectsOffCentre()
	{
		TestWorld.StartGame();
		GamePlayerPrefs.StarCount = 20;
		ItemsShopMenu shop = Menu.itemsShopMenu;
		Host.Click("Shop");
		// Item_2 held and moved 64 to the left, then held almost still till the row has caught up.
		Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(9f, -8f, 0f));
		Host.Frames(1);
		Input.SetMouseButton(0, true);
		Host.Frames(1);
		for (int i = 1; i <= 40; i++)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(9f - Mathf.Min(64f, 8f * i) - 0.01f * i, -8f, 0f));
			Host.Frames(1);
		}
		Input.SetMouseButton(0, false);
		Host.Frames(1);
		Assert.Equal(7, shop.PageId);
		Host.Frames(60);
		Assert.Equal(-72f, shop.sliderTransform.localPosition.x, 1);

		// The page placed 2 right of the screen's centre: a tap on an item of this page opens its popup.
		shop.transform.position = new Vector3(2f, 0f, 0f);
		Host.Click("Item_8");
		Assert.True(shop.buyPopUp.IsVisible);
	}

	/// <summary>
	/// Off Android ShopBuyCashPopUp.doPay calls no payment at all, so Yes credits nothing; only the payment
	/// answer (OnPaySucc, sent to the popup as the store plug-in would) credits the pack of its code.
	/// </summary>
	[Fact]
	public void CashShopCreditsAPackOnlyOnThePaymentAnswer()
	{
		TestWorld.StartGame();
		ItemsShopMenu shop = Menu.itemsShopMenu;
		Host.Click("Shop");
		Host.Click("BuyMore");
		Assert.True(shop.cashShop.IsVisible);
		Host.Click("Cash_2");
		Assert.True(shop.cashShop.buyPopUp.IsVisible);
		Assert.Equal("1.98", shop.cashShop.buyPopUp.priceText.Text);
		Host.Click("CashYes");
		Assert.False(shop.cashShop.buyPopUp.popObj.activeSelf);
		Reload();
		Assert.Equal(0, GamePlayerPrefs.StarCount);

		shop.cashShop.buyPopUp.SendMessage("OnPaySucc", "002");
		Host.Click("ShopBack");
		Assert.False(shop.cashShop.popObj.activeSelf);
		Assert.Equal("10", shop.starCount.Text);
		Reload();
		Assert.Equal(10, GamePlayerPrefs.StarCount);
		Assert.Equal(0, GamePlayerPrefs.ShoeCount);
	}

	[Fact]
	public void CreditsScrollOnTheirOwnAndFollowADrag()
	{
		TestWorld.StartGame();
		Host.Click("Credits");
		Transform plane = Menu.creditsMenu.creditsPlane;
		float start = plane.localPosition.y;
		Host.Frames(60);
		float scrolled = plane.localPosition.y;
		Assert.InRange(scrolled - start, 1f, 3f);

		Drag(new Vector3(0f, -10f, 0f), new Vector3(0f, 10f, 0f));
		float dragged = plane.localPosition.y;
		Assert.True(dragged > scrolled + 5f);
		Host.Frames(10);
		Assert.True(plane.localPosition.y > dragged);

		Drag(new Vector3(0f, 10f, 0f), new Vector3(0f, -5f, 0f));
		Assert.True(plane.localPosition.y < dragged);
		Host.Click("CreditsBack");
		Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
	}

	/// <summary>The help pages play one after another, on every visit.</summary>
	[Fact]
	public void HelpPlaysTheTutorialsInTurn()
	{
		TestWorld.StartGame();
		List<GameObject> pages = Menu.helpMenu.tutorial.tutorialObj;
		for (int visit = 0; visit < 2; visit++)
		{
			Host.Click("Help");
			Host.Wait(0.5f);
			Assert.True(pages[0].activeSelf);
			Host.Frames(200);
			Assert.False(pages[0].activeSelf);
			Assert.True(pages[1].activeSelf, "visit " + visit);
			Assert.False(pages[2].activeSelf);
			Host.Click("HelpBack");
			Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		}
	}

	[Fact]
	public void ExitAsksThenEndsTheHost()
	{
		TestWorld.StartGame();
		Host.Click("Exit");
		Assert.True(Menu.mainMenu.exitPopUp.IsVisible);
		Host.Click("ExitNo");
		Assert.False(Menu.mainMenu.exitPopUp.popObj.activeSelf);
		Assert.False(EngineLoop.Quit);

		Press("Escape");
		Assert.True(Menu.mainMenu.exitPopUp.IsVisible);
		Press("Y");
		Assert.True(EngineLoop.Quit);
	}

	[Fact]
	public void GoogleServicesPanelReachesTheSignInStandIn()
	{
		TestWorld.StartGame();
		GoogleServicesPopUP panel = Menu.mainMenu.googleServices;
		Host.Click("GoogleServices");
		Assert.Equal(-1, GamePlayerPrefs.IsLogIn);

		string log = Log(() =>
		{
			Host.Click("SignIn");
			Host.Click("Leaderboards");
			Host.Click("Achievements");
		});

		Assert.Contains("[PlayGamesStandIn] Authenticate", log);
		Assert.Contains("[PlayGamesStandIn] ShowLeaderboardUI", log);
		Assert.Contains("[PlayGamesStandIn] ShowAchievementsUI", log);
		Assert.Equal(0, GamePlayerPrefs.IsLogIn);
		Assert.True(panel.logObjs[0].activeSelf);
		Assert.False(panel.logObjs[1].activeSelf);
		Reload();
		Assert.Equal(0, GamePlayerPrefs.IsLogIn);
	}

	/// <summary>The scenes loaded from now on, by name.</summary>
	static List<string> Loads()
	{
		List<string> loaded = new List<string>();
		EngineLoop.SceneLoaded += loaded.Add;
		return loaded;
	}

	/// <summary>A chapter's movie, skipped with a key once it has faded in, goes on to the level it was played for.</summary>
	[Fact]
	public void MovieSkippedWithAKeyLoadsItsLevel()
	{
		TestWorld.StartGame();
		List<string> loaded = Loads();
		Menu.LoadMovie(0);
		Host.Frames(90);
		Assert.Equal(new[] { "Loading", "Movie_1" }, loaded);
		Assert.True(GameObject.Find("Movie_1").animation.isPlaying);

		Press("Return");
		Host.Frames(90);
		Assert.Equal(new[] { "Loading", "Movie_1", "Loading", "Level_1" }, loaded);
		Assert.Equal(0 + 4, Application.loadedLevel);
	}

	/// <summary>The last movie goes back to the menu: on a tap, or by itself at its end.</summary>
	[Fact]
	public void LastMovieReturnsToTheMenuOnATapOrAtItsEnd()
	{
		TestWorld.StartGame();
		List<string> loaded = Loads();
		for (int round = 0; round < 2; round++)
		{
			GameManager.Instance.LoadMovieScene(4, Menu.MenuScreens.MainMenu);
			GameManager.Instance.ChangeSceneNow();
			Host.Frames(90);
			Assert.Equal("Movie_4", Application.loadedLevelName);
			if (round == 0)
				Host.Click("MovieTap");
			else
				Host.Frames((int)(Scenes.MOVIE_LENGTH / EngineLoop.FrameTime));
			Host.Frames(90);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		}
		Assert.Equal(new[] { "Loading", "Movie_4", "Loading", "MainMenu", "Loading", "Movie_4", "Loading", "MainMenu" }, loaded);
	}

	/// <summary>A failed purchase changes nothing; a bought full version is stored and its buy button hides.</summary>
	[Fact]
	public void FullVersionIsStoredAndHidesItsButton()
	{
		TestWorld.StartGame();
		GameObject button = Menu.mainMenu.buttonsList[(int)global::MainMenu.Buttons.FullVersion].gameObject;
		button.SetActive(true);

		GameManager.Instance.OnAdsRemoved(false, true);
		Assert.False(PlayerPrefs.HasKey("MillieNoAds"));
		Assert.True(button.activeSelf);

		GameManager.Instance.OnAdsRemoved(true, true);
		Assert.Equal(1, PlayerPrefs.GetInt("MillieNoAds"));
		Assert.False(button.activeSelf);
	}
}
