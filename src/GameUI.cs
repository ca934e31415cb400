using UnityEngine;

/// <summary>
/// The UI half of a worm level (SceneManager is the level logic): pause and the 3-2-1 resume,
/// restart, the respawn prompt after a crash, the rewind (hourglass) and its look, the item pop,
/// and the keys of its popups. MiniSceneManager is its sibling for the mini-game levels.
/// </summary>
public class GameUI : GameUIBase
{
	/// <summary>
	/// Seconds the TimeBack prompt waits for a tap on the hourglass before the level restarts.
	/// </summary>
	public const float HOURGLASS_TIME = 5f;
	
	/// <summary>
	/// An hourglass rewinds the worm to this many crossroads back, or to the start when it has
	/// passed fewer (MovementManager.BackInTime).
	/// </summary>
	public const int BACK_IN_TIME_CROSSROADS = 2;
	
	/// <summary>
	/// Real seconds between two menu steps while a pad stick or d-pad is held.
	/// </summary>
	private const float MENU_REPEAT_DELAY = 0.3f;
	
	/// <summary>
	/// The rewind look: FadeOut goes into it (Robal calls it when 6 or more moves are replayed),
	/// FadeIn comes back out of it (when 4 or fewer remain), None outside a replay.
	/// </summary>
	public enum Replay_State
	{
		None,
		FadeOut,
		FadeIn
	}
	
	public Inventory inventory;
	public CounterTextShow counterTextShow;
	/// <summary>
	/// The rooster's looping sound; RobalHead plays it while the Kogut is owned.
	/// </summary>
	public SoundPlayer kogutSound;
	
	public ItemUsePop itemUsePop;
	/// <summary>
	/// The bottom bar's button that opens the item pop, like the ItemMenu key.
	/// </summary>
	public ButtonClass itemButton;
	public StartCounter startCounter;
	public TimeBack timeBack;
	public RewindEffect rewindEffect;
	
	/// <summary>
	/// Set by ItemUsePop after a cut-off; the cut-off sound plays when the game resumes.
	/// </summary>
	[HideInInspector] public bool playCutOffSound;
	
	private Replay_State replayState = Replay_State.None;
	public Replay_State ReplayState
	{
		get { return replayState; }
	}
	
	/// <summary>
	/// The state the pause or the item pop came from, given back when the game resumes.
	/// </summary>
	private GameState resumeState = GameState.Playing;
	/// <summary>
	/// The running rewind follows a crash (TimeBack) rather than an hourglass used from the item pop.
	/// </summary>
	private bool isRespawning;
	private float nextMenuStepTime;
	
	public static new GameUI Instance
	{
		get { return GameUIBase.Instance as GameUI; }
	}
	
	/// <summary>
	/// The level's camera, which SceneManager sets up.
	/// </summary>
	public GameCamera gameCamera
	{
		get { return sceneManager.GameCamera; }
	}
	
	private MovementManager moveManager
	{
		get { return sceneManager.moveManager; }
	}
	
	private ResultPop resultPop
	{
		get { return sceneManager.resultPop; }
	}
	
	#region UnityEvents
	protected override void Start()
	{
		base.Start();
		
		keyManager.JoyAttachedEvent += JoyAttached;
		itemButton.ButtonWasClicked += ItemButtonClicked;
		
		startCounter.Hiden();
		
		// The tutorial is made now and shown by Robal once the level has dropped in (TutorialShow).
		if (NeedTutorialShow(sceneManager.RobalPath.levelId))
		{
			tutorial = InstantiateTutorial();
			if (tutorial != null)
			{
				tutorial.Initialize(sceneManager.RobalPath.levelId);
			}
		}
		
		FadeIn();
	}
	
	protected override void Update()
	{
		if (pausePop.IsVisible)
		{
			PausePopKeys();
		}
		else if (resultPop.IsVisible)
		{
			ResultPopKeys();
		}
		else if (itemUsePop.IsVisible)
		{
			if (!itemUsePop.IsFading && (keyManager.GetPopUpDown() || keyManager.GetBackDown()))
			{
				HideItemSelection();
			}
		}
		else if (keyManager.ShowMenuKeyDown())
		{
			if (CanShowPausePop())
			{
				ShowPausePop();
			}
		}
		else if (keyManager.GetPopUpDown())
		{
			ShowItemSelection();
		}
	}
	#endregion
	
	#region Pause
	public override bool CanShowPausePop()
	{
		return IsLevelRunning();
	}
	
	/// <summary>
	/// The pause and the item pop open only on a running level: not while a popup, the countdown,
	/// the crash or a rewind is on, nor once a fade out for a restart or a scene change has begun.
	/// </summary>
	private bool IsLevelRunning()
	{
		if (pausePop.IsVisible || resultPop.IsVisible || itemUsePop.IsVisible || timeBack.Visible || whatNext != WhatNext.Nothing)
		{
			return false;
		}
		return gameState == GameState.Playing || gameState == GameState.Waiting;
	}
	
	public override void ShowPausePop()
	{
		if (DebugType.GameUI) Debug.Log("[GameUI] Pause");
		
		resumeState = gameState;
		GameState = GameState.Pause;
		OnPause();
		
		topBar.RiseUp();
		
		pausePop.Show();
	}
	
	/// <summary>
	/// From the pause pop and the item pop: the game stays stopped, without input, until the 3-2-1
	/// of the StartCounter calls ResumeGameNow.
	/// </summary>
	public override void ResumeGame()
	{
		DisableInput();
		startCounter.StartCounting();
	}
	
	/// <summary>
	/// The countdown is over: the game runs again in the state it was paused in. enableInput gives
	/// the player the controls back.
	/// </summary>
	public void ResumeGameNow(bool enableInput)
	{
		if (DebugType.GameUI) Debug.Log("[GameUI] Resume");
		
		GameState = resumeState;
		OnResume();
		
		topBar.FallDown();
		
		if (enableInput)
		{
			EnableInput();
		}
		inputManager.ResetControl();
		
		if (playCutOffSound)
		{
			playCutOffSound = false;
			soundSystem.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2f");
		}
	}
	
	/// <summary>
	/// The level's colours dim behind the pause and item pops and come back after them.
	/// </summary>
	public override void FadeColor(FadeType fadeType)
	{
		sceneManager.colorFade.Fade(fadeType);
	}
	
	/// <summary>
	/// Same as GameUIBase, and the result pop follows the joypad too.
	/// </summary>
	public override void JoyAttached(bool state)
	{
		base.JoyAttached(state);
		
		if (resultPop.IsVisible)
		{
			resultPop.JoyPadAttached(state);
		}
	}
	#endregion
	
	#region Restart_Respawn
	/// <summary>
	/// The restart itself runs in OnFadeFinish once the fade out covers the screen.
	/// </summary>
	public override void RestartGame()
	{
		if (DebugType.GameUI) Debug.Log("[GameUI] Restart");
		
		whatNext = WhatNext.Restart;
		FadeOut();
	}
	
	/// <summary>
	/// Robal's crash: with an hourglass owned the TimeBack prompt offers a rewind (a tap on it) for
	/// HOURGLASS_TIME seconds, otherwise the level restarts.
	/// </summary>
	public override void RespawnGame()
	{
		topBar.RiseUp();
		
		if (GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass) > 0)
		{
			if (DebugType.GameUI) Debug.Log("[GameUI] Crash: offer the hourglass");
			
			// The prompt is still clicked through the pause cameras; the level is not.
			DisableInGameClick();
			timeBack.Show();
		}
		else
		{
			RestartGame();
		}
	}
	
	protected override void OnFadeFinish(FadeType fadeType)
	{
		if (fadeType == FadeType.FadeOut)
		{
			if (whatNext == WhatNext.ChangeScene)
			{
				gameManager.ChangeSceneNow();
			}
			else if (whatNext == WhatNext.Restart)
			{
				whatNext = WhatNext.Nothing;
				RestartNow();
			}
		}
		
		if (fadeType == FadeType.FadeIn)
		{
			AfterFadeIn();
		}
	}
	
	/// <summary>
	/// At the start and after a restart the input waits for the tutorial hand-off (TutorialHiden).
	/// </summary>
	protected override void AfterFadeIn()
	{
		if (gameState != GameState.Init)
		{
			EnableInput();
		}
	}
	
	/// <summary>
	/// Behind the black screen: the popups go, time and sound run again, the level is rebuilt and
	/// the inventory is refilled, then the screen fades in on the level dropping in again.
	/// </summary>
	private void RestartNow()
	{
		soundSystem.SfxAndMusicOne();
		
		pausePop.Hidden();
		resultPop.Hidden();
		startCounter.Hiden();
		
		EndReplayLook();
		isRespawning = false;
		
		OnResume();
		gameState = GameState.Init;
		
		// The level gives back this run's hourglasses first, and the inventory reads their count.
		sceneManager.RestartLevel();
		inventory.Reset();
		counterTextShow.Refresh(0);
		inputManager.InputHiden();
		TutorialReset();
		
		FadeColor(FadeType.FadeIn);
		FadeIn();
	}
	#endregion
	
	#region Replay
	/// <summary>
	/// Rewinds the worm BACK_IN_TIME_CROSSROADS crossroads: at once from the item pop
	/// (startNow), or after Robal has undone the crash (ExplodeReverse starts the replay itself).
	/// </summary>
	public void BackInTime(bool startNow)
	{
		if (DebugType.GameUI) Debug.Log("[GameUI] Back in time, start now: " + startNow);
		
		// The item pop stopped the time; the rewind plays in normal time.
		if (gameState == GameState.ItemSelect)
		{
			OnResume();
		}
		isRespawning = gameState == GameState.Crash;
		
		DisableInput();
		moveManager.BackInTime(BACK_IN_TIME_CROSSROADS, startNow);
	}
	
	public void ReplayFadeOut()
	{
		replayState = Replay_State.FadeOut;
		rewindEffect.Enable(true);
		sceneManager.colorFade.Fade(FadeType.FadeOut);
	}
	
	public void ReplayFadeIn()
	{
		replayState = Replay_State.FadeIn;
		rewindEffect.Enable(false);
		sceneManager.colorFade.Fade(FadeType.FadeIn);
	}
	
	/// <summary>
	/// Robal has finished the rewind: the level goes on from there (Robal lowers the top bar).
	/// </summary>
	public void ReplayEnd()
	{
		EndReplayLook();
		
		if (isRespawning)
		{
			isRespawning = false;
			moveManager.OnRespawn();
		}
		
		GameState = GameState.Playing;
		// Also brings the colours back after the item pop.
		FadeColor(FadeType.FadeIn);
		EnableInput();
	}
	
	private void EndReplayLook()
	{
		if (replayState == Replay_State.FadeOut)
		{
			rewindEffect.Enable(false);
		}
		replayState = Replay_State.None;
	}
	#endregion
	
	#region ItemPop
	/// <summary>
	/// Opens the item pop from a running level; the game stops while it is open.
	/// </summary>
	public void ShowItemSelection()
	{
		if (!IsLevelRunning() || !inputEnabled)
		{
			return;
		}
		
		if (DebugType.GameUI) Debug.Log("[GameUI] Item pop");
		
		resumeState = gameState;
		GameState = GameState.ItemSelect;
		OnPause();
		
		itemUsePop.Show();
	}
	
	/// <summary>
	/// Closes the item pop; its hide applies the used item and resumes the game (ResumeGame).
	/// </summary>
	public void HideItemSelection()
	{
		itemUsePop.Hide();
	}
	
	private void ItemButtonClicked(ButtonClass button)
	{
		ShowItemSelection();
	}
	#endregion
	
	#region PopUpKeys
	/// <summary>
	/// Arrows, Select and the menu key move through the pause pop. The menu key goes back only
	/// when it is not also the Back key, which PausePop handles itself. The first key shows the
	/// focus and does nothing else.
	/// </summary>
	private void PausePopKeys()
	{
		Direction direction = MenuKeyDirection();
		bool select = keyManager.GetSelectDown();
		bool back = keyManager.ShowMenuKeyDown() && !keyManager.GetBackDown();
		
		if (direction == Direction.None && !select && !back)
		{
			return;
		}
		
		if (!keyManager.JoyPadEnabled)
		{
			pausePop.JoyPadAttached(true);
			return;
		}
		
		if (direction == Direction.Left)
		{
			pausePop.MenuLeft();
		}
		else if (direction == Direction.Right)
		{
			pausePop.MenuRight();
		}
		else if (direction == Direction.Up)
		{
			pausePop.MenuUp();
		}
		else if (direction == Direction.Down)
		{
			pausePop.MenuDown();
		}
		
		if (select)
		{
			pausePop.MenuSelect();
		}
		else if (back)
		{
			pausePop.MenuBack();
		}
	}
	
	/// <summary>
	/// Left and Right move between the result pop's buttons and Select presses one (or skips the
	/// counting); Back is ResultPop's own. The first key shows the focus.
	/// </summary>
	private void ResultPopKeys()
	{
		Direction direction = MenuKeyDirection();
		bool select = keyManager.GetSelectDown();
		
		if (direction == Direction.None && !select)
		{
			return;
		}
		
		if (!keyManager.JoyPadEnabled)
		{
			resultPop.JoyPadAttached(true);
			return;
		}
		
		if (direction == Direction.Left)
		{
			resultPop.MenuLeft();
		}
		else if (direction == Direction.Right)
		{
			resultPop.MenuRight();
		}
		
		if (select)
		{
			resultPop.MenuSelect();
		}
	}
	
	/// <summary>
	/// A direction button pressed this frame; with the pad, the stick or d-pad, repeating every
	/// MENU_REPEAT_DELAY real seconds while it is held.
	/// </summary>
	private Direction MenuKeyDirection()
	{
		if (keyManager.GetDirectionButtonDown(Direction.Left))
		{
			return Direction.Left;
		}
		if (keyManager.GetDirectionButtonDown(Direction.Right))
		{
			return Direction.Right;
		}
		if (keyManager.GetDirectionButtonDown(Direction.Up))
		{
			return Direction.Up;
		}
		if (keyManager.GetDirectionButtonDown(Direction.Down))
		{
			return Direction.Down;
		}
		
		if (!keyManager.joyPadEnabled)
		{
			return Direction.None;
		}
		
		Direction direction = keyManager.GetHorizontalInput();
		if (direction == Direction.None)
		{
			direction = keyManager.GetVerticalInput();
		}
		
		if (direction == Direction.None)
		{
			// Let go: the next push steps at once.
			nextMenuStepTime = 0f;
			return Direction.None;
		}
		if (Time.realtimeSinceStartup < nextMenuStepTime)
		{
			return Direction.None;
		}
		nextMenuStepTime = Time.realtimeSinceStartup + MENU_REPEAT_DELAY;
		return direction;
	}
	#endregion
}
