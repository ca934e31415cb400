using System.Collections.Generic;
using UnityEngine;

// Names a user can touch in a worm level, by part:
//   click:  PauseButton, ItemButton; pause PauseResume, PauseRestart, PauseLevels, PauseOptions, PauseMainMenu;
//           pause options OptionsSave, OptionsSkip, ControlLeft, ControlRight; item pop ItemHammer, ItemKogut,
//           ItemCutoff, ItemHourglass, ItemSkates, ItemBack; rewind prompt TimeBackHourglass; result ResultAgain,
//           ResultSelect, ResultNext, ResultSkip
//   drag:   MusicSlider, SoundSlider (pause options); Background (Joy control: the touch places the stick, the
//           drag moves it); SwipeArea (Swipe control: a drag further than 0.6 turns the worm that way).
//   hold:   PadLeft, PadUp, PadRight, PadDown (Pad control); ZoomMobile (the on-screen zoom-out button)
//   texts:  TopBar/Time, TopBar/BallCounter, Window/ScoreValue, BonusValue, TotalValue (result), the items' Count
public static partial class Scenes
{
	/// <summary>
	/// A worm level: the level logic (SceneManager with its loader, move history, node pool, worm,
	/// camera and colour fade), the level UI (GameUI with its cameras, top and bottom bars, the four
	/// controls, pause, result, inventory, item pop, rewind prompt, countdown, fade) and the engine-side
	/// services (SoundSystem, TraceCollider, InputKeyManager). The map is the level's LevelAsset.
	/// </summary>
	public static void Level(int n)
	{
		WormLevel.Build(n);
	}

	/// <summary>The parts of a worm level scene; the names match what the level's code looks up.</summary>
	static class WormLevel
	{
		/// <summary>Body segments in the pool; the worm starts with 4 and grows by one per few balls.</summary>
		const int NODE_POOL = 40;

		public static void Build(int n)
		{
			AddSoundSystem(Make("SoundSystem"));
			TraceCollider trace = Make<TraceCollider>("TraceCollider");
			InputKeyManager keyManager = Make<InputKeyManager>("InputKeyManager");
			AnimationEvaluate evaluate = Make<AnimationEvaluate>("AnimationEvaluate");
			SetCurves(evaluate);

			// ---- UI
			// The UI camera looks along +z from the origin; the UI sits 30 to 100 units in front of it.
			GameObject ui = Make("GameUI");
			Camera uiCamera = ui.AddComponent<Camera>();
			uiCamera.orthographicSize = 15f;
			CameraData[] uiCameras = { new CameraData { camera = uiCamera, distance = 200f } };

			GameObject fadeCamera = Make("FADE_CAMERA", ui.transform);
			Camera fadeCam = fadeCamera.AddComponent<Camera>();
			Fade fade = NewFade("Fade", ui.transform, fadeCam, 1f);
			fade.transform.localPosition = new Vector3(0f, 0f, 1f);

			InputManager inputManager = MakeControls(ui.transform);
			TopGUIBar topBar = MakeTopBar(ui.transform, uiCamera);
			ButtonClass itemButton = Button("ItemButton", topBar.bottomBar.transform, new Vector3(-20f, 0f, 0f));
			PausePop pausePop = MakePausePop(ui.transform);
			ResultPop resultPop = MakeResultPop(ui.transform);
			Inventory inventory = MakeInventory(ui.transform);
			ItemUsePop itemUsePop = MakeItemUsePop(ui.transform);
			TimeBack timeBack = MakeTimeBack(ui.transform);
			StartCounter startCounter = MakeStartCounter(ui.transform);
			RewindEffect rewindEffect = MakeRewindEffect(ui.transform);

			GameUI gameUI = ui.AddComponent<GameUI>();
			gameUI.thisCamera = uiCamera;
			gameUI.inputManager = inputManager;
			gameUI.topBar = topBar;
			gameUI.pauseCameraData = uiCameras;
			gameUI.inGameCameraData = uiCameras;
			gameUI.pausePop = pausePop;
			gameUI.keyManager = keyManager;
			gameUI.fadeScript = fade;
			gameUI.langSpriteTex = new SpriteTex[0];
			gameUI.inventory = inventory;
			gameUI.itemUsePop = itemUsePop;
			gameUI.itemButton = itemButton;
			gameUI.startCounter = startCounter;
			gameUI.timeBack = timeBack;
			gameUI.rewindEffect = rewindEffect;
			GameObject counter = Make("CounterText");
			gameUI.counterTextShow = counter.AddComponent<CounterTextShow>();
			gameUI.counterTextShow.counterText = NumberLabel("Text", counter.transform);
			gameUI.kogutSound = Sound("KogutSound", ui.transform);
			trace.cameras = uiCameras;

			// ---- Level
			GameObject sceneObject = Make("SceneManager");
			SceneManager sceneManager = sceneObject.AddComponent<SceneManager>();
			sceneManager.chapterId = (n - 1) / 32 + 1;
			sceneManager.startLength = 5;
			sceneManager.resultPop = resultPop;

			LevelLoader loader = Make<LevelLoader>("LevelLoader");
			loader.levelAsset = Resources.Load(LevelAssetPath(n)) as LevelAsset;
			sceneManager.levelLoader = loader;

			MovementManager moveManager = Make<MovementManager>("MovementManager");
			moveManager.ballOrigin = Make("BallOrigin", moveManager.transform);
			moveManager.shoeBonus = Make<BallClass>("ShoeBonus");
			moveManager.shoeBonus.gameObject.AddComponent<MeshRenderer>();
			moveManager.crushParticle = Make<ParticleManager>("CrushParticle");
			moveManager.crushParticle.particle = moveManager.crushParticle.gameObject.AddComponent<ParticleSystem>();
			sceneManager.moveManager = moveManager;

			RobalNodeFactory factory = Make<RobalNodeFactory>("RobalNodeFactory");
			factory.freeNodes = new List<RobalNodes>();
			factory.usedNodes = new List<RobalNodes>();
			for (int i = 0; i < NODE_POOL; i++)
			{
				RobalNodes node = MakeSegment("RobalNode", factory.transform);
				node.gameObject.SetActive(false);
				factory.freeNodes.Add(node);
			}
			sceneManager.nodeFactory = factory;

			sceneManager.robal = MakeRobal();
			sceneManager.inputManager = inputManager;

			GameObject cameraRoot = Make("GameCamera");
			GameObject cameraObject = Make("Camera", cameraRoot.transform);
			GameCamera gameCamera = cameraRoot.AddComponent<GameCamera>();
			gameCamera.cam = cameraObject.AddComponent<Camera>();
			gameCamera.cameraShake = cameraObject.AddComponent<CameraShake>();
			// TopGUIBar plays the camera's clip when the last required ball is eaten.
			Anim(cameraObject, Clip("camera_exitOpen", 0.5f));
			sceneManager.gameCamera = gameCamera;

			ColorFade colorFade = Make<ColorFade>("ColorFade");
			colorFade.mats = new[] { NewMaterial("level"), NewMaterial("glow") };
			colorFade.matsBall = NewMaterial("ball");
			colorFade.matsOne = new Material[0];
			colorFade.matsOneGlow = new Material[0];
			colorFade.gameUI = gameUI;
			sceneManager.colorFade = colorFade;

			// The exit hex: its clip played forward opens the exit.
			sceneManager.exitAnimation = Anim(Make("Exit"), Clip("exit_open", 1f));
		}

		// ==============================================================================================
		// Level parts
		// ==============================================================================================

		/// <summary>The worm: Robal with its head; the body comes from the node pool, the tail from Prefabs/RobakEnd.</summary>
		static Robal MakeRobal()
		{
			GameObject root = Make("Robal");
			Robal robal = root.AddComponent<Robal>();
			robal.tileSize = 10;
			robal.RobalNode = new List<RobalNodes>();

			GameObject head = Make("Head", root.transform);
			RobalHead robalHead = head.AddComponent<RobalHead>();
			robalHead.RobalMain = robal;
			GameObject move = Make("Move", head.transform);
			robalHead.move_Transform = move.transform;
			robalHead.moveAnimator = MoveAnimator(move);
			GameObject rotation = Make("Rotation", move.transform);
			robalHead.rotate_Transform = rotation.transform;
			robalHead.headRotation = rotation;
			robalHead.headRotationAnimation = Anim(rotation, null, Clip("turn_right", 0.15f), Clip("turn_left", 0.15f));
			GameObject upDown = Make("UpDown", rotation.transform);
			robalHead.headUpDown = upDown;
			robalHead.headUpDownAnimation = Anim(upDown, null, UpDownClips(false));
			GameObject renderer = Make("Renderer", upDown.transform);
			renderer.AddComponent<MeshRenderer>();
			robalHead.headRenderer = renderer;
			Anim(renderer, null, Clip("nodeBounce", 0.5f));
			robalHead.animationManager = Model(renderer.transform);
			robalHead.eatPosition = Make("EatPosition", upDown.transform).transform;
			robalHead.headLight = Make<RobakHeadLight>("HeadLight", upDown.transform);

			GameObject stars = Make("Stars", upDown.transform);
			robalHead.headStars = stars.AddComponent<HeadStars>();
			Anim(stars, null, Clip("starsShow", 0.3f), Clip("starsHide", 0.3f, "OnHideEnded"));
			GameObject rotating = Make("Rotating", stars.transform);
			robalHead.headStars.rotatingStars = Anim(rotating, Clip("stars_rotate", 1f, wrapMode: WrapMode.Loop));

			// ColorFade dims the worm's own light with the level.
			GameObject light = Make("RobalLight", root.transform);
			light.tag = "RobalLight";
			light.AddComponent<Light>();

			robal.Head = robalHead;
			return robal;
		}

		/// <summary>A body segment: move, turn, up-down, bounce, renderer and model (Prefabs/RobakEnd is the tail's twin).</summary>
		static RobalNodes MakeSegment(string name, Transform parent)
		{
			GameObject root = Make(name, parent);
			RobalNodes node = root.AddComponent<RobalNodes>();
			GameObject move = Make("Move", root.transform);
			node.move_Transform = move.transform;
			node.moveAnimator = MoveAnimator(move);
			GameObject rotation = Make("Rotation", move.transform);
			node.rotate_Transform = rotation.transform;
			Animation rotationAnimation = Anim(rotation, null, Clip("turn_right_1", 0.15f), Clip("turn_right_2", 0.15f), Clip("turn_left_1", 0.15f), Clip("turn_left_2", 0.15f));
			GameObject upDown = Make("UpDown", rotation.transform);
			Animation upDownAnimation = Anim(upDown, null, UpDownClips(true));
			GameObject bounce = Make("Bounce", upDown.transform);
			NodeBounce nodeBounce = bounce.AddComponent<NodeBounce>();
			GameObject renderer = Make("Renderer", bounce.transform);
			renderer.AddComponent<MeshRenderer>();
			Animation rendererAnimation = Anim(renderer, null, Clip("segment_show", 0.15f), Clip("segment_hide", 0.15f));
			node.animationManager = Model(renderer.transform);
			node.segRenderer = renderer;
			node.segUpDown = upDown;
			node.segRotation = rotation;
			node.segRotationAnimation = rotationAnimation;
			node.segUpDownAnimation = upDownAnimation;
			node.segRendererAnimation = rendererAnimation;
			node.bounceNode = nodeBounce;
			return node;
		}

		/// <summary>The clips of a segment's shared movement clock: one step across, one down.</summary>
		static MovementAnimator MoveAnimator(GameObject move)
		{
			MovementAnimator animator = move.AddComponent<MovementAnimator>();
			animator.animations = new[] { Clip("move", 0.15f), Clip("move_2", 0.15f) };
			animator.thisAnimation = Anim(move, null, animator.animations);
			return animator;
		}

		static AnimationClip[] UpDownClips(bool withRampReverse)
		{
			List<AnimationClip> clips = new List<AnimationClip> { Clip("rampa", 0.6f), Clip("tunel_up", 0.3f), Clip("tunel_down", 0.3f), Clip("tunel_up_reverse", 0.3f), Clip("tunel_down_reverse", 0.3f) };
			if (withRampReverse)
				clips.Add(Clip("rampa_reverse", 0.6f));
			return clips.ToArray();
		}

		/// <summary>The model with its walk, idle, eat and crash clips, driven by RobalAnimation.</summary>
		static RobalAnimation Model(Transform parent)
		{
			GameObject model = Make("Model", parent);
			AnimationClip walk = Clip("walk", 1f, wrapMode: WrapMode.Loop), iceWalk = Clip("walk_ice", 1f, wrapMode: WrapMode.Loop);
			AnimationClip idle1 = Clip("idle_1", 2f, wrapMode: WrapMode.Loop), idle2 = Clip("idle_2", 2f, wrapMode: WrapMode.Loop);
			AnimationClip crash = Clip("Rozbicie", 1f);
			RobalAnimation animation = model.AddComponent<RobalAnimation>();
			animation.modelAnimation = Anim(model, null, walk, iceWalk, idle1, idle2, Clip("WcinanieKulek", 0.5f), crash);
			animation.walkAnimations = new[] { walk, iceWalk };
			animation.idleAnimations = new[] { idle1, idle2 };
			animation.crashAnimation = crash;
			animation.animationEvent = model.AddComponent<OnAnimationEvent>();
			return animation;
		}

		/// <summary>One step is 0.15 s: half a tile across (5) or a third of a tile's diagonal down (4.71).</summary>
		static void SetCurves(AnimationEvaluate e)
		{
			e.move_Pos_x = Curve(0f, 5f);
			e.move_2_Pos_x = Curve(0f, 4.714f);
			e.turn_right_1_Pos_x = e.turn_right_2_Pos_x = e.turn_left_1_Pos_x = e.turn_left_2_Pos_x = Curve(0f, 2.5f);
			e.turn_right_1_Pos_z = e.turn_right_2_Pos_z = Curve(0f, -2.5f);
			e.turn_left_1_Pos_z = e.turn_left_2_Pos_z = Curve(0f, 2.5f);
			e.turn_right_1_Rot_y = e.turn_right_2_Rot_y = Curve(0f, 0.3827f);
			e.turn_left_1_Rot_y = e.turn_left_2_Rot_y = Curve(0f, -0.3827f);
			e.turn_right_1_Rot_w = e.turn_right_2_Rot_w = e.turn_left_1_Rot_w = e.turn_left_2_Rot_w = Curve(1f, 0.9239f);
		}

		static AnimationCurve Curve(float from, float to)
		{
			return new AnimationCurve(new Keyframe(0f, from), new Keyframe(0.15f, to));
		}

		// ==============================================================================================
		// UI parts
		// ==============================================================================================

		/// <summary>InputManager's four controls, indexed by ControlType: Swipe, Joy, Gyro, Pad.</summary>
		static InputManager MakeControls(Transform ui)
		{
			GameObject go = Make("Controls", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 100f);
			InputManager inputManager = go.AddComponent<InputManager>();

			SwipeControl swipe = Make<SwipeControl>("Swipe", go.transform);
			swipe.inputCollider = Area(Make("SwipeArea", swipe.transform), new Vector3(53f, 30f, 1f));
			swipe.inputCollider.transform.localPosition = new Vector3(0f, 0f, 5f);

			JoyControl joy = Make<JoyControl>("Joy", go.transform);
			joy.bkgCollider = Area(Make("Background", joy.transform), new Vector3(53f, 30f, 1f));
			joy.bkgCollider.transform.localPosition = new Vector3(0f, 0f, 5f);
			joy.joyPad = Make("JoyPad", joy.transform);
			joy.bkgObj = Make("Ring", joy.joyPad.transform);
			joy.joyObj = Make("Knob", joy.joyPad.transform);
			joy.inputCollider = Area(joy.joyObj, new Vector3(3f, 3f, 1f));
			joy.animationPlayer = Player(joy.gameObject, Clip("show", 0.3f), Clip("hide", 0.3f));

			GyroControl gyro = Make<GyroControl>("Gyro", go.transform);

			PadControl pad = Make<PadControl>("Pad", go.transform);
			pad.gamePad = Make("GamePad", pad.transform);
			pad.horizontal = Make("Horizontal", pad.gamePad.transform).transform;
			pad.horizontal.localPosition = new Vector3(20f, -6f, 0f);
			pad.vertical = Make("Vertical", pad.gamePad.transform).transform;
			pad.vertical.localPosition = new Vector3(-23f, -6f, 0f);
			// Indexed by Direction: Left, Up, Right, Down.
			pad.controlButton = new[]
			{
				Area("PadLeft", pad.horizontal, new Vector3(-3f, 0f, 0f), new Vector3(2.5f, 2.5f, 1f)),
				Area("PadUp", pad.vertical, new Vector3(0f, 3f, 0f), new Vector3(2.5f, 2.5f, 1f)),
				Area("PadRight", pad.horizontal, new Vector3(3f, 0f, 0f), new Vector3(2.5f, 2.5f, 1f)),
				Area("PadDown", pad.vertical, new Vector3(0f, -3f, 0f), new Vector3(2.5f, 2.5f, 1f))
			};
			pad.animationPlayer = Player(pad.gameObject, Clip("show", 0.3f), Clip("hide", 0.3f));

			inputManager.control = new BaseControl[] { swipe, joy, gyro, pad };
			inputManager.controlText = NumberLabel("ControlText", go.transform);
			return inputManager;
		}

		static TopGUIBar MakeTopBar(Transform ui, Camera uiCamera)
		{
			GameObject go = Make("TopBar", ui);
			go.transform.localPosition = new Vector3(0f, 12f, 100f);
			Anim(go, null, Clip("topBarShow", 0.5f), Clip("topBarHide", 0.5f));
			TopGUIBar topBar = go.AddComponent<TopGUIBar>();
			topBar.animationPlayer = go.AddComponent<AnimationPlayer>();
			topBar.pauseButton = Button("PauseButton", go.transform, new Vector3(20f, 0f, 0f));
			topBar.leftBar = Make("LeftBar", go.transform).transform;
			topBar.rightBar = Make("RightBar", go.transform).transform;
			topBar.timeCounter = NumberLabel("Time", go.transform);
			topBar.ballCounter = NumberLabel("BallCounter", go.transform);
			Anim(topBar.ballCounter.gameObject, null, Clip("counter_hide", 0.3f), Clip("counter_show", 0.3f), Clip("counter_down", 0.3f), Clip("counter_down_big", 0.3f));
			topBar.cam = uiCamera;

			GameObject bottom = Make("BottomBar", ui);
			bottom.transform.localPosition = new Vector3(0f, -12f, 100f);
			Anim(bottom, null, Clip("bottomBarShow", 0.5f), Clip("bottomBarHide", 0.5f));
			BottomBar bottomBar = bottom.AddComponent<BottomBar>();
			bottomBar.animationPlayer = bottom.AddComponent<AnimationPlayer>();
			GameObject zoom = Make("ZoomOut", bottom.transform);
			zoom.transform.localPosition = new Vector3(20f, 0f, 0f);
			LevelZoomOut zoomOut = zoom.AddComponent<LevelZoomOut>();
			zoomOut.buttonObj = Make("ZoomButton", zoom.transform).transform;
			zoomOut.mobile_Icon = Make("ZoomMobile", zoomOut.buttonObj);
			zoomOut.mobile_collider = Area(zoomOut.mobile_Icon, new Vector3(3f, 3f, 1f));
			zoomOut.pc_Icon = Make("ZoomPC", zoomOut.buttonObj);
			zoomOut.pc_collider = Area(zoomOut.pc_Icon, new Vector3(3f, 3f, 1f));
			bottomBar.levelZoomOut = zoomOut;
			topBar.bottomBar = bottomBar;
			return topBar;
		}

		/// <summary>Pause: Resume, Restart, Levels, Options, Menu; the options page with its sliders and control choice.</summary>
		static PausePop MakePausePop(Transform ui)
		{
			GameObject go = Make("PausePop", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 50f);
			PausePop pausePop = go.AddComponent<PausePop>();
			pausePop.popup = Make("Popup", go.transform);
			pausePop.pauseMenu = Make("PauseMenu", pausePop.popup.transform);
			pausePop.button = new List<ButtonClass>();
			string[] names = { "Resume", "Restart", "Levels", "Options", "MainMenu" };
			for (int i = 0; i < names.Length; i++)
				pausePop.button.Add(Button("Pause" + names[i], pausePop.pauseMenu.transform, new Vector3(0f, 8f - 4f * i, 0f)));

			pausePop.optionsMenu = Make("PauseOptionsMenu", pausePop.popup.transform);
			PauseOptions options = pausePop.optionsMenu.AddComponent<PauseOptions>();
			options.pausePop = pausePop;
			options.button = new List<ButtonClass> { Button("OptionsSave", options.transform, new Vector3(-5f, -9f, 0f)), Button("OptionsSkip", options.transform, new Vector3(5f, -9f, 0f)) };
			options.musicSlider = Slider("MusicSlider", options.transform, 6f);
			options.soundSlider = Slider("SoundSlider", options.transform, 2f);
			GameObject select = Make("ControlSelect", options.transform);
			select.transform.localPosition = new Vector3(0f, -3f, 0f);
			PauseControlSelect controlSelect = select.AddComponent<PauseControlSelect>();
			controlSelect.optionsMenu = options;
			controlSelect.leftButton = Button("ControlLeft", select.transform, new Vector3(-8f, 0f, 0f));
			controlSelect.rightButton = Button("ControlRight", select.transform, new Vector3(8f, 0f, 0f));
			controlSelect.buttonsList = new[] { controlSelect.leftButton, controlSelect.rightButton };
			controlSelect.controlSprite = new GameObject[4];
			for (int i = 0; i < 4; i++)
				controlSelect.controlSprite[i] = Make("Control_" + (ControlType)i, select.transform);
			options.controlSelect = controlSelect;
			pausePop.pauseOptions = options;
			return pausePop;
		}

		static UI_Slider Slider(string name, Transform parent, float y)
		{
			GameObject go = Make(name, parent);
			go.transform.localPosition = new Vector3(0f, y, 0f);
			UI_Slider slider = go.AddComponent<UI_Slider>();
			slider.leftLimit = Make("Left", go.transform).transform;
			slider.leftLimit.localPosition = new Vector3(-6f, 0f, 0f);
			slider.rightLimit = Make("Right", go.transform).transform;
			slider.rightLimit.localPosition = new Vector3(6f, 0f, 0f);
			slider.handle = Make("Handle", go.transform).transform;
			slider.spriteObj = Make("Sprite", go.transform).transform;
			MenuKit.FocusLook(slider.spriteObj, out slider.spriteRenderer, out slider.focusMaterial);
			// The bar takes the touch, as in the main menu: UI_Slider puts the handle 2 in front of the collider.
			slider.handleCollider = Area(go, new Vector3(14f, 2f, 1f));
			return slider;
		}

		/// <summary>The result: three stars, score, bonus and total, buttons Again, Select, Next, Skip, up to three shoes.</summary>
		static ResultPop MakeResultPop(Transform ui)
		{
			GameObject go = Make("ResultPop", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 50f);
			ResultPop resultPop = go.AddComponent<ResultPop>();
			resultPop.STAR_COUNT = 3;
			resultPop.parent = Make("Window", go.transform);
			Transform window = resultPop.parent.transform;

			GameObject back = Make("Back", window);
			back.transform.localPosition = new Vector3(0f, 0f, 2f);
			resultPop.backObj = Player(back, Clip("result_show", 0.5f));
			resultPop.bkgCollider = Area(back, new Vector3(40f, 26f, 1f));

			resultPop.Star = new StarClass[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject star = Make("Star_" + (i + 1), window);
				star.transform.localPosition = new Vector3(-6f + 6f * i, 8f, 0f);
				Anim(star, Clip("star_show", 0.4f));
				StarClass starClass = star.AddComponent<StarClass>();
				starClass.star_id = i + 1;
				starClass.star_sprite = Make("Sprite", star.transform).transform;
				starClass.star_sprite.gameObject.AddComponent<MeshRenderer>().material = NewMaterial("star");
				starClass.particle1 = Make("Particle1", star.transform).AddComponent<ParticleSystem>();
				starClass.particle2 = Make("Particle2", star.transform).AddComponent<ParticleSystem>();
				resultPop.Star[i] = starClass;
			}
			resultPop.scoreValue = NumberLabel("ScoreValue", window);
			resultPop.bonusValue = NumberLabel("BonusValue", window);
			resultPop.totalValue = NumberLabel("TotalValue", window);

			resultPop.shoe = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				resultPop.shoe[i] = Make("Shoe_" + (i + 1), window);
				Anim(resultPop.shoe[i], Clip("shoe_show", 0.3f));
			}
			resultPop.shoeBonus = Make("ShoeBonus", window);
			resultPop.lastShoeSprite = Make("LastShoe", window);
			resultPop.lastShoeSprite.AddComponent<MeshRenderer>().material = NewMaterial("shoe");
			resultPop.easy_Star = Make("EasyStar", window);
			Anim(resultPop.easy_Star, Clip("easy_show", 0.3f));
			resultPop.easy_Shoe = Make("EasyShoe", window);
			Anim(resultPop.easy_Shoe, Clip("easy_show", 0.3f));

			resultPop.buttonsObj = Make("Buttons", window);
			Anim(resultPop.buttonsObj, Clip("buttons_show", 0.3f));
			ButtonClass again = Button("ResultAgain", resultPop.buttonsObj.transform, new Vector3(-8f, -8f, -1f));
			// Again waits for its press clip before the restart.
			again.animationPlayer = Player(again.gameObject, Clip("button_press", 0.2f));
			resultPop.button = new List<ButtonClass>
			{
				again,
				Button("ResultSelect", resultPop.buttonsObj.transform, new Vector3(0f, -8f, -1f)),
				Button("ResultNext", resultPop.buttonsObj.transform, new Vector3(8f, -8f, -1f)),
				Button("ResultSkip", resultPop.buttonsObj.transform, new Vector3(14f, 8f, -1f))
			};
			return resultPop;
		}

		/// <summary>One slot per InvSlotType (Shoes, Hammer, Hourglass, Kogut, Skates, Cutoff); the Kogut's runs on a timer.</summary>
		static Inventory MakeInventory(Transform ui)
		{
			GameObject go = Make("InventoryBar", ui);
			go.transform.localPosition = new Vector3(-24f, 8f, 100f);
			InventorySlot[] slots = new InventorySlot[6];
			for (int i = 0; i < slots.Length; i++)
			{
				InvSlotType type = (InvSlotType)i;
				GameObject slotObject = Make("Slot_" + type, go.transform);
				InventorySlot slot;
				if (type == InvSlotType.Kogut)
				{
					InventorySlotWithTime timed = slotObject.AddComponent<InventorySlotWithTime>();
					timed.maxTime = 30;
					slot = timed;
				}
				else
				{
					slot = slotObject.AddComponent<InventorySlot>();
				}
				Anim(slotObject, null, Clip("add", 0.3f), Clip("add_withTime", 0.3f, "AnimationFinished"),
					Clip("remove", 0.3f, "OnRemove"), Clip("addOne", 0.2f), Clip("removeOne", 0.2f));
				slot.slotObj = Make("Icon", slotObject.transform);
				slot.counterText = NumberLabel("Count", slotObject.transform);
				Anim(slot.counterText.gameObject, Clip("count", 0.2f));
				slots[i] = slot;
			}
			// Made after its slots, so their Start (which empties them) runs before its own fills them.
			Inventory inventory = Make<Inventory>("Inventory", go.transform);
			for (int i = 0; i < slots.Length; i++)
				slots[i].inventory = inventory;
			inventory.invSlot = slots;
			return inventory;
		}

		/// <summary>The item pop: a slot per usable item (Hammer, Kogut, Cutoff, Hourglass, Skates) and a back collider.</summary>
		static ItemUsePop MakeItemUsePop(Transform ui)
		{
			// The pop starts shown but aside of the screen, where its show clip would bring it in from
			// (poses aren't played here): its slots wake up before the first Show reads them.
			GameObject go = Make("ItemUsePop", ui);
			go.transform.localPosition = new Vector3(80f, 0f, 40f);
			ItemUsePop pop = go.AddComponent<ItemUsePop>();
			pop.animationPlayer = Player(go, Clip("show", 0.3f), Clip("hide", 0.3f));
			pop.visibleObj = Make("Visible", go.transform);
			pop.backCollider = Area(Make("ItemBack", pop.visibleObj.transform), new Vector3(53f, 30f, 1f));
			pop.backCollider.transform.localPosition = new Vector3(0f, 0f, 2f);
			pop.item = new List<ItemUseSlot>();
			InvSlotType[] types = { InvSlotType.Hammer, InvSlotType.Kogut, InvSlotType.Cutoff, InvSlotType.Hourglass, InvSlotType.Skates };
			for (int i = 0; i < types.Length; i++)
			{
				ButtonClass button = Button("Item" + types[i], pop.visibleObj.transform, new Vector3(-12f + 6f * i, 0f, 0f));
				ItemUseSlot slot = button.gameObject.AddComponent<ItemUseSlot>();
				slot.itemUsePop = pop;
				slot.itemType = types[i];
				slot.mat = NewMaterial("item");
				slot.counterText = NumberLabel("Count", button.transform);
				slot.focusSprite = Make("Focus", button.transform);
				slot.animationPlayer = Player(button.gameObject, Clip("itemUse", 0.3f));
				pop.item.Add(slot);
			}
			return pop;
		}

		static TimeBack MakeTimeBack(Transform ui)
		{
			GameObject go = Make("TimeBack", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 40f);
			TimeBack timeBack = go.AddComponent<TimeBack>();
			timeBack.timeBack = Make("TimeBackPrompt", go.transform);
			Anim(timeBack.timeBack, null, Clip("timeBackShow", 0.3f), Clip("timeBackHide", 0.3f));
			timeBack.broadcastCollider = Area(Make("TimeBackHourglass", timeBack.timeBack.transform), new Vector3(6f, 6f, 1f));
			timeBack.backCollider = Make("TimeBackBack", go.transform);
			return timeBack;
		}

		static StartCounter MakeStartCounter(Transform ui)
		{
			GameObject go = Make("StartCounter", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 30f);
			StartCounter startCounter = go.AddComponent<StartCounter>();
			startCounter.parent = Make("Counter", go.transform);
			// The 3-2-1 itself waits 2.25 s of wall time; the clip only shows it.
			Player(startCounter.parent, Clip("3_count", 2.25f));
			return startCounter;
		}

		static RewindEffect MakeRewindEffect(Transform ui)
		{
			GameObject go = Make("RewindEffect", ui);
			go.transform.localPosition = new Vector3(0f, 0f, 60f);
			RewindEffect effect = go.AddComponent<RewindEffect>();
			// The template of one streak: copies play their clip and go after it.
			effect.original = Make("RewindLine", go.transform);
			effect.original.SetActive(false);
			Anim(effect.original, Clip("rewind_effect", 0.5f));
			effect.original.AddComponent<TimeDestroyer>().time = 0.5f;
			Make("Line", effect.original.transform);
			effect.lineRenderer = Make("LineRenderer", go.transform);
			effect.lineRenderer.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("rewind");
			return effect;
		}

		// ==============================================================================================
		// Small makers
		// ==============================================================================================

		/// <summary>A label; its font is a numbers font, which the language switch leaves alone.</summary>
		static SpriteText NumberLabel(string name, Transform parent)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<MeshRenderer>().material = NewMaterial("font_numbers");
			SpriteText text = go.AddComponent<SpriteText>();
			text.font = new TextAsset { name = "font_numbers" };
			return text;
		}

		static Material NewMaterial(string name)
		{
			return new Material((Shader)null) { name = name };
		}

		/// <summary>A new object at its parent's origin (setting a parent keeps the world position, as in Unity).</summary>
		static GameObject Make(string name, Transform parent = null)
		{
			GameObject go = Scenes.Make(name, parent);
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		static T Make<T>(string name, Transform parent = null) where T : Component
		{
			return Make(name, parent).AddComponent<T>();
		}
	}
}
