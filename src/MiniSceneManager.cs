/*
 * Scene controller for a chapter mini-game, found through the static Instance. Awake loads a copy
 * of the level's PathAsset. Start wires sounds and cameras, tells GameManager the scene began and
 * fades in. InitGame shows the tutorial at most once and starts MiniGameBase. Pause, resume and
 * restart switch gameState, the top bar and the popups, and OnFadeFinish completes a restart or
 * scene change when the fade-out ends.
 */
using UnityEngine;

public class MiniSceneManager : GameUIBase
{
	protected static MiniSceneManager instanceBase = null;
	
	public ResultPopMini resultPop;
	public SpriteText goCounter;
		
	/// <summary>
	/// Indexed by chapterId - 1; {0} takes the lower-cased scene name.
	/// </summary>
	public static readonly string[] pathDir =
	{
		"PathAssets/Chapter_1/{0}",
		"PathAssets/Chapter_2/{0}",
		"PathAssets/Chapter_3/{0}"
	};	
	
	protected bool isFull;

	// ----
	protected Animation anim;
	protected float height;
	// ----
	
	public Camera cam;
	
	// ==================================================================================================================
	// Get current path
	// ==================================================================================================================
	PathAsset path;	
			
	public PathAsset RobalPath {
		get {
			return path;
		}
	}
	
	// ==================================================================================================================
	// Property determine current level's id
	// ==================================================================================================================
	public int LevelId {
		get {
			// Path assets count levels from 1, so levelId 5 gives LevelId 4.
			return RobalPath.levelId - 1;
		}

	}
	
	
	public override bool CanShowPausePop() 
	{
		// Pausing is refused while either popup is up or the game is waiting.
		if (pausePop.IsVisible || resultPop.IsVisible || gameState == GameState.Waiting)
		{
			return false;
		} else {
			return true;
		}
	}
	
	// ==================================================================================================================
	// All initialization goes here
	// ==================================================================================================================
	protected override void Start()
	{
		SoundPlayer[] soundPlayers = Object.FindObjectsOfType<SoundPlayer>();
		SoundSystem ss = gameObject.GetComponent<SoundSystem>();
		// dynamicSounds is resized to the number of SoundPlayer objects found and then filled with
		// them; a SoundSystem must sit on this GameObject.
		System.Array.Resize<SoundPlayer>(ref ss.dynamicSounds, soundPlayers.Length);
		
		for (int i = 0; i < soundPlayers.Length; i++)
		{
			ss.dynamicSounds[i] = soundPlayers[i];
		}
		
		// Assign camera data
		inGameCameraData[1].camera = GameObject.Find("KAMERA").GetComponent<Camera>();
		// Slots 1 and 2 come from scene objects found by name, KAMERA above and MovieScene here,
		// and each needs a Camera component.
		inGameCameraData[2].camera = GameObject.Find("MovieScene").GetComponent<Camera>();
		
		GameManager.Instance.OnSceneEnter();
		
		FadeIn();
		
		isFull = GamePlayerPrefs.IsFullVersion;
		
		// The full version needs no offset; otherwise LateUpdate lowers the transform by 3.5
		// units.
		if (isFull)
			height = 0f;
		else
			height = 3.5f;
		
		anim = tr.animation;
		
		base.Start();
	}
	
	// ==================================================================================================================
	// Lower the camera when level ins't fullversion
	// ==================================================================================================================
	protected void LateUpdate()
	{
		// Applies the offset on each frame the animation plays and on the first frame after it
		// stops.
		if (anim.isPlaying || wasPlaying)
			if (!isFull)
			{
				Vector3 pos = tr.localPosition;
				pos.y -= height;
				tr.localPosition = pos;
			}
		
		wasPlaying = anim.isPlaying;
	}
	
	public void InitGame()
	{
		FadeIn();
		
		tutorial = null;
		
		// blocktutorial is set after the first pass, so a restart that calls InitGame again shows
		// no tutorial.
		if (!blocktutorial)
		{
			if (NeedTutorialShow(RobalPath.levelId))
			{
				tutorial = InstantiateTutorial();
				if (tutorial != null)
				{
					tutorial.Initialize(RobalPath.levelId);
					tutorial.Show();
				}		
			}
			
			blocktutorial = true;
		}
		
		MiniGameBase.instance.InitGame();
		
		isPlayingIntro = false;
		
		// Called by name, so renaming InokeRaiseUp breaks the call without a compile error; the
		// 0.01 s delay moves the top bar choice to a later frame.
		Invoke("InokeRaiseUp", 0.01f); 
	}
	
	void InokeRaiseUp()
	{
		if (MiniSceneManager.Instance.HasTutorial)
		{
			topBar.RiseUp();
		} else {
			topBar.FallDown();
		}
	}
	
	public bool IsPlayingIntro {
		get {
			return isPlayingIntro;	
		}
	}
	
	public static MiniSceneManager Instance {
		get {
			if (instanceBase == null) {
				instanceBase = FindObjectOfType(typeof(MiniSceneManager)) as MiniSceneManager;
			}
			return instanceBase;   
		}
	}
	
	public Transform tr;
	protected bool wasPlaying;	
	
	private bool blocktutorial;
	private bool isPlayingIntro = true;
	
	public int chapterId = -1;
	
	protected override void Awake()
	{		
		base.Awake();
		
		if (chapterId <= 0 || chapterId > 3)
		{
			if (DebugType.Instantiate)
				Debug.LogError("[SceneManager] Invalid chapterId! " + chapterId);
		}
		
		// chapterId must be 1 to 3; the log appears only with DebugType.Instantiate, and loading
		// goes on regardless. Chapter 2 in scene Level_5 loads PathAssets/Chapter_2/level_5, and
		// Instantiate keeps edits off the shared asset.
		path = Instantiate(Resources.Load(string.Format(pathDir[chapterId - 1], Application.loadedLevelName.ToLower()))) as PathAsset;
	}
		
	public void ShowResultPop()
	{
		resultPop.Show();
	}
	
	public override void ShowPausePop()
	{
		gameState = GameState.Pause;
		OnPause();
		
		topBar.RiseUp();
		
		pausePop.Show();
	}	
	
	public override void ResumeGame()
	{
		EnableInput();
		
		gameState = GameState.Playing;
		
		topBar.FallDown();	
		
		inputManager.ResetControl();
		
		MiniGameBase.instance.player.connectControler();
		
		OnResume();
	}
	
	public override void RestartGame()
	{
		base.RestartGame();
		
		// The actual reset waits for the fade-out, when OnFadeFinish performs it.
		whatNext = WhatNext.Restart;
		FadeOut();
	}
	
	// ==================================================================================================================
	// FadeEvent
	// ==================================================================================================================
	protected override void OnFadeFinish(FadeType fadeType) {
		if (fadeType == FadeType.FadeOut)
		{
			if (whatNext == WhatNext.ChangeScene)
			{
				gameManager.ChangeSceneNow();	
			} else if (whatNext == WhatNext.Restart)
			{
				// Restart path: sounds reset, popups hidden, game resumed, then InitGame fades
				// back in.
				soundSystem.SfxAndMusicOne();
				
				pausePop.Hidden();
				resultPop.Hidden();
				
				OnResume();
				
				InitGame();
			}
		}	
		
		if (fadeType == FadeType.FadeIn)
		{
			AfterFadeIn();
		}
	}
}
