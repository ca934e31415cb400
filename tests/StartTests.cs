using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The start through the host's scenes: the main menu, the way to a chapter's level list, and choosing a level.
/// </summary>
public class StartTests
{
	static Menu Menu
	{
		get { return Object.FindObjectOfType<Menu>(); }
	}

	/// <summary>Play, the first-run control choice, chapter 1: the level list of a first run.</summary>
	static void OpenChapterOne()
	{
		TestWorld.StartGame();
		Host.Click("Play");
		Host.Frames(30);
		Host.Click("Control_Pad");
		Host.Click("Chapter_1");
	}

	[Fact]
	public void StartShowsTheMainMenu()
	{
		TestWorld.StartGame();

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(Menu.MenuScreens.MainMenu, Menu.CurrentScreen);
		Assert.NotNull(GameObject.Find("Play"));
	}

	[Fact]
	public void PlayThenChapterOneShowsTheLevelList()
	{
		OpenChapterOne();

		Assert.Equal(Menu.MenuScreens.LevelMenu, Menu.CurrentScreen);
		Assert.Equal(32, Menu.levelMenu.levelList.Count);
		// A first run: the first three levels are open, the bonus level 4 waits for shoes, level 5 is shut.
		bool[] locked = new bool[5];
		for (int i = 0; i < 5; i++)
			locked[i] = Menu.levelMenu.levelList[i].lockSprite.activeSelf;
		Assert.Equal(new[] { false, false, false, true, true }, locked);
		Assert.Equal(3, GamePlayerPrefs.ControlType);
	}

	[Fact]
	public void UnlockedLevelLoadsThroughLoadingByBuildIndex()
	{
		OpenChapterOne();
		List<string> loaded = new List<string>();
		EngineLoop.SceneLoaded += loaded.Add;

		Host.Click("LEVEL_1");
		Host.Click("Again");

		Assert.Equal("Level_2", GameManager.Instance.sceneDetails.TargetScene);
		Assert.Equal(2 + 3, GameManager.Instance.sceneDetails.LevelId);
		Host.Frames(60);
		Assert.Equal(new[] { "Loading", "Level_2" }, loaded);
		Assert.Equal(2 + 3, Application.loadedLevel);
	}

	[Fact]
	public void LockedLevelPlaysTheLockAndLoadsNothing()
	{
		OpenChapterOne();

		Host.Click("LEVEL_4");

		Assert.True(Menu.levelMenu.levelList[4].lockSprite.animation.isPlaying);
		Assert.False(Menu.levelMenu.resultPopUp.popObj.activeSelf);
		Host.Frames(60);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(GameManager.Instance.sceneDetails);
	}

	[Fact]
	public void FirstLevelOfAChapterPlaysItsMovieFirst()
	{
		OpenChapterOne();

		Host.Click("LEVEL_0");
		Host.Click("Again");
		Host.Frames(60);

		Assert.Equal("Movie_1", Application.loadedLevelName);
	}
}
