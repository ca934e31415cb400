using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The bonus levels run from the host: level 4 is a race, 8 a time trial, 12 a drawing (Scenes.MiniKindOf).
/// </summary>
public class MiniGameTests
{
	static MiniSceneManager Manager { get { return MiniSceneManager.Instance; } }
	static PlayerBase Player { get { return MiniGameBase.instance.player; } }

	/// <summary>Bonus level n on fresh saves; change may alter the saved progress the level then loads.</summary>
	static void Enter(int n, Action change = null)
	{
		TestWorld.FreshSaves();
		if (change != null)
		{
			GamePlayerPrefs.CheckVersion();
			change();
			GamePlayerPrefs.CommitLevelData();
		}
		Scenes.Register();
		EngineLoop.LoadScene("Level_" + n);
	}

	/// <summary>A key skips the intro once it has faded in; after the fades the control chooser shows.</summary>
	static void SkipIntro()
	{
		Host.Frames(70);
		Host.Command("Return");
		Host.Frames(130);
	}

	/// <summary>The chosen control, then the bonus tutorial and the countdown, until the plane answers.</summary>
	static void StartFlying(string control)
	{
		SkipIntro();
		Host.Click(control);
		for (int i = 0; i < 600 && !Player.controlable; i++)
			Host.Frames(1);
		Assert.True(Player.controlable);
	}

	/// <summary>Flies on until the result pop-up opens; counted tells to wait for the score to be counted too.</summary>
	static void FlyToResult(bool counted = true)
	{
		for (int i = 0; i < 3000 && !Manager.resultPop.IsVisible; i++)
			Host.Frames(1);
		Assert.True(Manager.resultPop.IsVisible);
		Host.Frames(counted ? 200 : 75);
	}

	/// <summary>The mouse held at a screen point for some frames, then released.</summary>
	static void Hold(Vector3 screen, Vector3 moveTo, int frames)
	{
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		Host.Frames(2);
		Input.mousePosition = moveTo;
		Host.Frames(frames);
		Input.SetMouseButton(0, false);
		Host.Frames(1);
	}

	static void AssertTurnedRight()
	{
		Assert.True(Player.angle > 5f, "angle " + Player.angle);
		Assert.True(Player.transform.position.x > 0.5f, "x " + Player.transform.position.x);
	}

	[Fact]
	public void RaceRunsIntroCountdownAndScoresThePlaceWithStarsSaved()
	{
		// Levels 1-3 are finished, but the levels after them are still locked.
		Enter(4, () => { for (int i = 0; i < 3; i++) GamePlayerPrefs.level[i].isFinished = true; });
		Host.Frames(70);
		Assert.True(Manager.IsPlayingIntro);
		SkipIntro();
		Assert.False(Manager.IsPlayingIntro);
		Assert.True(Manager.IsPlayingTutorial);

		Host.Click("ControlPad");
		List<string> shown = new List<string>();
		while (!Manager.resultPop.IsVisible && Time.time < 120f)
		{
			Host.Frames(1);
			string text = Manager.goCounter.gameObject.activeSelf ? Manager.goCounter.Text : null;
			if (text != null && (shown.Count == 0 || shown[shown.Count - 1] != text))
				shown.Add(text);
		}
		Assert.Equal(new[] { "3", "2", "1", "Start!", "Checkpoint" }, shown);
		// One computer plane started ahead: the player comes second (portraits are frame = Portret + 1).
		SpriteTex[] portrets = MiniGameRace.instance.portrets;
		Assert.Equal((int)AirPlane.Portret.Grasshoper + 1, portrets[0].frameIdx);
		Assert.Equal((int)AirPlane.Portret.Milie + 1, portrets[1].frameIdx);

		Host.Frames(200);
		Assert.Equal("199/300", Manager.resultPop.totalValue.Text);
		// The first clear unlocks the third unfinished level of the chapter (level 7) and the bonus after it.
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		GamePlayerPrefs.LoadLevelData();
		LevelData level = GamePlayerPrefs.level[3];
		Assert.True(level.isFinished);
		Assert.Equal(199, level.score);
		Assert.Equal(2, level.stars);
		Assert.True(GamePlayerPrefs.level[6].isUnlocked);
		Assert.True(GamePlayerPrefs.level[7].isUnlocked);
		Assert.False(GamePlayerPrefs.level[4].isUnlocked);
		Assert.False(Manager.resultPop.button[(int)ResultPopMini.Buttons.Next].gameObject.activeSelf);
	}

	[Fact]
	public void TimeTrialAddsFiveSecondsForAGateMissedOutside()
	{
		Enter(8);
		StartFlying("ControlPad");
		float before = 0f;
		for (int i = 0; i < 3000 && Player.WaypointsLeft > 1; i++)
		{
			before = MiniGameBase.instance.tStoper != null ? MiniGameBase.instance.tStoper.GetVal : 0f;
			Host.Frames(1);
		}
		Assert.True(MiniGameBase.instance.tStoper.GetVal - before >= 5f);
		Assert.True(((PlayerTime)Player).penalty.activeSelf);

		FlyToResult();
		Assert.Equal("300/300", Manager.resultPop.totalValue.Text);
		Assert.Equal(3, GamePlayerPrefs.level[7].stars);
		Assert.True(GamePlayerPrefs.level[7].maxTime);
	}

	[Fact]
	public void TheTimerPlayedAgainWithoutStopCountsOneSecondASecond()
	{
		TestWorld.FreshSaves();
		MiniStoper stoper = new GameObject("Timer").AddComponent<MiniStoper>();
		stoper.Play(0, 5);
		Host.Frames(30);
		stoper.Play(0, 5);
		Host.Frames(60);
		Assert.Equal(6f, stoper.GetVal, 1);
	}

	[Fact]
	public void AnOutlineTouchShorterThanTheSmokeDelayStillShowsItsShare()
	{
		Enter(12);
		StartFlying("ControlPad");
		PlayerDrawing drawing = (PlayerDrawing)Player;
		float z = Player.transform.position.z;
		// In the drawing space beside the outline, over it for one frame, then beside it again.
		Player.transform.position = new Vector3(5f, 20f, z);
		Host.Frames(2);
		Assert.True(drawing.PictureSpace.inRange);
		Player.transform.position = new Vector3(0f, 20f, z);
		Host.Frames(1);
		Player.transform.position = new Vector3(5f, 20f, z);
		Host.Frames(30);
		Assert.Equal("14", drawing.procent.Text);
	}

	[Fact]
	public void DrawingEndsWhenTheOutlineIsCoveredAndBackSkipsTheCounting()
	{
		Enter(12);
		StartFlying("ControlPad");
		FlyToResult(false);
		PlayerDrawing drawing = (PlayerDrawing)Player;
		Assert.Equal("100", drawing.procent.Text);
		Assert.True(drawing.PictureMini.childCount > 0);
		Assert.Equal(300, GamePlayerPrefs.level[11].score);
		// Counting has just begun; Back shows the final score at once.
		Assert.NotEqual("300/300", Manager.resultPop.totalValue.Text);
		Host.Command("Escape");
		Assert.Equal("300/300", Manager.resultPop.totalValue.Text);
	}

	[Fact]
	public void NextIsHiddenAtTheEndOfAChapter()
	{
		Enter(32, () => GamePlayerPrefs.level[32].isUnlocked = true);
		StartFlying("ControlPad");
		FlyToResult(false);
		Assert.False(Manager.resultPop.button[(int)ResultPopMini.Buttons.Next].gameObject.activeSelf);
	}

	[Theory]
	[InlineData("ControlJoy", ControlType.Joy)]
	[InlineData("ControlSwipe", ControlType.Swipe)]
	public void ATouchDraggedRightTurnsThePlane(string control, ControlType type)
	{
		Enter(12);
		StartFlying(control);
		Assert.Equal(type, Manager.inputManager.ControlType);
		Hold(new Vector3(640f, 200f, 0f), new Vector3(740f, 200f, 0f), 60);
		AssertTurnedRight();
	}

	[Fact]
	public void TiltRightTurnsThePlane()
	{
		Enter(12);
		StartFlying("ControlGyro");
		Input.acceleration = new Vector3(0.6f, 0f, -0.8f);
		Host.Frames(60);
		Input.acceleration = Vector3.zero;
		AssertTurnedRight();
	}

	[Fact]
	public void PadRightButtonTurnsThePlane()
	{
		Enter(12);
		StartFlying("ControlPad");
		Vector3 right = Manager.thisCamera.WorldToScreenPoint(GameObject.Find("PadRight").transform.position);
		Hold(right, right, 60);
		AssertTurnedRight();
	}

	[Fact]
	public void AgainRestartsTheRunWithoutTheTutorial()
	{
		Enter(12);
		StartFlying("ControlPad");
		FlyToResult();
		Host.Click("ResultAgain");
		Host.Frames(60);
		Assert.False(Manager.resultPop.IsVisible);
		Assert.False(Manager.IsPlayingTutorial);
		Assert.Equal("3", Manager.goCounter.Text);
		Assert.True(Player.transform.position.y < 1f);
	}

	[Fact]
	public void SelectGoesToTheLevelListAtThisLevel()
	{
		Enter(12);
		StartFlying("ControlPad");
		FlyToResult();
		Host.Click("ResultSelect");
		GameManager.SceneDetails details = GameManager.Instance.sceneDetails;
		Assert.Equal(Menu.MenuScreens.LevelMenu, details.MenuScreen);
		Assert.Equal(11, details.LevelId);
		Assert.Equal(0, details.ChapterId);
		Host.Frames(120);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(Menu.MenuScreens.LevelMenu, UnityEngine.Object.FindObjectOfType<Menu>().CurrentScreen);
	}

	[Fact]
	public void NextLoadsTheFollowingLevelWhenUnlocked()
	{
		Enter(12, () => GamePlayerPrefs.level[12].isUnlocked = true);
		// Level_13's map doesn't ship, so the build has no such scene: an empty one stands in for it.
		EngineLoop.RegisterScene("Level_13", 16, () => { });
		StartFlying("ControlPad");
		FlyToResult();
		Host.Click("ResultNext");
		Host.Frames(120);
		Assert.Equal("Level_13", GameManager.Instance.sceneDetails.TargetScene);
		Assert.Equal("Level_13", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTheFlightUntilResumed()
	{
		Enter(12);
		StartFlying("ControlPad");
		Host.Frames(30);
		Host.Click("PauseButton");
		Assert.True(Manager.pausePop.IsVisible);
		Assert.Equal(0f, Time.timeScale);
		Vector3 held = Player.transform.position;
		Host.Frames(30);
		Assert.Equal(held, Player.transform.position);

		Host.Click("PauseResume");
		Host.Wait(0.3f);
		Assert.False(Manager.pausePop.IsVisible);
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(10);
		Assert.True(Player.transform.position.y > held.y);
	}

	[Fact]
	public void PauseOptionsSaveAnotherControl()
	{
		Enter(12);
		StartFlying("ControlPad");
		Host.Frames(30);
		Host.Click("PauseButton");
		Host.Click("PauseOptions");
		Host.Wait(0.3f);
		Host.Click("ControlLeft");
		Host.Click("OptionsSave");
		Host.Wait(0.3f);
		Assert.Equal(ControlType.Gyro, Manager.inputManager.ControlType);
		Assert.Equal((int)ControlType.Gyro, GamePlayerPrefs.ControlType);
		Assert.True(Manager.pausePop.pauseMenu.activeSelf);
	}

	/// <summary>The Level_Tester scene with the named GUILayout button pressed once.</summary>
	static void PressInLevelTester(string button)
	{
		TestWorld.FreshSaves();
		Scenes.Register();
		EngineLoop.LoadScene("Level_Tester");
		Host.Frames(2);
		GUILayout.PressButton = button;
		Host.Frames(1);
		Assert.Equal("Loading", Application.loadedLevelName);
		Host.Frames(30);
	}

	[Fact]
	public void LevelTesterButtonLoadsThatLevel()
	{
		PressInLevelTester("Level_4");
		Assert.Equal("Level_4", Application.loadedLevelName);
		Assert.Equal(3, MiniSceneManager.Instance.LevelId);
	}

	[Fact]
	public void LevelTesterMenuButtonLoadsTheMainMenu()
	{
		PressInLevelTester("Menu Glowne");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}

/// <summary>
/// The editor-time tools, called as the Unity editor calls them.
/// </summary>
public class EditorToolTests
{
	/// <summary>Every public field of a path or wall node (arrays element by element), to compare two nodes.</summary>
	static string Describe(object node)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (System.Reflection.FieldInfo f in node.GetType().GetFields())
		{
			object v = f.GetValue(node);
			sb.Append(f.Name).Append('=').Append(v is Array ? string.Join(",", System.Linq.Enumerable.Cast<object>((Array)v)) : v).Append(';');
		}
		return sb.ToString();
	}

	/// <summary>Level_1's map read anew from its file, for a test to change without touching the loaded one.</summary>
	public static LevelAsset Level1Map()
	{
		string file = System.IO.Path.Combine(Resources.RootPath, "LevelAssets/Chapter_1/level_1.json");
		return (LevelAsset)ResourceReader.ReadAsset(System.IO.File.ReadAllText(file), "level_1");
	}

	/// <summary>Runs the path tool on a map and returns the asset it makes, which the editor script saves.</summary>
	static PathAsset CalculatePath(LevelAsset map)
	{
		EngineLoop.Reset();
		GameObject editor = new GameObject("PathCalculate");
		PathCalculate calculate = editor.AddComponent<PathCalculate>();
		calculate.level = editor.AddComponent<LevelLoader>();
		calculate.CalculatePath(map);
		return (PathAsset)typeof(PathCalculate).GetField("pathAsset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(calculate);
	}

	[Fact]
	public void PathCalculateSkipsAnEventTileWithNoPathUnderIt()
	{
		// A second exit at (20,0), where the path layer is cleared.
		LevelAsset map = Level1Map();
		map.mapLayers[2].tilesId[20] = 0;
		map.mapLayers[3].tilesId[20] = 202;
		PathAsset made = CalculatePath(map);
		Assert.Equal((Resources.Load("PathAssets/Chapter_1/level_1") as PathAsset).endTileId, made.endTileId);
	}

	[Fact]
	public void PathCalculateOnTheLevel1MapGivesTheShippedPath()
	{
		PathAsset made = CalculatePath(Resources.Load("LevelAssets/Chapter_1/level_1") as LevelAsset);
		PathAsset shipped = Resources.Load("PathAssets/Chapter_1/level_1") as PathAsset;

		Assert.Equal(shipped.levelId, made.levelId);
		Assert.Equal(shipped.pathNodeId, made.pathNodeId);
		Assert.Equal(shipped.pathNode.Count, made.pathNode.Count);
		for (int i = 0; i < made.pathNode.Count; i++)
			Assert.Equal(Describe(shipped.pathNode[i]), Describe(made.pathNode[i]));
		Assert.Equal(shipped.startNodeId, made.startNodeId);
		Assert.Equal(shipped.startDirection, made.startDirection);
		Assert.Equal(shipped.endTileId, made.endTileId);
		Assert.Equal(shipped.size, made.size);
		Assert.Equal(shipped.wallNodeId, made.wallNodeId);
		for (int i = 0; i < made.wallNode.Count; i++)
			Assert.Equal(Describe(shipped.wallNode[i]), Describe(made.wallNode[i]));
		Assert.Equal(shipped.timerId, made.timerId);
		Assert.Equal(shipped.ballCount, made.ballCount);
		Assert.Equal(shipped.totalScoreCount, made.totalScoreCount);
		for (int i = 0; i < 4; i++)
			Assert.Equal(shipped.portalNode[i].portalId, made.portalNode[i].portalId);
	}

	[Fact]
	public void SpriteAssetImportsATexturePackerDescriptionInCodePage1250()
	{
		EngineLoop.Reset();
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Atlas-" + Guid.NewGuid().ToString("N")) + "/";
		System.IO.Directory.CreateDirectory(dir);
		string frame = "\"frame\" : {{ \"x\" : {0}, \"y\" : 0, \"w\" : 60, \"h\" : 40 }},\n\"rotated\" : false,\n\"trimmed\" : true,\n"
			+ "\"spriteSourceSize\" : {{ \"x\" : 2, \"y\" : 4, \"w\" : 60, \"h\" : 40 }},\n\"sourceSize\" : {{ \"w\" : 64, \"h\" : 48 }}\n}},\n";
		string description = "{\"frames\": {\n\"žółw.png\" : {\n" + string.Format(frame, 0) + "\"kot  mały.png\" : {\n" + string.Format(frame, 64) + "}}\n";
		System.IO.File.WriteAllBytes(dir + "animals.txt", System.Text.Encoding.GetEncoding(1250).GetBytes(description));

		SpriteAsset atlas = ScriptableObject.CreateInstance<SpriteAsset>();
		Texture2D texture = new Texture2D(128, 64);
		Material material = new Material((Shader)null);
		atlas.ImportAtlas("animals", dir, null, texture, material);
		Assert.Same(texture, material.mainTexture);
		Assert.Equal(new[] { "žolw", "kot_maly" }, atlas.frames.ConvertAll(f => f.name));
		Assert.Equal(64f, atlas.frames[1].textureRect.x);
		Assert.Equal(new Vector2(64f, 48f), atlas.commonSize);

		// Reimport reads the description again.
		System.IO.File.WriteAllBytes(dir + "animals.txt", System.Text.Encoding.GetEncoding(1250).GetBytes("\"žółw.png\" : {\n" + string.Format(frame, 0)));
		atlas.Reimport();
		Assert.Single(atlas.frames);
		System.IO.Directory.Delete(dir, true);
	}

	[Fact]
	public void CreateVectorsSamplesTheTextureOutline()
	{
		EngineLoop.Reset();
		GameObject picture = new GameObject("Picture");
		picture.transform.position = new Vector3(10f, 0f, 0f);
		RasterToVec raster = picture.AddComponent<RasterToVec>();
		raster.pictureSpace = picture.transform;
		// A 16 x 16 picture: a line on row 4 from x 2 to 12, and a pixel in the last column (never sampled).
		Color[] pixels = new Color[16 * 16];
		for (int x = 2; x <= 12; x++)
			pixels[x + 16 * 4] = Color.white;
		pixels[15 + 16 * 8] = Color.white;
		raster.texture = new Texture2D(16, 16);
		raster.texture.SetPixels(pixels);

		// The editor runs the component's context-menu command.
		System.Reflection.MethodInfo command = Array.Find(typeof(RasterToVec).GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance),
			m => m.IsDefined(typeof(ContextMenu), false));
		command.Invoke(raster, null);

		// Pixels closer than 3 in x to a kept one merge into it: x 2, 5, 8, 11, centred and scaled by 0.016.
		Assert.Equal(4, raster.vectors.Length);
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(10f + (2 + 3 * i - 8) * 0.016f, raster.vectors[i].x, 4);
			Assert.Equal((4 - 8) * 0.016f, raster.vectors[i].y, 4);
		}
	}
}
