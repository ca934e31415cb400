/*
 * Persistent game-wide controller, reached through the static Instance property, that is found or
 * created on first access and kept across scene loads. Initialize loads saved prefs, applies the
 * stored language through Localization, then initializes SceneManager and SoundSystem. SceneLoaded
 * clears the initialized flag, so the next OnSceneEnter runs Initialize again. The Load and Return
 * methods only record the destination in sceneDetails, and ChangeSceneNow then loads the Loading
 * scene. The class also measures unscaled frame time, forwards save and load calls to
 * GamePlayerPrefs, and reacts to the store result for ad removal.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

/// <summary>
/// Main game manager.
/// This class is a singleton
/// </summary>
public class GameManager : MonoBehaviour
{
	
	private SceneManager sceneManager;
	private GameCamera gameCamera;
	
	private static GameManager instance;
	
	//Ads
	protected AdvertisementManager adManager;
	
	//Local variables
	private bool isInitialized;
	
	public Localization localization;
	
	private float timeNow, lastTime;
	
	private int serialKiller;
	
	public static readonly string LOADING_SCENE = "Loading";
	public static readonly string MAINMENU_SCENE = "MainMenu";
	public static readonly string LEVEL_TESTER = "Level_Tester";
	public static readonly int LEVEL_OFFSET = 4;

	/// <summary>
	/// Returns true only for the three movie scenes and the main menu; the Loading scene, the level
	/// tester and every Level_N scene give false.
	/// </summary>
	public static bool IsNotLevelScene(string name)
	{
		if (name == "Movie_1" || name == "Movie_2" || name == "Movie_3" || name == MAINMENU_SCENE)
		{
			return true;
		}
		return false;
	}
	
	public static bool HasInstance
	{
		get {
			return (instance != null);
		}
	}
	
	public static GameManager Instance 
	{
		get {
			
			// Outside play mode nothing is looked up or created, so editor code gets null.
			if (!Application.isPlaying)
				return null;
			
			if( instance == null ) 
			{
				// An instance already placed in a scene is reused without being initialized here;
				// only a newly created one is initialized, and a found one is initialized through
				// OnSceneEnter.
				instance = FindObjectOfType( typeof( GameManager ) ) as GameManager;
			    
				if( instance == null ) 
				{
					if (DebugType.Instantiate)
						Debug.Log("[GameManager] Create instance");
					GameObject managerObject = new GameObject("GameManager");
					instance = managerObject.AddComponent<GameManager>();
					instance.Initialize();	
				}
			}
			
			return instance;
		}
	}
	
	public void Initialize()
	{
		// Guard so repeated calls do nothing until SceneLoaded clears the flag.
		if( isInitialized == true ) 
	        return;
		
		DontDestroyOnLoad(this);
		
		if (GamePlayerPrefs.CheckVersion())
		{
			// Load data
			GamePlayerPrefs.LoadGamePlayerPrefs();
		}
		
		localization = Localization.Instance;
		localization.ChangeLanguage(GamePlayerPrefs.LanguageID);
		
		// Set before the SceneManager and SoundSystem calls below, so any call from them back into
		// Initialize or OnSceneEnter returns at once instead of recursing.
		isInitialized = true;
		
		sceneManager = SceneManager.Instance;
		if (sceneManager != null)
			sceneManager.Initialize();
		if (SoundSystem.Instance != null)
			SoundSystem.Instance.OnInitialize();
	}
	
	public void RequestBannerView()
	{
	}
	
	/// <summary>
	/// Invokes the given callback with false straight away; a null callback is allowed.
	/// </summary>
	public void RequestInterstitial(Action<bool> callback = null)
	{
		if (callback != null) callback(false);
	}
	
	public void SetBannerViewVisible(bool state)
	{
	}
	
	public void SetInterstitialVisible(bool state)
	{
	}
	
	public void DestroyBannerView()
	{
	}
	
	public void DestroyInterstitial()
	{
	}
	
	public void OnSceneEnter()
	{
		if (!isInitialized)
			Initialize();
	}
	
	
	#region LEVEL_EVENTS
	
	public void SceneLoaded()
	{
		// Clearing the flag makes the next OnSceneEnter rerun Initialize, reloading prefs and
		// reapplying the language.
		isInitialized = false;
	}
	
	/// <summary>
	/// Read-only description of where the next scene change goes; level and chapter ids stay -1,
	/// and the menu screen keeps its enum default, when a constructor does not set them.
	/// </summary>
	public class SceneDetails
	{
		private string targetScene;
		
		private int levelId = -1;
		private int chapterId = -1;
		
		Menu.MenuScreens menuScreen;
		
		public SceneDetails(string targetScene)
		{
			this.targetScene = targetScene;	
		}
		
		public SceneDetails(string targetScene, int levelId)
		{
			this.targetScene = targetScene;
			this.levelId = levelId;
		}
		
		public SceneDetails(string targetScene, Menu.MenuScreens menuScreen)
		{
			this.targetScene = targetScene;
			this.menuScreen = menuScreen;
		}
		
		public SceneDetails(string targetScene, Menu.MenuScreens menuScreen, int levelId, int chapterId)
		{
			this.targetScene = targetScene;
			this.menuScreen = menuScreen;
			this.levelId = levelId;
			this.chapterId = chapterId;
		}
		
		public string TargetScene
		{
			get {
				return targetScene;
			}
		}
		
		public int LevelId
		{
			get {
				return levelId;
			}
		}
		
		public int ChapterId
		{
			get {
				return chapterId;
			}
		}
		
		public Menu.MenuScreens MenuScreen
		{
			get {
				return menuScreen;
			}
		}
	}
	
	public SceneDetails sceneDetails;
	
	public void LoadLevel(int levelId)
	{
		// Level ids are zero-based: LoadLevel(0) targets scene Level_1 and stores LevelId 4,
		// because LEVEL_OFFSET is added.
		sceneDetails = new SceneDetails("Level_" + (levelId + 1), levelId + LEVEL_OFFSET);
	}
	
	public void LoadMovieScene(int movieId, int levelId)
	{
		
		// Keeps levelId unchanged, unlike LoadLevel; MovieScene later passes it to LoadLevel, so
		// LoadMovieScene(1, 2) leads to Movie_1 and then Level_3.
		sceneDetails = new SceneDetails(string.Format("Movie_{0}", movieId), levelId);
	}

	public void LoadMovieScene(int movieId, Menu.MenuScreens menuScreen)
	{
		sceneDetails = new SceneDetails(string.Format("Movie_{0}", movieId), menuScreen);
	}
	
	public void LoadLevelTester()
	{
		sceneDetails = new SceneDetails(LEVEL_TESTER);
	}	
	
	public void ReturnToMenu(Menu.MenuScreens menuScreen)
	{
		// SerialKiller goes back to 0 whenever play returns to the menu.
		SerialKiller = 0;
		sceneDetails = new SceneDetails(MAINMENU_SCENE, menuScreen);
	}
	
	public void ReturnToLevelSelection(int levelId, int chapterId)
	{
		SerialKiller = 0;
		sceneDetails = new SceneDetails(MAINMENU_SCENE, Menu.MenuScreens.LevelMenu, levelId, chapterId);
	}
	

	
	public void ChangeSceneNow()
	{
		// Restores normal time scale so a paused game does not carry a zero scale into the next
		// scene.
		Time.timeScale = 1f;
		SceneLoaded();
		// Only the Loading scene is loaded here; the real destination stays in sceneDetails.
		Application.LoadLevel(LOADING_SCENE);
	}
	
	void Update()
	{
		// Shifts the previous reading before taking a new one, so DeltaTime spans the last two
		// Update calls.
		lastTime = timeNow;
		timeNow = Time.realtimeSinceStartup;	
	}
	
	/// <summary>
	/// Real seconds between frames, unaffected by Time.timeScale; it is 0 before the first Update
	/// and the whole time since startup right after it.
	/// </summary>
	public float DeltaTime { get {
			return timeNow - lastTime;
		}
	}
	
	public int SerialKiller
	{
		get {
			return serialKiller;
		}
		set {
			serialKiller = value;
		}
	}
	
	
	#endregion
	
	//Data access methods
	public void LoadGameData()
	{
		GamePlayerPrefs.LoadGameData();
	}
	
	public void SaveGameData()
	{
		GamePlayerPrefs.CommitGameData();
	}
	
	public void LoadLevelData()
	{
		GamePlayerPrefs.LoadLevelData();
	}
	
	public void SaveLevelData()
	{
		GamePlayerPrefs.CommitLevelData();	
	}
	
	public int ControlType
	{
		get {
			return GamePlayerPrefs.ControlType;	
		}
	}
		
	public bool forceControl;
	
	//DELEGATES
	
	public void OnAdsRemoved(bool opStatus, bool state)
	{
		if (DebugType.Store)
			Debug.Log("OnAdsRemoved " + opStatus + " : " + state);
				
		// Nothing changes when the store operation failed, whatever state says.
		if (opStatus) // Yaay, operation status OK!
		{	
			// Store remembering state
			GamePlayerPrefs.IsFullVersion = state;
			
			// Call respond sequence
			
			//Change ad manager
			if (adManager != null)
				adManager.isFull = state;
			
			// Find all full depending game objects
			FullVersionVariablePosition[] objects = FindObjectsOfType<FullVersionVariablePosition>();
			// Each active FullVersionVariablePosition repositions itself for the new version
			// state.
			foreach (FullVersionVariablePosition obj in objects)
			{
				obj.AdjustPosition();
			}
			
			// Ads
			SetBannerViewVisible(!state);
			SetInterstitialVisible(!state);
			// Ad views are hidden first and, when the full version is now owned, also destroyed.
			if (state)
			{
				DestroyBannerView();
				DestroyInterstitial();
			}
		}
	}	
}
