using System;
using System.Collections.Generic;
using UnityEngine;

// Names a user can touch in a bonus level, by part (any key or click skips the intro):
//   click:  the control choice ControlSwipe, ControlJoy, ControlGyro, ControlPad (Prefabs/Tutorials/Tutorial_17);
//           PauseButton; pause PauseResume, PauseRestart, PauseLevels, PauseOptions, PauseMainMenu; pause options
//           OptionsSave, OptionsBack, ControlLeft, ControlRight; result ResultAgain, ResultSelect, ResultNext, ResultSkip
//   drag:   MusicSliderHandle, SfxSliderHandle (pause options); JoyBackground (Joy control: the touch places the
//           stick, the drag moves it) or JoyKnob; SwipeArea (Swipe control: the drag's sideways part turns the plane).
//   hold:   PadLeft, PadUp, PadRight, PadDown (Pad control); `tilt X Y Z` steers with the Gyro control
//   texts:  Hud/GoCounter (the 3-2-1), Hud/TimeCounter, Hud/DrawPercent, ResultParent/ResultTime, ResultTotal
// Level_Tester: `press Level_N` (the first column, chapter 1) or `press Menu Glowne`.
public static partial class Scenes
{
	/// <summary>
	/// The kind of mini-game a bonus level plays. The bonus type repeats every 12 levels
	/// (Tutorial.BonusLevelType; level[type].tutorialId 13, 14, 15 pick the tutorials): 4, 16, 28 ... race,
	/// 8, 20, 32 ... time trial, 12, 24, 36 ... drawing.
	/// </summary>
	enum MiniKind
	{
		Race,
		Time,
		Draw
	}

	static MiniKind MiniKindOf(int n)
	{
		return n % 12 == 4 ? MiniKind.Race : n % 12 == 8 ? MiniKind.Time : MiniKind.Draw;
	}

	/// <summary>
	/// A bonus level: the in-game UI (MiniSceneManager on its camera, fade, top bar, controls, pause and
	/// result pop-ups), the intro (MiniMovieScene) and the course. Planes fly in the XY plane at MINI_DEPTH
	/// (angle 0 is +y); the UI sits 50 units in front of its camera on layer UI, the only layer that camera
	/// traces.
	/// </summary>
	public static void MiniLevel(int n)
	{
		MiniKind kind = MiniKindOf(n);

		// In-game UI root: the camera, MiniSceneManager, its SoundSystem, TraceCollider and key input.
		GameObject root = Make("MiniGUI");
		Camera guiCam = root.AddComponent<Camera>();
		guiCam.orthographicSize = 15f;
		AddSoundSystem(root);
		root.AddComponent<TraceCollider>();
		root.AddComponent<Animation>();
		MiniSceneManager msm = root.AddComponent<MiniSceneManager>();
		msm.chapterId = (n - 1) / 32 + 1;
		msm.tr = root.transform;
		msm.thisCamera = guiCam;
		msm.keyManager = root.AddComponent<InputKeyManager>();
		msm.langSpriteTex = new SpriteTex[0];
		Transform hud = Make("Hud", root.transform).transform;

		Camera fadeCam = Make("FADE_CAMERA").AddComponent<Camera>();
		fadeCam.enabled = false;
		msm.fadeScript = NewFade("Fade", hud, fadeCam, 1f);
		msm.goCounter = Label("GoCounter", hud);
		Anim(msm.goCounter.gameObject, Clip("go_counter", 1f));
		SpriteText timeCounter = Label("TimeCounter", hud);
		Transform speedArrow = Make("SpeedMeterArrow", hud).transform;

		// Top bar with the pause button.
		TopGUIBarMiniGame topBar = Make<TopGUIBarMiniGame>("TopBar", hud);
		topBar.animationPlayer = Player(topBar.gameObject, Clip("topBarShow", 0.3f), Clip("topBarHide", 0.3f));
		topBar.pauseButton = MiniButton("PauseButton", topBar.transform, 24f, 13f);
		topBar.leftBar = Make("LeftBar", topBar.transform).transform;
		topBar.rightBar = Make("RightBar", topBar.transform).transform;
		msm.topBar = topBar;

		msm.inputManager = MiniControls(hud);
		msm.pausePop = MiniPause(hud);
		msm.resultPop = MiniResult(hud);

		// Cameras the manager looks up by name; KAMERA is the main camera and shakes on crashes.
		GameObject kamera = Make("KAMERA");
		kamera.tag = "MainCamera";
		kamera.transform.position = new Vector3(0f, 0f, MINI_DEPTH - 20f);
		kamera.AddComponent<Camera>();
		CameraShake shaker = kamera.AddComponent<CameraShake>();
		msm.inGameCameraData = new CameraData[]
		{
			new CameraData { camera = guiCam, mask = 1 << MINI_UI },
			new CameraData(),
			new CameraData()
		};
		msm.pauseCameraData = new CameraData[] { new CameraData { camera = guiCam, mask = 1 << MINI_UI } };

		// Intro: its own fade and camera; it hands over to MiniSceneManager.InitGame.
		GameObject movie = Make("IntroMovie");
		MiniMovieScene intro = movie.AddComponent<MiniMovieScene>();
		intro.parent = movie;
		Make<Camera>("MovieScene", movie.transform);
		intro.fade = NewFade("MovieFade", movie.transform, fadeCam, 1f);
		intro.ramkaObj = Make("Ramka").transform;

		MiniCourse(kind, hud, timeCounter, speedArrow, shaker);
		// Built at the camera, then moved in front of it with everything on it.
		hud.localPosition = new Vector3(0f, 0f, 50f);
	}

	const int MINI_UI = 5;

	/// <summary>The course lies at this depth, away from the UI (JoyControl eases its knob toward the origin).</summary>
	const float MINI_DEPTH = -100f;

	/// <summary>The course: the MiniGameBase subclass with its ground, waypoints and planes.</summary>
	static void MiniCourse(MiniKind kind, Transform hud, SpriteText timeCounter, Transform speedArrow, CameraShake shaker)
	{
		GameObject game = Make("MiniGame");
		MiniGameBase mini = kind == MiniKind.Race ? game.AddComponent<MiniGameRace>()
			: kind == MiniKind.Time ? (MiniGameBase)game.AddComponent<MiniGameTime>() : game.AddComponent<MiniGameDraw>();
		mini.timeCounter = timeCounter;
		mini.star_limit = new int[] { 90, 150, 300 };
		mini.cameraShaker = shaker;
		mini.pivot = Make("Pivot", game.transform).transform;
		mini.ground = Make("Ground", game.transform);
		mini.ground.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material((Shader)null), new Material((Shader)null) };

		GameObject sparks = Make("CrashSparcle", game.transform);
		sparks.SetActive(false);

		// Gates across the flight line x = 0; the time trial's second gate lies to the right of it, so
		// flying straight passes it outside its left post (a penalty).
		List<Waypoint> gates = new List<Waypoint>();
		if (kind != MiniKind.Draw)
			for (int i = 1; i <= 3; i++)
			{
				float x = kind == MiniKind.Time && i == 2 ? 7f : 0f;
				Waypoint gate = Make<Waypoint>("Waypoint" + i, game.transform);
				gate.transform.position = new Vector3(x, 15f * i, MINI_DEPTH);
				gate.p1 = Make("P1", gate.transform).transform;
				gate.p1.localPosition = new Vector3(-5f, 0f, 0f);
				gate.p2 = Make("P2", gate.transform).transform;
				gate.p2.localPosition = new Vector3(5f, 0f, 0f);
				gates.Add(gate);
			}
		mini.waypoints = gates.ToArray();

		Type playerType = kind == MiniKind.Race ? typeof(PlayerBase) : kind == MiniKind.Time ? typeof(PlayerTime) : typeof(PlayerDrawing);
		PlayerBase player = (PlayerBase)MiniPlane("Player", playerType, game.transform, 0f, 0f, sparks);
		player.tag = "Player";
		player.miniMi = AirPlane.Portret.Milie;
		player.speedMeterArrow = speedArrow;
		mini.player = player;

		if (kind == MiniKind.Race)
		{
			// One computer plane ahead of the player, two behind.
			float[,] starts = { { 0f, 10f }, { -4f, -6f }, { 4f, -6f } };
			for (int i = 0; i < 3; i++)
			{
				Ai ai = (Ai)MiniPlane("Ai" + (i + 1), typeof(Ai), game.transform, starts[i, 0], starts[i, 1], sparks);
				ai.miniMi = (AirPlane.Portret)(i + 1);
				ai.layersAvoid = 1 << 8;
			}
			SpriteAsset faces = ScriptableObject.CreateInstance<SpriteAsset>();
			faces.frames = new List<SpriteAssetFrame>();
			string rect = "{ \"x\" : 0, \"y\" : 0, \"w\" : 64, \"h\" : 64 }";
			for (int i = 0; i < 5; i++)
			{
				faces.frames.Add(new SpriteAssetFrame("portret_" + i, rect, "false", "false", rect, "{ \"w\" : 64, \"h\" : 64 }"));
				faces.frames[i].RecalculateUVRect(64, 64);
			}
			SpriteTex[] portrets = new SpriteTex[4];
			for (int i = 0; i < 4; i++)
			{
				portrets[i] = Make<SpriteTex>("Portret" + (i + 1), hud);
				portrets[i].spriteAsset = faces;
			}
			((MiniGameRace)mini).portrets = portrets;
		}
		else if (kind == MiniKind.Time)
		{
			GameObject penalty = Make("Penalty", hud);
			Anim(penalty, Clip("penalty", 1f));
			((PlayerTime)player).penalty = penalty;
		}
		else
		{
			// The picture to trace: a vertical stroke from y 15 to 35, sampled every unit, as RasterToVec's
			// "Create Vectors" leaves it in the scene.
			PlayerDrawing drawing = (PlayerDrawing)player;
			GameObject space = Make("DrawingSpace", game.transform);
			space.transform.position = new Vector3(0f, 25f, MINI_DEPTH);
			BoxCollider area = space.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(20f, 30f, 10f);
			drawing.PictureSpace = space.AddComponent<DrawingSpace>();
			RasterToVec vectors = space.AddComponent<RasterToVec>();
			vectors.pictureSpace = space.transform;
			vectors.precision = 1f;
			vectors.vectors = new Vector2[21];
			for (int i = 0; i < vectors.vectors.Length; i++)
				vectors.vectors[i] = new Vector2(0f, 15f + i);
			drawing.VectorsSpace = vectors;
			drawing.PictureMini = Make("PictureMini", hud).transform;
			drawing.procent = Label("DrawPercent", hud);
			drawing.smokeParticle = Make<ParticleSystem>("Smoke", player.transform);
			drawing.smokePaintParticle = Make<ParticleSystem>("SmokePaint", player.transform);
			drawing.smokeMaterial = new Material((Shader)null);
		}
	}

	/// <summary>A plane: body with rigidbody and sphere collider, its two pivots and its two sound players.</summary>
	static AirPlane MiniPlane(string name, Type type, Transform parent, float x, float y, GameObject sparks)
	{
		GameObject go = Make(name, parent);
		go.transform.position = new Vector3(x, y, MINI_DEPTH);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 3f;
		go.AddComponent<SphereCollider>();
		AirPlane plane = (AirPlane)go.AddComponent(type);
		plane.pivot_z = Make("PivotZ", go.transform).transform;
		plane.pivot_xy = Make("PivotXY", plane.pivot_z).transform;
		plane.enginePlayer = Sound("Engine", go.transform);
		plane.crashPlayer = Sound("Crash", go.transform);
		plane.crashSparcle = sparks;
		return plane;
	}

	/// <summary>The four control schemes, in ControlType order (Swipe, Joy, Gyro, Pad).</summary>
	static InputManager MiniControls(Transform hud)
	{
		InputManager input = Make<InputManager>("Input", hud);

		JoyControl joy = Make<JoyControl>("JoyControl", input.transform);
		joy.bkgCollider = MiniCollider("JoyBackground", joy.transform, 0f, 0f, new Vector3(54f, 30f, 1f));
		joy.bkgCollider.transform.localPosition = new Vector3(0f, 0f, 10f);
		joy.joyPad = Make("JoyPad", joy.transform);
		joy.inputCollider = MiniCollider("JoyKnob", joy.joyPad.transform, 0f, 0f, new Vector3(12f, 12f, 1f));
		joy.joyObj = Make("JoyStick", joy.joyPad.transform);
		joy.bkgObj = Make("JoyBase", joy.joyPad.transform);

		PadControl pad = Make<PadControl>("PadControl", input.transform);
		pad.animationPlayer = Player(pad.gameObject, Clip("show", 0.3f), Clip("hide", 0.3f));
		pad.gamePad = Make("GamePad", pad.transform);
		pad.horizontal = Make("Horizontal", pad.gamePad.transform).transform;
		pad.horizontal.localPosition = new Vector3(0f, -10f, 0f);
		pad.vertical = Make("Vertical", pad.gamePad.transform).transform;
		pad.vertical.localPosition = new Vector3(0f, -10f, 0f);
		// Indexed by Direction: Left, Up, Right, Down.
		pad.controlButton = new BroadcastCollider[]
		{
			MiniCollider("PadLeft", pad.horizontal, -2.5f, 0f, new Vector3(2f, 2f, 1f)),
			MiniCollider("PadUp", pad.vertical, 0f, 2.5f, new Vector3(2f, 2f, 1f)),
			MiniCollider("PadRight", pad.horizontal, 2.5f, 0f, new Vector3(2f, 2f, 1f)),
			MiniCollider("PadDown", pad.vertical, 0f, -2.5f, new Vector3(2f, 2f, 1f))
		};

		SwipeControl swipe = Make<SwipeControl>("SwipeControl", input.transform);
		swipe.inputCollider = MiniCollider("SwipeArea", swipe.transform, 0f, 0f, new Vector3(54f, 30f, 1f));
		swipe.inputCollider.transform.localPosition = new Vector3(0f, 0f, 10f);

		input.control = new BaseControl[]
		{
			swipe,
			joy,
			Make<GyroControl>("GyroControl", input.transform),
			pad
		};
		return input;
	}

	/// <summary>The pause pop-up, buttons in PausePop.Buttons order, and its options page.</summary>
	static PausePop MiniPause(Transform hud)
	{
		PausePop pause = Make<PausePop>("PausePop", hud);
		pause.popup = Make("PausePopup", pause.transform);
		pause.pauseMenu = Make("PauseMenu", pause.popup.transform);
		pause.optionsMenu = Make("PauseOptionsMenu", pause.popup.transform);
		pause.button = new List<ButtonClass>();
		string[] names = { "PauseResume", "PauseRestart", "PauseLevels", "PauseOptions", "PauseMainMenu" };
		for (int i = 0; i < names.Length; i++)
			pause.button.Add(MiniButton(names[i], pause.pauseMenu.transform, 0f, 8f - 4f * i));

		// Options: music and effects sliders, the control scheme picker (one sprite per ControlType), Save and Back.
		PauseOptions options = Make<PauseOptions>("PauseOptionsPage", pause.optionsMenu.transform);
		options.pausePop = pause;
		options.button = new List<ButtonClass> { MiniButton("OptionsSave", options.transform, -4f, -9f), MiniButton("OptionsBack", options.transform, 4f, -9f) };
		options.musicSlider = MiniSlider("MusicSlider", options.transform, 6f);
		options.soundSlider = MiniSlider("SfxSlider", options.transform, 2f);
		PauseControlSelect select = Make<PauseControlSelect>("ControlSelect", options.transform);
		select.optionsMenu = options;
		select.leftButton = MiniButton("ControlLeft", select.transform, -6f, -3f);
		select.rightButton = MiniButton("ControlRight", select.transform, 6f, -3f);
		select.buttonsList = new ButtonClass[] { select.leftButton, select.rightButton };
		select.controlSprite = new GameObject[4];
		for (int i = 0; i < 4; i++)
			select.controlSprite[i] = Make("ControlSprite" + i, select.transform);
		options.controlSelect = select;
		pause.pauseOptions = options;
		// In front of the controls, as the menu's pop-ups sit in front.
		pause.transform.localPosition = new Vector3(0f, 0f, -5f);
		return pause;
	}

	/// <summary>A slider: its two limits 10 units apart and the handle that is dragged between them.</summary>
	static UI_Slider MiniSlider(string name, Transform parent, float y)
	{
		UI_Slider slider = Make<UI_Slider>(name, parent);
		slider.transform.localPosition = new Vector3(0f, y, 0f);
		slider.leftLimit = Make("Left", slider.transform).transform;
		slider.leftLimit.localPosition = new Vector3(-5f, 0f, 0f);
		slider.rightLimit = Make("Right", slider.transform).transform;
		slider.rightLimit.localPosition = new Vector3(5f, 0f, 0f);
		slider.handleCollider = MiniCollider(name + "Handle", slider.transform, 0f, 0f, new Vector3(10f, 2f, 1f));
		slider.handle = Make("Handle", slider.transform).transform;
		slider.spriteObj = Make("Sprite", slider.transform).transform;
		MenuKit.FocusLook(slider.spriteObj, out slider.spriteRenderer, out slider.focusMaterial);
		return slider;
	}

	/// <summary>The result pop-up: three stars, time and total, buttons in ResultPopMini.Buttons order.</summary>
	static ResultPopMini MiniResult(Transform hud)
	{
		ResultPopMini result = Make<ResultPopMini>("ResultPop", hud);
		result.STAR_COUNT = 3;
		result.parent = Make("ResultParent", result.transform);
		result.backObj = Player(result.parent, Clip("result_show", 0.5f));
		result.Star = new StarClass[3];
		for (int i = 0; i < 3; i++)
		{
			StarClass star = Make<StarClass>("Star" + (i + 1), result.parent.transform);
			star.star_id = i + 1;
			Anim(star.gameObject, Clip("star_show", 0.3f));
			star.star_sprite = Make("StarSprite", star.transform).transform;
			star.star_sprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			star.particle1 = Make<ParticleSystem>("Particle1", star.transform);
			star.particle2 = Make<ParticleSystem>("Particle2", star.transform);
			result.Star[i] = star;
		}
		result.timeValue = Label("ResultTime", result.parent.transform);
		result.totalValue = Label("ResultTotal", result.parent.transform);
		result.buttonsObj = Make("ResultButtons", result.parent.transform);
		Anim(result.buttonsObj, Clip("buttons_show", 0.3f));
		result.button = new List<ButtonClass>();
		string[] names = { "ResultAgain", "ResultSelect", "ResultNext", "ResultSkip" };
		for (int i = 0; i < names.Length; i++)
			result.button.Add(MiniButton(names[i], result.buttonsObj.transform, -9f + 6f * i, -8f));
		result.button[0].animationPlayer = Player(result.button[0].gameObject, Clip("press", 0.2f));
		return result;
	}

	/// <summary>A clickable UI button (Scenes.Button), on the UI layer.</summary>
	static ButtonClass MiniButton(string name, Transform parent, float x, float y)
	{
		ButtonClass button = Button(name, parent, new Vector3(x, y, 0f));
		button.gameObject.layer = MINI_UI;
		return button;
	}

	/// <summary>A touch area on the UI layer.</summary>
	static BroadcastCollider MiniCollider(string name, Transform parent, float x, float y, Vector3 size)
	{
		BroadcastCollider area = Area(name, parent, new Vector3(x, y, 0f), size);
		area.gameObject.layer = MINI_UI;
		return area;
	}

	/// <summary>
	/// The developer's level list (LevelTester.OnGUI): 32 levels in each chapter column. GameManager's
	/// initialisation needs the scene's SoundSystem.
	/// </summary>
	public static void LevelTester()
	{
		AddSoundSystem(Make("SoundSystem"));
		Make<LevelTester>("LevelTester").chapter_limit = new int[] { 32, 32, 32 };
	}
}
