using UnityEngine;
using Xunit;

/// <summary>
/// A worm level played from the host with typed keys: Level_1's map (src/Resources/LevelAssets and
/// PathAssets, Chapter_1/level_1), where node ids are y * 60 + x on the 2 x 3 cells of each tile.
/// The route: start (3,0) right to the corner (10,0), down to (10,2), left past the wall to (2,2),
/// down to (2,4), right to the exit (9,4); (7,0) and (7,2) are joined by a shortcut. The hourglass lies
/// at (5,0), the hammer at (9,0), a wall between (5,2) and (6,2), a ring (3,2)-(4,2)-(4,3)-(3,3).
/// </summary>
public class LevelTests
{
	const int START = 6, HOURGLASS = 10, CORNER_10_0 = 20, CORNER_10_2 = 380, CROSS_7_2 = 374, CROSS_4_2 = 368, RING_3_2 = 366, CORNER_2_2 = 364, CORNER_2_4 = 724, EXIT = 738;

	static Robal Worm
	{
		get { return SceneManager.Instance.RobalMain; }
	}

	/// <summary>
	/// Level_1 on a first-run save (20 hourglasses, 10 cut-offs, 2 hammers, ...); its tutorial shows once the
	/// worm has bounced in and a key skips it. startLength stands for the scene's own, 5.
	/// </summary>
	static void StartLevel1(GameDifficulty difficulty = GameDifficulty.Normal, ControlType control = ControlType.Pad, int startLength = 5)
	{
		TestWorld.FreshSaves();
		GamePlayerPrefs.CheckVersion();
		GamePlayerPrefs.Difficulty = difficulty;
		GamePlayerPrefs.ControlType = (int)control;
		GamePlayerPrefs.CommitGameData();
		Scenes.Register();
		EngineLoop.LoadScene("Level_1");
		SceneManager.Instance.startLength = startLength;
		Host.Frames(240);
		Host.Command("Select");
	}

	/// <summary>Keys, with frames to run after each (the worm walks a cell in 0.15 s).</summary>
	static void Play(params object[] keysAndFrames)
	{
		foreach (object o in keysAndFrames)
		{
			if (o is int)
				Host.Frames((int)o);
			else
				Host.Command((string)o);
		}
	}

	/// <summary>The direction of the last step the head made from the node.</summary>
	static Direction StepFrom(int node)
	{
		MovementManager moves = Worm.moveManager;
		for (int i = moves.MoveCount - 1; i >= 0; i--)
		{
			if (moves.GetMove(i).NodeId == node)
				return moves.GetMove(i).Direction;
		}
		return Direction.None;
	}

	static void AssertStanding(int node, Direction direction)
	{
		Assert.Equal(RobalMovingState.Standing, SceneManager.Instance.RobalState);
		Assert.Equal(node, Worm.CurrNodeId);
		Assert.Equal(direction, Worm.CurrDirection);
	}

	[Fact]
	public void TheWormTurnsOnlyWhereThePathAllowsAndNeverBack()
	{
		StartLevel1();
		Assert.Equal(GameState.Waiting, GameUI.Instance.GameState);

		// Down is kept until the first crossroad that has it: (7,0), then down to (7,2), which has no way on.
		Play("RightArrow", "Down", 150);
		AssertStanding(CROSS_7_2, Direction.Down);
		Assert.Equal(new[] { Direction.Right, Direction.Down }, new[] { StepFrom(12), StepFrom(14) });

		Play("Up", 30);
		AssertStanding(CROSS_7_2, Direction.Down);

		Play("Right", 120);
		AssertStanding(CORNER_10_2, Direction.Right);
	}

	[Fact]
	public void ASwipeFurtherThanSensitiveTurnsTheWormAsTheKeyDoes()
	{
		StartLevel1(control: ControlType.Swipe);
		Host.Drag("SwipeArea", 0.5f, 0f);
		Host.Frames(30);
		Assert.Equal(GameState.Waiting, GameUI.Instance.GameState);
		Assert.Equal(START, Worm.CurrNodeId);

		Host.Drag("SwipeArea", 3f, 0f);
		Host.Frames(150);
		AssertStanding(CORNER_10_0, Direction.Right);
	}

	[Fact]
	public void EatenBallsCountDownAndGrowTheWorm()
	{
		StartLevel1();
		TopGUIBar topBar = (TopGUIBar)GameUI.Instance.topBar;
		Assert.Equal("17", topBar.ballCounter.Text);
		Assert.Equal(4, Worm.RobalNode.Count);

		Play("Right", 150);

		// Five balls on the first row; on Normal the worm grows after the 3rd and the 5th.
		AssertStanding(CORNER_10_0, Direction.Right);
		Assert.Equal(5, Worm.moveManager.ScoreCount);
		Assert.Equal("12", topBar.ballCounter.Text);
		Assert.Equal(6, Worm.RobalNode.Count);
		Assert.False(GameObject.Find("BALL_10").GetComponent<BallClass>().CanEat);
		Assert.True(GameObject.Find("BALL_40").GetComponent<BallClass>().CanEat);
	}

	[Theory]
	[InlineData("ResultNext", "Level_2")]
	[InlineData("ResultAgain", "Level_1")]
	[InlineData("ResultSelect", "MainMenu")]
	public void TheExitCountsSavesAndGoesOn(string button, string scene)
	{
		StartLevel1();
		Play("Right", 150, "Down", 90, "Left", 210, "Down", 90, "Right", 180);
		Assert.True(SceneManager.Instance.resultPop.IsVisible);
		Assert.Equal(EXIT, Worm.CurrNodeId);

		// Within the perfect time: 500; every ball beyond the requirement: bonus 250; 750 gives two stars.
		Host.Frames(300);
		ResultPop result = SceneManager.Instance.resultPop;
		Assert.Equal(new[] { "500", "250", "750/1000" }, new[] { result.scoreValue.Text, result.bonusValue.Text, result.totalValue.Text });

		Host.Click(button);
		Host.Frames(240);
		Assert.Equal(scene, Application.loadedLevelName);
		// Saved before leaving, so the next scene reads them back: the stars, the shoe pickup and the
		// last ball's shoe, and level 5 unlocked for this first clear.
		LevelData level = GamePlayerPrefs.level[0];
		Assert.Equal(new[] { 2, 2, 500, 250 }, new[] { level.stars, level.shoes, level.score, level.bonus });
		Assert.Equal(new[] { 2, 2 }, new[] { GamePlayerPrefs.StarCount, GamePlayerPrefs.ShoeCount });
		Assert.True(level.isFinished && GamePlayerPrefs.level[4].isUnlocked);
		if (scene == "Level_1")
			Assert.Equal(START, Worm.CurrNodeId);
		if (scene == "MainMenu")
			Assert.Equal(Menu.MenuScreens.LevelMenu, ((Menu)Object.FindObjectOfType(typeof(Menu))).CurrentScreen);
	}

	[Fact]
	public void OnHardALowerRunKeepsTheRecordAndASkippedCountShowsThisRunsStars()
	{
		// A record of 800 (an earlier clear with all three shoes); this run's 750 is 900 with Hard's 1.2.
		StartLevel1(GameDifficulty.Hard);
		GamePlayerPrefs.SetLevelData(0, 500, 300);
		Play("Right", 150, "Down", 90, "Left", 210, "Down", 90, "Right", 180, 300);
		ResultPop result = SceneManager.Instance.resultPop;
		Assert.Equal("750/1000", result.totalValue.Text);
		Assert.Equal(new[] { 500, 300 }, new[] { GamePlayerPrefs.level[0].score, GamePlayerPrefs.level[0].bonus });

		// Again, standing 30 s at the first corner: 212 + 250 is one star, which the skip shows.
		Host.Click("ResultAgain");
		Play(240, "Right", 150, 1800, "Down", 90, "Left", 210, "Down", 90, "Right", 180, 60);
		Host.Click("ResultSkip");
		Assert.Equal("462/1000", result.totalValue.Text);
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(result.Star, s => s.star_sprite.localScale.x > 0.5f));
	}

	static GameUI UI
	{
		get { return GameUI.Instance; }
	}

	/// <summary>Opens the item pop, uses the item and waits out the 3-2-1 that follows (wall clock).</summary>
	static void UseItem(string slot)
	{
		Play("ItemMenu");
		Host.Click(slot);
		Host.Wait(3f);
	}

	[Fact]
	public void AnHourglassPickedUpRewindsACrashIntoTheWallWhenTapped()
	{
		StartLevel1();
		// The shortcut down from (7,0) passes the hourglass but not the hammer: the hourglass is saved too.
		Play("Right", "Down", 150);
		Assert.Equal(new[] { 21, 21 }, new[] { GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass), UI.inventory.ItemCount(InvSlotType.Hourglass) });
		Assert.Equal(new[] { HOURGLASS }, GamePlayerPrefs.level[0].timerTaken);
		Assert.False(UI.inventory.CheckItem(InvSlotType.Hammer));

		Play("Left", 30);
		Assert.Equal(GameState.Crash, UI.GameState);
		Assert.True(UI.timeBack.Visible);
		Host.Click("TimeBackHourglass");
		Host.Frames(240);

		// Fewer than two crossroads passed (ice doesn't count): back to the start, one hourglass spent
		// and the one picked up put back on the map.
		AssertStanding(START, Direction.Right);
		Assert.Equal(GameState.Playing, UI.GameState);
		Assert.Equal(new[] { 19, 19 }, new[] { GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass), UI.inventory.ItemCount(InvSlotType.Hourglass) });
		Assert.Empty(GamePlayerPrefs.level[0].timerTaken);
		Assert.True(GameObject.Find("Hourglass_5").GetComponent<BallClass>().CanEat);
		Assert.Equal(1, SceneManager.Instance.TimerUseCount);
	}

	[Fact]
	public void AShortWormCrashingGetsTheHourglassPromptToo()
	{
		// A level whose worm starts with two body nodes.
		StartLevel1(startLength: 3);
		Play("Right", "Down", 150, "Left", 30);
		Assert.Equal(GameState.Crash, UI.GameState);
		Assert.True(UI.timeBack.Visible);
	}

	[Fact]
	public void ACrashIntoItsOwnBodyRestartsTheLevelWhenTheHourglassIsNotTapped()
	{
		// On Hard the worm is longer than the ring round by the time it gets there (through the wall with the hammer).
		StartLevel1(GameDifficulty.Hard);
		Play("Right", 120, "Down", 60, "Left", 30, "Down", 90, "Left", 30, "Up", 60);
		AssertStanding(RING_3_2, Direction.Up);
		Play("Right", 30);
		Assert.Equal(GameState.Crash, UI.GameState);
		Assert.True(UI.timeBack.Visible);

		Host.Frames(600);
		AssertStanding(START, Direction.Right);
		Assert.Equal(GameState.Waiting, UI.GameState);
		Assert.True(SceneManager.Instance.WasRestarted);
		// The run's pickups are undone: the hourglass back on the map and out of the saves, no hammer, the wall up.
		Assert.Equal(20, GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass));
		Assert.Empty(GamePlayerPrefs.level[0].timerTaken);
		Assert.False(UI.inventory.CheckItem(InvSlotType.Hammer));
		Assert.True(GameObject.Find("Murki_66").renderer.enabled);
	}

	[Fact]
	public void ItemsFromThePopBreakTheWallCutTheWormAndRewindIt()
	{
		StartLevel1();
		Play("Right", "Down", 150);
		// The pop offers what the level can use: the worm is too short for a cut-off.
		Play("ItemMenu");
		Assert.Equal(new[] { true, true, false, true, true }, UI.itemUsePop.item.ConvertAll(i => i.IsEnabled));
		Assert.Equal(new[] { true, false, false, false, false }, UI.itemUsePop.item.ConvertAll(i => i.focusSprite.activeSelf));
		Play("ItemMenu");
		Host.Wait(3f);

		UseItem("ItemHammer");
		// A rooster given again while its slot plays the remove clip (as when its time runs out) keeps the slot.
		UI.inventory.AddItem(InvSlotType.Kogut);
		UI.inventory.RemoveItem(InvSlotType.Kogut);
		UI.inventory.AddItem(InvSlotType.Kogut);
		Host.Frames(30);
		Assert.True(UI.inventory.CheckItem(InvSlotType.Kogut));
		Play("Left", 200);
		AssertStanding(CORNER_2_2, Direction.Left);
		Assert.False(GameObject.Find("Murki_66").renderer.enabled);
		Assert.Equal(1, GamePlayerPrefs.GetItemCount(InvSlotType.Hammer));

		// A cut-off of 4 leaves startLength - 1 segments, cut as the worm walks on.
		Assert.Equal(6, Worm.RobalNode.Count);
		UseItem("ItemCutoff");
		Play("Down", 60);
		AssertStanding(CORNER_2_4, Direction.Down);
		Assert.Equal(4, Worm.RobalNode.Count);
		Assert.Equal(9, GamePlayerPrefs.GetItemCount(InvSlotType.Cutoff));

		// The hourglass rewinds two crossroads, to (4,2), and gives the cut segments back.
		Play("ItemMenu");
		Host.Click("ItemHourglass");
		Host.Frames(120);
		AssertStanding(CROSS_4_2, Direction.Left);
		Assert.Equal(5, Worm.RobalNode.Count);
		Assert.Equal(new[] { 20, 20 }, new[] { GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass), UI.inventory.ItemCount(InvSlotType.Hourglass) });
	}

	[Fact]
	public void TheLoaderBuildsAWiderMapWithTheSameAtlasCellsAndLightsWithoutARadius()
	{
		StartLevel1();
		// Level_1 ten columns wider, the wall at (6,2) drawn with the atlas' 14th tile, lit by a Light
		// property with no Radius after it.
		LevelAsset map = EditorToolTests.Level1Map();
		foreach (MapLayer layer in map.mapLayers)
		{
			int[] ids = new int[40 * layer.layer_height];
			for (int i = 0; i < layer.tilesId.Length; i++)
				ids[i / 30 * 40 + i % 30] = layer.tilesId[i];
			layer.layer_width = 40;
			layer.tilesId = ids;
		}
		map.mapLayers[1].tilesId[86] = 14;
		map.mapTileSets[0].tile = new[] { new MapTileSet.Tile(13, new[] { new MapTileSet.Tile.TileProperty { name = "Light", _value = "true" } }) };
		LevelLoader loader = Object.FindObjectOfType<LevelLoader>();
		loader.levelAsset = map;
		loader.LoadLevel();

		// Column 13 of the atlas' first row, 68 pixels a column.
		Assert.Equal((13 * 68 + 1) / 1024f, GameObject.Find("Murki_86").GetComponent<MeshFilter>().mesh.uv[0].x);
		Assert.Equal(1, GameObject.FindGameObjectWithTag("Lights").transform.childCount);
	}

	[Fact]
	public void CutOffsStackedInThePopAreAppliedWhenAnotherItemClosesIt()
	{
		// On Hard the worm is long enough by (4,2) for two cut-offs: the pop stays open after the first.
		StartLevel1(GameDifficulty.Hard);
		Play("Right", 120, "Down", 60, "Left", 30, "ItemMenu");
		Host.Click("ItemCutoff");
		Host.Wait(0.5f);
		Assert.True(UI.itemUsePop.IsVisible);
		Host.Click("ItemHammer");
		Host.Wait(0.5f);
		Assert.Equal(4, Worm.CutOffCount);
		Assert.True(UI.inventory.CheckItem(InvSlotType.Hammer));
		Assert.Equal(new[] { 9, 1 }, new[] { GamePlayerPrefs.GetItemCount(InvSlotType.Cutoff), GamePlayerPrefs.GetItemCount(InvSlotType.Hammer) });
	}

	[Fact]
	public void TheZoomOutKeyStopsTheGameOnTheWholeLevelAndZoomsBack()
	{
		StartLevel1();
		Play("Right");
		int node = Worm.CurrNodeId;
		Camera camera = UI.gameCamera.cam;
		Play("ZoomOut", 30);
		Assert.Equal(72f, camera.orthographicSize);
		Assert.Equal(0f, Time.timeScale);

		// Back 2 s after the key is let go, the time stopped till then; then the worm walks on.
		Host.Frames(90);
		Assert.Equal(node, Worm.CurrNodeId);
		Host.Frames(30);
		Assert.False(UI.gameCamera.isZoomedOut);
		Assert.InRange(camera.orthographicSize, 32f, 36f);
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(30);
		Assert.NotEqual(node, Worm.CurrNodeId);
	}

	[Fact]
	public void PauseOptionsSaveVolumeAndControlAndResumeCountsThreeTwoOne()
	{
		StartLevel1();
		Play("Right", "Escape");
		int node = Worm.CurrNodeId;
		Assert.True(UI.pausePop.IsVisible);
		Assert.Equal(GameState.Pause, UI.GameState);

		// Music from the middle to three quarters; the control from Pad round to Swipe.
		Host.Click("PauseOptions");
		Host.Wait(0.5f);
		// The level dims behind the pause: the worm's light at 0.2 gives an ambient of 0.352, full light a white one.
		Assert.Equal(0.352f, RenderSettings.ambientLight.r, 3);
		Transform handle = GameObject.Find("MusicSlider").GetComponent<UI_Slider>().handle;
		Vector3 from = handle.position;
		Input.mousePosition = UI.thisCamera.WorldToScreenPoint(from);
		Host.Frames(1);
		Input.SetMouseButton(0, true);
		for (int i = 1; i <= 10; i++)
		{
			Input.mousePosition = UI.thisCamera.WorldToScreenPoint(from + new Vector3(0.3f * i, 0f, 0f));
			Host.Frames(1);
		}
		Input.SetMouseButton(0, false);
		Host.Click("ControlRight");
		Host.Click("OptionsSave");
		Host.Wait(0.5f);
		Assert.True(UI.pausePop.pauseMenu.activeSelf);
		Assert.Equal(0.75f, GamePlayerPrefs.MusicVolume, 3);
		Assert.Equal(0, GamePlayerPrefs.ControlType);
		Assert.Same(UI.inputManager.control[0], UI.inputManager.currentControl);

		// The 3-2-1 runs on the wall clock with the game still stopped.
		Host.Click("PauseResume");
		Host.Wait(1.5f);
		Assert.Equal(GameState.Pause, UI.GameState);
		Assert.Equal(node, Worm.CurrNodeId);
		Host.Wait(1.5f);
		Assert.Equal(GameState.Playing, UI.GameState);
		Assert.False(UI.pausePop.IsVisible);
		Assert.Equal(1f, RenderSettings.ambientLight.r, 3);
		Host.Frames(30);
		Assert.NotEqual(node, Worm.CurrNodeId);
	}

	[Theory]
	[InlineData("PauseRestart", "Level_1")]
	[InlineData("PauseMainMenu", "MainMenu")]
	public void PauseRestartsTheLevelOrLeavesForTheMainMenu(string button, string scene)
	{
		StartLevel1();
		Play("Right", "Escape");
		Host.Click(button);
		Host.Wait(0.5f);
		Host.Frames(360);
		Assert.Equal(scene, Application.loadedLevelName);
		if (scene == "Level_1")
		{
			AssertStanding(START, Direction.Right);
			Assert.Equal(GameState.Waiting, UI.GameState);
			Assert.True(SceneManager.Instance.WasRestarted);
		}
		else
		{
			Assert.Equal(Menu.MenuScreens.MainMenu, ((Menu)Object.FindObjectOfType(typeof(Menu))).CurrentScreen);
		}
	}

	[Fact]
	public void PauseLevelsLeadsToTheListWhereTheLevelLeftMidStepStartsAgainStanding()
	{
		StartLevel1();
		Play("Right", "Escape");
		Assert.Equal(RobalMovingState.Walking, SceneManager.Instance.RobalState);
		Host.Click("PauseLevels");
		Host.Wait(0.5f);
		Host.Frames(360);
		Assert.Equal(Menu.MenuScreens.LevelMenu, ((Menu)Object.FindObjectOfType(typeof(Menu))).CurrentScreen);

		// Level 1 again from the list, after its chapter's movie (skipped with a key).
		Play("Select", "Select", 90, "Return", 240);
		Assert.Equal("Level_1", Application.loadedLevelName);
		AssertStanding(START, Direction.Right);
	}

	[Fact]
	public void Level2ShowsTheTutorialsOfTheUnfinishedLevelsInTurnTillSkipped()
	{
		TestWorld.FreshSaves();
		Scenes.Register();
		EngineLoop.LoadScene("Level_2");
		Host.Frames(200);

		// Level 1's two (the first for the Pad control) and level 2's own, one at a time, each after the last one's clip.
		Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
		Assert.Equal(new[] { "Tutorial_1_3(Clone)", "Tutorial_3(Clone)", "Tutorial_2(Clone)" }, tutorial.tutorialObj.ConvertAll(t => t.name));
		Assert.Equal(new[] { true, false, false }, tutorial.tutorialObj.ConvertAll(t => t.activeSelf));
		Assert.Equal(GameState.Init, UI.GameState);
		Host.Frames(270);
		Assert.Equal(new[] { false, true, false }, tutorial.tutorialObj.ConvertAll(t => t.activeSelf));

		Host.Click("TutorialBack");
		Assert.False(tutorial.parentObj.activeSelf);
		Assert.Equal(GameState.Waiting, UI.GameState);
		Assert.True(UI.InputEnabled);
	}
}
