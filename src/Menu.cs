using UnityEngine;
using System.Collections;

/// <summary>
/// Owner of the main-menu scene: holds the pages (MenuScreen subclasses), switches between them,
/// turns menu input on and off, forwards the menu keys to the page shown and starts the scene
/// changes to levels and movies.
/// </summary>
public class Menu : MonoBehaviour
{
	/// <summary>
	/// None means "no screen" (the default of GameManager.SceneDetails); the others are the pages.
	/// </summary>
	public enum MenuScreens
	{
		None,
		MainMenu,
		ChapterMenu,
		LevelMenu,
		OptionsMenu,
		CreditsMenu,
		HelpMenu,
		ItemsShopMenu
	}
	
	/// <summary>
	/// Seconds between two steps while a direction is held, the same 0.3 s as MenuScreen.InputDelay.
	/// </summary>
	public static readonly float REPEAT_DELAY = 0.3f;
	
	public InputKeyManager keyManager;
	[HideInInspector]
	public SoundSystem soundSystem;
	
	/// <summary>
	/// The full-screen fade handed to the pages (fade-in on the first page, fade-out before a scene
	/// change).
	/// </summary>
	public Fade fade;
	/// <summary>
	/// The dimming behind popups; PopUp fades it with FadeOut(4f)/FadeIn(4f).
	/// </summary>
	public Fade halfFade;
	
	/// <summary>
	/// Camera set given to TraceCollider while menu input is on.
	/// </summary>
	public CameraData[] menuCameraData;
	private CameraData[] detachedCameraData = TraceCollider.NullCameraData;
	
	public MainMenu mainMenu;
	public ChapterMenu chapterMenu;
	public LevelMenu levelMenu;
	public OptionsMenu optionsMenu;
	public CreditsMenu creditsMenu;
	public HelpMenu helpMenu;
	public ItemsShopMenu itemsShopMenu;
	
	/// <summary>
	/// Zero-based chapter shown by LevelMenu; ChapterMenu sets it before switching there.
	/// </summary>
	[HideInInspector]
	public int chapterId;
	
	private MenuScreen currentScreen;
	private MenuScreens current = MenuScreens.None;
	private MenuScreens switchScreen = MenuScreens.None;
	
	private bool inputEnabled = true;
	private Direction keyDirection = Direction.None;
	private Direction lastDirection = Direction.None;
	private float repeatTime;
	
	void Start()
	{
		GameManager.Instance.OnSceneEnter();
		soundSystem = SoundSystem.Instance;
		
		MenuScreen[] screens = {mainMenu, chapterMenu, levelMenu, optionsMenu, creditsMenu, helpMenu, itemsShopMenu};
		for(int i=0; i<screens.Length; i++)
		{
			screens[i].ConnectButtons();
			screens[i].gameObject.SetActive(false);
		}
		
		keyManager.JoyAttachedEvent += new JoyAttached(OnJoyAttached);
		
		// Coming back from a level, GameManager says which page to open (LevelMenu with the
		// chapter of that level); LevelMenu reads the level itself and clears sceneDetails.
		MenuScreens startScreen = MenuScreens.MainMenu;
		GameManager.SceneDetails details = GameManager.Instance.sceneDetails;
		if(details != null && details.MenuScreen != MenuScreens.None)
		{
			startScreen = details.MenuScreen;
			if(details.ChapterId != -1)
				chapterId = details.ChapterId;
		}
		
		// The first page fades in; MenuScreen keeps input off until the fade has finished.
		Enter(startScreen, true);
	}
	
	#region screens
	
	/// <summary>
	/// The page shown (None before the first one opens).
	/// </summary>
	public MenuScreens CurrentScreen
	{
		get
		{
			return current;
		}
	}
	
	MenuScreen GetScreen(MenuScreens screen)
	{
		switch(screen)
		{
			case MenuScreens.ChapterMenu:
				return chapterMenu;
			case MenuScreens.LevelMenu:
				return levelMenu;
			case MenuScreens.OptionsMenu:
				return optionsMenu;
			case MenuScreens.CreditsMenu:
				return creditsMenu;
			case MenuScreens.HelpMenu:
				return helpMenu;
			case MenuScreens.ItemsShopMenu:
				return itemsShopMenu;
			default:
				return mainMenu;
		}
	}
	
	void Enter(MenuScreens screen, bool fading)
	{
		if (DebugType.Menu) Debug.Log("[Menu] Enter " + screen);
		
		current = screen;
		currentScreen = GetScreen(current);
		currentScreen.OnEnter(this, fade, fading);
		
		if(!fading)
			EnableInput();
		
		// Pages open without focus; with a pad (or arrow navigation) on, the page puts its focus
		// back at once instead of waiting for the next attach.
		currentScreen.JoyPadAttached(keyManager.JoyPadEnabled);
	}
	
	public void SwitchTo(MenuScreens screen)
	{
		currentScreen.OnExit();
		
		Enter(screen, false);
	}
	
	/// <summary>
	/// Input goes off at once, and the page changes after delay seconds of real time (the button
	/// flash).
	/// </summary>
	public void SwitchToAfter(MenuScreens screen, float delay)
	{
		DisableInput();
		switchScreen = screen;
		StopCoroutine("SwitchAfter");
		StartCoroutine("SwitchAfter", delay);
	}
	
	IEnumerator SwitchAfter(float delay)
	{
		float switchTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < switchTime)
		{
			yield return null;
		}
		SwitchTo(switchScreen);
	}
	
	void OnJoyAttached(bool state)
	{
		currentScreen.JoyPadAttached(state);
	}
	
	#endregion
	
	#region input
	
	public void DisableInput()
	{
		if (DebugType.Menu) Debug.Log("[Menu] DisableInput()");
		
		inputEnabled = false;
		keyManager.InputState(false);
		keyManager.ResetInput();
		
		TraceCollider.Instance.cameras = detachedCameraData;
	}
	
	public void EnableInput()
	{
		if (DebugType.Menu) Debug.Log("[Menu] EnableInput()");
		
		inputEnabled = true;
		keyManager.InputState(true);
		keyManager.ResetInput();
		
		// A key released while input was off never reports its release, so the held direction is
		// dropped here.
		keyDirection = Direction.None;
		lastDirection = Direction.None;
		
		TraceCollider.Instance.cameras = menuCameraData;
	}
	
	void Update()
	{
		if(!inputEnabled)
			return;
		
		// A held direction steps once, then again every REPEAT_DELAY seconds.
		Direction direction = HeldDirection();
		if(direction == Direction.None)
		{
			lastDirection = Direction.None;
		}
		else if(direction != lastDirection || Time.realtimeSinceStartup >= repeatTime)
		{
			lastDirection = direction;
			repeatTime = Time.realtimeSinceStartup + REPEAT_DELAY;
			SendToScreen(DirectionMessage(direction));
			return;
		}
		
		if(keyManager.GetSelectDown())
		{
			SendToScreen("MenuSelect");
		}
		// MenuScreen.Update already answers Escape, so only the pad's Back buttons are passed on.
		else if(keyManager.GetBackDown() && !Input.GetKeyDown(KeyCode.Escape))
		{
			SendToScreen("MenuBack");
		}
		else if(Input.GetKeyDown(KeyCode.Y))
		{
			SendToScreen("MenuYes");
		}
		else if(Input.GetKeyDown(KeyCode.N))
		{
			SendToScreen("MenuNo");
		}
	}
	
	/// <summary>
	/// Keyboard: a pressed direction button holds until its release. Pad: the stick or d-pad,
	/// horizontal first.
	/// </summary>
	Direction HeldDirection()
	{
		Direction pressed = Direction.None;
		for(int i=0; i<4; i++)
		{
			if(keyManager.GetDirectionButtonDown((Direction)i))
				pressed = (Direction)i;
		}
		
		if(pressed != Direction.None)
			keyDirection = pressed;
		
		if(keyDirection != Direction.None && keyManager.GetDirectionButtonUp(keyDirection))
			keyDirection = Direction.None;
		
		// A press and release in the same frame still counts as one step.
		if(pressed != Direction.None)
			return pressed;
		
		if(keyDirection != Direction.None)
			return keyDirection;
		
		if(keyManager.joyPadEnabled)
		{
			Direction padDirection = keyManager.GetHorizontalInput();
			if(padDirection == Direction.None)
				padDirection = keyManager.GetVerticalInput();
			return padDirection;
		}
		
		return Direction.None;
	}
	
	string DirectionMessage(Direction direction)
	{
		switch(direction)
		{
			case Direction.Left:
				return "MenuLeft";
			case Direction.Right:
				return "MenuRight";
			case Direction.Up:
				return "MenuUp";
			default:
				return "MenuDown";
		}
	}
	
	/// <summary>
	/// The Menu* handlers are protected in MenuScreen, so they are reached by message.
	/// </summary>
	void SendToScreen(string message)
	{
		if (DebugType.Menu) Debug.Log("[Menu] " + message);
		
		currentScreen.SendMessage(message);
	}
	
	#endregion
	
	#region scene change
	
	/// <summary>
	/// levelId is the zero-based global level id.
	/// </summary>
	public void LoadLevel(int levelId)
	{
		GameManager.Instance.LoadLevel(levelId);
		ChangeScene();
	}
	
	/// <summary>
	/// Plays the movie of the level's chapter (Movie_1..3) first. The plain level id is stored:
	/// MovieScene passes sceneDetails.LevelId to GameManager.LoadLevel, which adds the offset.
	/// </summary>
	public void LoadMovie(int levelId)
	{
		GameManager.Instance.LoadMovieScene(GamePlayerPrefs.ChapterId(levelId) + 1, levelId);
		ChangeScene();
	}
	
	void ChangeScene()
	{
		DisableInput();
		fade.FadeFinished += new FadeFinishedEventHandler(FadeFinished);
		fade.FadeOut(1f);
	}
	
	void FadeFinished(FadeType fadeType)
	{
		if(fadeType != FadeType.FadeOut)
			return;
		
		fade.FadeFinished -= new FadeFinishedEventHandler(FadeFinished);
		GameManager.Instance.ChangeSceneNow();
	}
	
	public void ExitGame()
	{
		if (DebugType.Menu) Debug.Log("[Menu] ExitGame()");
		
		Application.Quit();
	}
	
	#endregion
	
	#region language
	
	public void ChangeLanguage(int languageId)
	{
		Localization.Instance.ChangeLanguage(languageId);
	}
	
	#endregion
}
