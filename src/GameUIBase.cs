/*
 * Serves as the base MonoBehaviour for the game's UI layer. It holds references to the input
 * manager, key manager, top bar, pause pop and fade script, and it tracks the game state along
 * with the state before it. Which camera set TraceCollider traces through depends on whether input
 * is enabled, disabled or paused. Start hooks the fade-finish callback, sizes the screen,
 * initializes the bar and pause pop, picks the control type and sleep timeout, and loads language
 * sprites. FadeIn and FadeOut both disable input first, and only the end of a fade-in turns it
 * back on, through AfterFadeIn.
 */
using UnityEngine;

public class GameUIBase : MonoBehaviour
{
	[HideInInspector] public SceneManager sceneManager;
	
	public InputManager inputManager;
	public TopGUIBarBase topBar;
	
	public CameraData[] pauseCameraData;
	public CameraData[] inGameCameraData;
	/// <summary>
	/// DisableInput hands this array to TraceCollider, and OnResume compares against it by
	/// reference to tell whether input was detached.
	/// </summary>
	protected CameraData[] detachedCameraData = TraceCollider.NullCameraData;
	
	#region GUI_Elements
	protected SoundSystem soundSystem;
	public GameManager gameManager;
	
	public Camera thisCamera;
	public PausePop pausePop;
	public InputKeyManager keyManager;
	public Fade fadeScript;	
	#endregion
	
	protected GameState gameState = GameState.Init;
	public GameState GameState{
		get{ return gameState; }
		// Only this setter records prevGameState. Direct writes to gameState in Start and
		// TutorialHiden leave prevGameState unchanged.
		set{ 
			prevGameState = gameState;
			gameState = value;
		}
	}
	protected GameState prevGameState;

	/// <summary>
	/// Nothing is -1, so Quit is 0 and the other values count up from there.
	/// </summary>
	public enum WhatNext {Nothing = -1, Quit = 0, Restart, BackInTime, ChangeScene, ShowControls};
	public WhatNext whatNext = WhatNext.Nothing;
	
	protected bool inputEnabled = true;
	public bool isMiniGame;
	
	public SpriteTex[] langSpriteTex;
	
	protected Vector2 screenSize;
	public Vector2 ScreenSize{
		get{ return screenSize;}
	}
	
	protected virtual void Awake()
	{
		thisCamera.enabled = true;
	}

	public virtual bool CanShowPausePop()
	{	return false;
	}
	
	public virtual void JoyAttached(bool state)
	{
		// Here the control type comes from GamePlayerPrefs, while Start takes it from gameManager.
		inputManager.ChangeControl((ControlType)(GamePlayerPrefs.ControlType));
		if(pausePop.IsVisible){
			pausePop.JoyPadAttached(state);
		}
	}
	
	#region Multiton_Impl
	protected static GameUIBase instanceBase = null;
	public static GameUIBase Instance{
		get{ 
			// Unity's bool check treats a destroyed object as false, so after destruction the
			// scene is searched again. The first GameUIBase found is cached, and it may be a
			// subclass.
			if(!instanceBase){
				instanceBase = FindObjectOfType(typeof(GameUIBase)) as GameUIBase;
			}
			return instanceBase;
		} 
	}
	#endregion
	
	#region UnityEvents
	protected virtual void Start()
	{
		// isMiniGame is only ever set here and never cleared, so it keeps any value given in the
		// inspector.
		if(MiniSceneManager.Instance != null){
			isMiniGame = true;
		}
		
		Input.multiTouchEnabled = true;
		fadeScript.FadeFinished += OnFadeFinish;
		
		// The height is fixed at 30 units and the width is 30 times the aspect, capped at 53.333.
		// Example: aspect 4/3 gives 40, and aspect 2 gives 60, which is clamped to 53.333.
		screenSize = new Vector2(30f * GetComponent<Camera>().aspect, 30f);
		screenSize.x = Mathf.Clamp(screenSize.x, 0f, 53.333f);
		
		soundSystem = SoundSystem.Instance;
		gameManager = GameManager.Instance;
		
		topBar.Initialize();
		pausePop.Initialize();
		
		// This call depends on gameManager being assigned two lines above.
		inputManager.ChangeControl((ControlType)gameManager.ControlType);
		SetSleepTimeOut();
		
		if(langSpriteTex.Length > 0){
			UpdateLangSpriteTex();
		}

		// Writes the field directly, so prevGameState keeps whatever value it held before.
		gameState = GameState.Init;
	}
	
	public void SetSleepTimeOut()
	{
		// Control type 2 keeps the screen awake, and every other value falls back to the system
		// setting.
		if(gameManager.ControlType == 2){
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} 
		else {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}	
	}
	
	private void UpdateLangSpriteTex()
	{
		// Drops the first character of the localization suffix and uses the rest as the resource
		// name under Languages/.
		string language = Localization.current.suffix.Substring(1, Localization.current.suffix.Length - 1);
		
		// Clears the texture from the first entry's shared material before UnloadUnusedAssets, so
		// the previous texture is no longer referenced. Every renderer that uses this material
		// changes along with it.
		langSpriteTex[0].renderer.sharedMaterial.mainTexture = null;
		Resources.UnloadUnusedAssets();
		
		Texture tex = Resources.Load(string.Format("Languages/{0}", language), typeof(Texture)) as Texture;
		
		// When the texture is missing, the method returns with the material's texture still null
		// from the line above.
		if(tex == null){
			if(DebugType.Exception) UnityEngine.Debug.LogWarning("Lang texture not found! " + language);
			return;
		} else {
			langSpriteTex[0].renderer.sharedMaterial.mainTexture = tex;
		}
		
		// Uses the same path as the texture load and differs only in the requested type.
		SpriteAsset sa = Resources.Load(string.Format("Languages/{0}", language), typeof(SpriteAsset)) as SpriteAsset;
		
		if(sa == null){
			if(DebugType.Exception) UnityEngine.Debug.LogWarning("Lang spriteAsset not found! " + language);
			return;
		}
		
		// Every entry gets the sprite asset, but only entries whose name is found in it change
		// frame.
		for(int i = 0; i < langSpriteTex.Length; i++){
			langSpriteTex[i].spriteAsset = sa;
			int index = sa.FindSpriteIndexByName(langSpriteTex[i].name);
			if(index >= 0){
				langSpriteTex[i].frameIdx = -1;
				langSpriteTex[i].ChangeFrame(index, true);
			}
		}
	}
	/// <summary>
	/// Returns true when controls were explicitly requested. For a bonus level, i starts at
	/// BonusLevelType(levelId) and steps by 12 up to LEVELS_COUNT (e.g. 3, 15, 27…), and the method
	/// returns false at the first match. For any other level, it returns true if some earlier
	/// non-bonus level has a tutorial and is not yet finished. The level array is indexed from 0,
	/// while IsBonusLevel receives i + 1.
	/// </summary>
	protected bool NeedTutorialShow(int levelId)
	{
		if(whatNext == WhatNext.ShowControls){
			return true;
		}
		
		if(Tutorial.IsBonusLevel(levelId)){
			for(int i = Tutorial.BonusLevelType(levelId); i < GamePlayerPrefs.LEVELS_COUNT + 1; i = i + 12){
				if(GamePlayerPrefs.level[Tutorial.BonusLevelType(i + 1)].tutorialId > -1 
				&& GamePlayerPrefs.level[i].isFinished){
					return false;
				}
			}
			return true;
		} else {
			for(int i = 0; i < levelId; i++){
				if(GamePlayerPrefs.level[i].tutorialId > -1 && !GamePlayerPrefs.level[i].isFinished && !Tutorial.IsBonusLevel(i + 1)){
					return true;
				}
			}
		}
		return false;
	}
	
	protected virtual void Update()
	{
	}
	#endregion
	
	#region FadeEffect
	public void FadeOut()
	{
		// Input is disabled before the fade starts. OnFadeFinish here only handles FadeIn, so
		// after a fade-out the base class does not turn input back on.
		DisableInput();
		fadeScript.StartFade(FadeType.FadeOut, 1f);
	}
	public void FadeIn()
	{
		DisableInput();
		fadeScript.StartFade(FadeType.FadeIn, 1f);
	}
	public virtual void FadeColor(FadeType fadeType)
	{
	}
	protected virtual void OnFadeFinish(FadeType fadeType)
	{
		if(fadeType == FadeType.FadeIn){
			AfterFadeIn();
		}
	}
	protected virtual void AfterFadeIn()
	{
		EnableInput();
	}
	#endregion
	
	#region GUIEvents
	public virtual void RestartGame()
	{
	}
	public virtual void RespawnGame()
	{
	}
	public virtual void ResumeGame()
	{
	}
	public void ChangeScene()
	{
		// The pending action stays in whatNext while the fade-out runs.
		whatNext = WhatNext.ChangeScene;
		FadeOut();
	}
	#endregion
	
	#region IO_Methods
	public bool InputEnabled{
		get{ return inputEnabled;}
	}
	public virtual void DisableInput() 
	{ 
		if(DebugType.Input) UnityEngine.Debug.Log("[GameUI] DisableInput()");
		
		// Turns off the input manager and the key manager and clears held keys, then sets
		// TraceCollider to the detached camera set.
		inputManager.DisableInput();
		keyManager.InputState(false);
		keyManager.ResetInput();
		
		inputEnabled = false;
		
		TraceCollider.Instance.cameras = detachedCameraData;
	}
	
	/// <summary>
	/// Works like DisableInput but leaves inputEnabled unchanged and traces through the pause
	/// cameras instead of the detached set.
	/// </summary>
	public virtual void DisableInGameClick()
	{ 
		inputManager.DisableInput();
		keyManager.InputState(false);
		keyManager.ResetInput();
		
		TraceCollider.Instance.cameras = pauseCameraData;
	}
	
	public virtual void EnableInput() 
	{ 
		if(DebugType.Input) UnityEngine.Debug.Log("[GameUI] EnableInput()");
		
		inputManager.EnableInput();
		// Resets the control state right after enabling it, so no state left over from before the
		// disable carries in.
		inputManager.ResetControl();
		
		keyManager.InputState(true);
		keyManager.ResetInput();
		
		inputEnabled = true;
		
		TraceCollider.Instance.cameras = inGameCameraData;
	}
	#endregion
		
	#region PauseMechanism
	/// <summary>
	/// Differs from PauseTime only by also switching TraceCollider to the pause cameras.
	/// </summary>
	public virtual void OnPause() 
	{
		TraceCollider.Instance.cameras = pauseCameraData;
		Time.timeScale = 0f;
		soundSystem.PauseSFX();
	}
	public virtual void PauseTime() 
	{
		Time.timeScale = 0f;
		soundSystem.PauseSFX();
	}
	public virtual void ResumeTime()
	{
		Time.timeScale = 1f;
		soundSystem.Resume();
	}
	#endregion
	
	public virtual void OnResume() 
	{
		// A reference comparison: if DisableInput detached the cameras, resuming keeps them
		// detached; otherwise the in-game cameras come back.
		if(TraceCollider.Instance.cameras != detachedCameraData) {
			TraceCollider.Instance.cameras = inGameCameraData;
		}		
		
		Time.timeScale = 1f;
		soundSystem.Resume();
	}
	public virtual void ShowPausePop()
	{
	}
	
	#region Tutorial
	public bool HasTutorial{
		get{ return tutorial != null;}
	}
	
	public bool IsPlayingTutorial{
		get{ 
			if(tutorial != null){
				return tutorial.IsPlaing;
			}
			return false;
		}
	}
	
	protected Tutorial InstantiateTutorial()
	{
		// Loads the tutorial prefab from Resources, instantiates it, and returns its Tutorial
		// component, or null when the object is null.
		GameObject tutorialObj = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial") as GameObject) as GameObject;
		
		if(tutorialObj != null){
			return tutorialObj.GetComponent<Tutorial>();
		}
		return null;
	}
	
	public void TutorialShow()
	{
		if(!HasTutorial){
			TutorialHiden();
			return;
		}
		// The tutorial is shown only if it has at least one object. The field is then cleared, so
		// HasTutorial turns false and TutorialReset does nothing afterwards.
		if(tutorial.tutorialObj.Count > 0){
			DisableInGameClick();
			tutorial.Show();
			tutorial = null;
		} else {
			TutorialHiden();
		}
	}
	
	public void TutorialHiden()
	{
		EnableInput();
		
		topBar.FallDown();
		// Sets Waiting directly, without going through the setter that records the previous state.
		gameState = GameState.Waiting;
	}
	
	public void TutorialReset()
	{
		if(HasTutorial){
			tutorial.Restart();
		}
	}
	#endregion
	
	protected Tutorial tutorial;
}
