using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of a worm level scene: loads the level's path, builds the tiles, sets up the move
/// history, the worm, the camera and the colour fade, steers the worm from the input, and answers
/// the level events (items on nodes, walls, the exit, the finish). GameUI is the UI half of the
/// level; MiniSceneManager is this class's twin for the mini-game levels.
/// </summary>
public class SceneManager : MonoBehaviour
{
	private static SceneManager instance;
	
	/// <summary>
	/// Set in Awake of a level scene. Outside a level scene it is null, or a destroyed (Unity-null)
	/// manager once its scene has been unloaded, so callers test it with != null.
	/// </summary>
	public static SceneManager Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// 1 to 3; picks the path folder, the background and the chapter-3 tile variants.
	/// </summary>
	public int chapterId = -1;
	/// <summary>
	/// Length of the worm at the start, head and tail included. Robal needs at least 5: the crash
	/// only offers the respawn once its fourth body node has crashed.
	/// </summary>
	public int startLength = 5;
	
	public LevelLoader levelLoader;
	public MovementManager moveManager;
	public RobalNodeFactory nodeFactory;
	public InputManager inputManager;
	public Robal robal;
	public GameCamera gameCamera;
	public ColorFade colorFade;
	public ResultPop resultPop;
	/// <summary>
	/// The exit's animation: its default clip played forward opens the exit, backward closes it.
	/// </summary>
	public Animation exitAnimation;
	
	/// <summary>
	/// Both lists are created and filled by LevelLoader.LoadLevel.
	/// </summary>
	[HideInInspector] public List<Tile> tiles;
	[HideInInspector] public List<Material> fadeMaterials;
	
	[HideInInspector] public bool exitOpen;
	
	private PathAsset path;
	private RobalMovingState robalState = RobalMovingState.Standing;
	private int timerUseCount;
	private bool wasRestarted;
	private bool isInitialized;
	private bool isFinished;
	
	// ==================================================================================================================
	// Properties
	// ==================================================================================================================
	/// <summary>
	/// This scene's own copy of the path asset; Robal, MovementManager and the hammer change it
	/// while playing.
	/// </summary>
	public PathAsset RobalPath {
		get {
			return path;
		}
	}
	
	/// <summary>
	/// Zero-based global level id; the asset's levelId is one-based.
	/// </summary>
	public int LevelId {
		get {
			return RobalPath.levelId - 1;
		}
	}
	
	public Robal RobalMain {
		get {
			return robal;
		}
	}
	
	public GameCamera GameCamera {
		get {
			return gameCamera;
		}
	}
	
	/// <summary>
	/// Robal reports every change of its movement here. Each rewind starts with Robal.PrepareReplay
	/// switching to Replay, and a rewind is what an hourglass buys, so entering Replay counts one
	/// use of the timer.
	/// </summary>
	public RobalMovingState RobalState {
		get {
			return robalState;
		}
		set {
			if (value == RobalMovingState.Replay && robalState != RobalMovingState.Replay) {
				timerUseCount++;
			}
			robalState = value;
		}
	}
	
	/// <summary>
	/// Hourglass rewinds in this run; ResultPop gives the "no timer" mark when it is 0.
	/// </summary>
	public int TimerUseCount {
		get {
			return timerUseCount;
		}
	}
	
	/// <summary>
	/// True once the level has been restarted in place; ResultPop then resets the run of clears
	/// without a restart (GameManager.SerialKiller).
	/// </summary>
	public bool WasRestarted {
		get {
			return wasRestarted;
		}
	}
	
	/// <summary>
	/// World size of the level's tile bounds, 10 units per tile in x and 14.14 in z, as GameCamera
	/// measures them.
	/// </summary>
	private Vector2 LevelSize {
		get {
			return new Vector2((path.max_x - path.min_x + 1) * 10f, (path.max_y - path.min_y + 1) * 14.14f);
		}
	}
	
	// ==================================================================================================================
	// Unity events
	// ==================================================================================================================
	private void Awake()
	{
		instance = this;
		
		LoadPath();
		
		// GameUI and its top bar read the level through GameUIBase.sceneManager from their Start.
		GameUIBase.Instance.sceneManager = this;
	}
	
	/// <summary>
	/// GameManager.OnSceneEnter runs GameManager.Initialize once per scene, which calls back
	/// Initialize.
	/// </summary>
	private void Start()
	{
		GameManager.Instance.OnSceneEnter();
	}
	
	/// <summary>
	/// Steers the worm while the level waits for its first move or is being played. Standing, a
	/// valid direction starts it walking; walking, a turn pressed just after a crossing is still
	/// taken from the node the head has left (a late turn, once per step). The turns at each node
	/// are Robal's own, through InputDirection.
	/// </summary>
	private void Update()
	{
		if (!isInitialized || isFinished) {
			return;
		}
		
		GameState gameState = GameUIBase.Instance.GameState;
		if (gameState != GameState.Waiting && gameState != GameState.Playing) {
			return;
		}
		
		// A direction key is handed to the current control as a tap on the on-screen pad would be:
		// it stays the wanted direction until the worm can take it (or the control drops it).
		Direction key = KeyDirection();
		if (key != Direction.None) {
			inputManager.currentControl.InputDirection = key;
			robal.ResetDirectionBuffor();
		}
		
		Direction direction = InputDirection();
		if (direction == Direction.None) {
			return;
		}
		
		if (robalState == RobalMovingState.Standing) {
			if (robal.CheckDirection(direction, true)) {
				// The first move starts the level clock (TopGUIBarBase counts only while Playing).
				if (gameState != GameState.Playing) {
					GameUIBase.Instance.GameState = GameState.Playing;
				}
				robal.RobalWalking(direction, true);
			}
		} else if (robalState == RobalMovingState.Walking) {
			if (direction != robal.CurrDirection && robal.CanMakeLateTurn() && robal.CheckPrevDirection(direction)) {
				robal.RobalLateTurn(direction);
			}
		}
	}
	
	// ==================================================================================================================
	// Level set-up
	// ==================================================================================================================
	/// <summary>
	/// Builds the level: tiles, move history and balls, the worm (its body nodes come from
	/// nodeFactory), the camera following the head, and the colour fade. Robal then drops the
	/// tiles in and bounces the worm (Robal.SetUpScene).
	/// </summary>
	public void Initialize()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Initialize level " + LevelId);
		
		levelLoader.LoadLevel();
		
		// The shared movement clock is static: a level left while the worm walked would start it walking.
		AnimationEvaluate.IsMoving(false, 1);
		
		moveManager.Initialize();
		// MovementManager.BackUpMove reads the worm, and Robal.Initialize backs up the first moves.
		moveManager.SetRobal(robal);
		
		StartLevel();
		
		gameCamera.Initialize(LevelSize);
		gameCamera.SetFollowTarget(robal.Head.move_Transform, robal.Head.transform);
		
		// ColorFade reads the background made by GameCamera.Initialize.
		colorFade.Initialize();
		
		isInitialized = true;
	}
	
	/// <summary>
	/// Restarts the level in place, for GameUI once its fade out has covered the screen: a fresh
	/// copy of the path, walls and exit back, balls and move history reset, the worm rebuilt at the
	/// start. The result of this run then counts as restarted.
	/// </summary>
	public void RestartLevel()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Restart level " + LevelId);
		
		wasRestarted = true;
		
		ClearRobal();
		
		for (int i = 0; i < path.wallNode.Count; i++) {
			SetWallVisible(path.wallNode[i], true);
		}
		
		// The played copy has broken walls and a lowered ball requirement, so a new copy is taken.
		LoadPath();
		
		// OnRestart re-reads RobalPath in MovementManager.Initialize.
		moveManager.OnRestart();
		
		StartLevel();
		
		gameCamera.SetFollowTarget(robal.Head.move_Transform, robal.Head.transform);
		colorFade.Initialize();
		inputManager.ResetControl();
	}
	
	/// <summary>
	/// Instantiate makes a copy, so changes to the path do not touch the loaded resource.
	/// </summary>
	private void LoadPath()
	{
		path = Instantiate(Resources.Load(string.Format(MiniSceneManager.pathDir[chapterId - 1], Application.loadedLevelName.ToLower()))) as PathAsset;
	}
	
	/// <summary>
	/// What the first start and a restart share: a closed exit, no timer used, and the worm put on
	/// the start node.
	/// </summary>
	private void StartLevel()
	{
		isFinished = false;
		timerUseCount = 0;
		
		exitOpen = false;
		exitAnimation.Stop();
		exitAnimation.gameObject.SampleAnimation(exitAnimation.clip, 0f);
		
		RobalState = RobalMovingState.Standing;
		robal.Initialize(path, path.startNodeId, startLength, this);
	}
	
	/// <summary>
	/// Takes the worm apart for a restart: its coroutines and the shared movement clock stop, the
	/// body nodes go back to the factory and the tail is destroyed (Robal.Initialize makes a new
	/// one).
	/// </summary>
	private void ClearRobal()
	{
		robal.StopCoroutine("Explode");
		robal.StopCoroutine("ExplodeReverse");
		robal.StopCoroutine("ShoeBounce");
		
		AnimationEvaluate.ClearLists();
		AnimationEvaluate.IsMoving(false, 1);
		
		for (int i = robal.RobalNode.Count - 1; i >= 0; i--) {
			robal.RemoveRobalNode(i);
		}
		
		Destroy(robal.robalEnd.gameObject);
	}
	
	// ==================================================================================================================
	// Input
	// ==================================================================================================================
	public Direction InputDirection()
	{
		return inputManager.InputDirection();
	}
	
	/// <summary>
	/// The Left/Right/Up/Down buttons pressed this frame, else an arrow key held (InputKeyManager
	/// answers None while its input is off).
	/// </summary>
	private Direction KeyDirection()
	{
		InputKeyManager keyManager = GameUIBase.Instance.keyManager;
		for (Direction d = Direction.Left; d <= Direction.Down; d++) {
			if (keyManager.GetDirectionButtonDown(d)) {
				return d;
			}
		}
		Direction arrow = keyManager.GetArrowHorizontalInput();
		return arrow != Direction.None ? arrow : keyManager.GetArrowVerticalInput();
	}
	
	// ==================================================================================================================
	// Items on path nodes
	// ==================================================================================================================
	/// <summary>
	/// Robal calls this for the node the head is walking to: a ball is counted and eaten, a pickup
	/// is taken.
	/// </summary>
	public void CheckForNodeItem(int nodeId)
	{
		if (path.pathNode[nodeId].Ball) {
			moveManager.CheckForBall(nodeId);
		} else if (path.pathNode[nodeId].PowerUp) {
			moveManager.CheckForPowerUp(nodeId);
		}
	}
	
	/// <summary>
	/// Robal asks two nodes ahead, which may be off the path (-1) or an empty node; only a node
	/// holding a ball or pickup is passed on, since MovementManager looks its ball up unchecked.
	/// </summary>
	public void CheckForEatAnimation(int nodeId)
	{
		if (nodeId < 0) {
			return;
		}
		
		if (path.pathNode[nodeId].Ball || path.pathNode[nodeId].PowerUp) {
			moveManager.CheckForEatAnimation(nodeId);
		}
	}
	
	// ==================================================================================================================
	// Level events
	// ==================================================================================================================
	/// <summary>
	/// Opens the exit when the last required ball is eaten (TopGUIBar) and closes it again when a
	/// rewind gives a ball back (MovementManager.ReverseBall).
	/// </summary>
	public void ChangeEndState(bool state)
	{
		if (exitOpen == state) {
			return;
		}
		
		exitOpen = state;
		
		// A change of mind mid-way turns the running clip round where it is.
		AnimationState exitState = exitAnimation[exitAnimation.clip.name];
		bool wasPlaying = exitAnimation.isPlaying;
		exitAnimation.Play();
		if (!wasPlaying) {
			exitState.time = state ? 0f : exitState.length;
		}
		exitState.speed = state ? 1f : -1f;
	}
	
	/// <summary>
	/// The hammer breaks a wall: its crates (the Murki tiles above and below) are hidden, and a
	/// rewind brings them back. The objects stay active, because MovementManager still finds them
	/// by name for the crush particles.
	/// </summary>
	public void DestroyWall(int wallNodeId, bool onReplay)
	{
		SetWallVisible(path.wallNode[wallNodeId], onReplay);
	}
	
	private void SetWallVisible(WallNode wall, bool visible)
	{
		SetMurkiVisible(wall.wallUpId, visible);
		SetMurkiVisible(wall.wallDownId, visible);
	}
	
	/// <summary>
	/// A wall may lack one of its two crates, as PathCalculate allows.
	/// </summary>
	private void SetMurkiVisible(int id, bool visible)
	{
		GameObject murki = GameObject.Find(string.Format("Murki_{0}", id));
		if (murki != null) {
			murki.renderer.enabled = visible;
		}
	}
	
	/// <summary>
	/// Every tile drops in from above (Tile.FallDown); Robal calls this at the start of the level.
	/// </summary>
	public void TileFallDown()
	{
		// Tile keeps itself disabled between animations, so each one is enabled to run.
		for (int i = 0; i < tiles.Count; i++) {
			tiles[i].enabled = true;
			tiles[i].FallDown();
		}
	}
	
	/// <summary>
	/// Every tile jumps and settles (Tile.Shake); TopGUIBar calls this when the exit opens.
	/// </summary>
	public void TileShake()
	{
		for (int i = 0; i < tiles.Count; i++) {
			tiles[i].enabled = true;
			tiles[i].Shake();
		}
	}
	
	/// <summary>
	/// The head reached the exit with enough balls: the worm stops, steering ends, the top bar goes
	/// up and the result is counted from the level clock and the eaten balls.
	/// </summary>
	public void LevelFinished()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Level finished");
		
		isFinished = true;
		
		// Robal.NodeReached returns without stopping, so the worm is stopped here.
		robal.RobalStanding();
		
		// Leaving Playing stops the level clock.
		GameUIBase.Instance.GameState = GameState.Waiting;
		GameUIBase.Instance.topBar.RiseUp();
		
		// CountResult scores against the level's perfect time, which Initialize reads.
		resultPop.Initialize();
		resultPop.CountResult(GameUIBase.Instance.topBar.GetTime, moveManager.ScoreCount);
	}
	
	// ==================================================================================================================
	// Notifications with nothing to do in the level logic (only logged)
	// ==================================================================================================================
	/// <summary>
	/// The head steps onto a one-way road with the Kogut (only the first step of such a road).
	/// </summary>
	public void OneWayWalk()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] One-way walk");
	}
	
	/// <summary>
	/// The head turns on an ice node with skates.
	/// </summary>
	public void IceTurn()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Ice turn");
	}
	
	/// <summary>
	/// The head goes into a portal; Robal moves it and plays the portal sound itself.
	/// </summary>
	public void OnTeleportIn()
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Teleport");
	}
	
	/// <summary>
	/// The worm starts passing through the portal pair portalType: the head going in, or in a
	/// rewind the tail going back in.
	/// </summary>
	public void SetTeleportEnter(int portalType)
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Portal " + portalType + " entered");
	}
	
	/// <summary>
	/// The worm has passed the portal pair portalType: the tail has come out, or in a rewind the
	/// head has come back out.
	/// </summary>
	public void SetTeleportExit(int portalType)
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Portal " + portalType + " left");
	}
	
	/// <summary>
	/// count cut-off items were used from the item pop; ItemUsePop has already cut the worm.
	/// </summary>
	public void UseCutOff(int count)
	{
		if (DebugType.Robal) Debug.Log("[SceneManager] Cut-off used x" + count);
	}
}
