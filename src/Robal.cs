/*
 * Moves a segmented creature along a grid path. It builds the head, body nodes and end piece,
 * decides at each reached node whether the next step is allowed, and walks, grows and shrinks the
 * body. NodeReached is the per-step hub: it handles level end and portals, reads input, validates
 * it through CheckDirection, then calls RobalWalking or RobalStanding, and each step is stored in
 * moveManager. The crash replay unwinds that move history: ReplayAfterDie runs ExplodeReverse,
 * which calls StartReplay, each ReplayMove call undoes one stored move, and ReplayEnd restores a
 * standing state from the last remaining move. Path nodes are found by grid key y * nodeWidth + x,
 * looked up in path.pathNodeId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Robal : MonoBehaviour {	
	public int tileSize;
	public RobalHead Head;
	public List<RobalNodes> RobalNode;
	public RobalEnd robalEnd;

	public SceneManager sceneManager;
	public MovementManager moveManager;
	
	//path
	public PathAsset path;
	/// <summary>
	/// Width of one grid row, taken from path.size.x, used to build the key y * nodeWidth + x that
	/// path.pathNodeId is searched for.
	/// </summary>
	public int nodeWidth;
	
	//game logic
	private float walkSpeed;
	private bool moveStarted;
	/// <summary>
	/// isOnOneWay is set by a CheckDirection call that accepts a one-way crossing, and oneWayWalk
	/// records that the previous step was already one-way, so sceneManager.OneWayWalk fires only
	/// once per one-way stretch.
	/// </summary>
	private bool oneWayWalk;
	private bool isOnOneWay;
	/// <summary>
	/// Set when the Kogut item lets a one-way crossing through, and it keeps later one-way
	/// crossings passable until an ordinary check passes and PassDirection(true) clears it.
	/// </summary>
	private bool canPassOneWayRoad;
	private Direction currDirection;
	private Direction nextDirection;
	private int currNodeId;
	private int nextNodeId;
	/// <summary>
	/// Counts consecutive straight steps taken because no accepted turn was given; reset by any
	/// accepted turn or a start from standing, and cleared at 8 or more when the input manager's
	/// ResetBuffor returns true.
	/// </summary>
	private int directionBuffor;

	//Teleport
	private bool justTeleported;
	/// <summary>
	/// prevDirection and prevNodeId keep the step that entered a portal, so the next BackUpMove
	/// stores both the entry and the exit of the teleport.
	/// </summary>
	private Direction prevDirection;
	/// <summary>
	/// Direction held before the latest RobalWalking call; CanMakeLateTurn compares it with
	/// currDirection.
	/// </summary>
	private Direction prevLateDirection;
	private int prevNodeId;
	/// <summary>
	/// Progress of the crash chain: -1 before the first node, the index of the node crashing, then
	/// RobalNode.Count once the end piece has crashed; ExplodeReverse starts undoing from this
	/// value.
	/// </summary>
	private int explodeId;

	//Replay Madafaka
	private bool replayEndSound;
	/// <summary>
	/// replayEndSound marks that EndReplaySound already ran for this replay; the start clip leads
	/// into the loop clip through ReplayStartFinished.
	/// </summary>
	private SoundPlayer replayStartSound;
	private SoundPlayer replayLoopSound;

	//Get Ball Logic
	private SoundPlayer explodeSound;
	private bool justSpawnedNode;
	/// <summary>
	/// Body nodes still owed by eaten items; NodeReached spawns at most one of them per walking
	/// step.
	/// </summary>
	private int queueNode = 0;
	private bool isCutingOff = false;
	/// <summary>
	/// Tail segments still to remove; while it is above 1, a pending growth cancels one removal
	/// instead of adding a node.
	/// </summary>
	private int cutOffCount;
	private bool justCutOff;
	public int lastNodeId;

	//Replay
	private class ReplayClass {
		//Variables
		private int replayMoveId;
		/// <summary>
		/// replayId starts at the move count when the replay is prepared and drops by one per
		/// undone move, and replayMoveId is the move index the replay rewinds to.
		/// </summary>
		private int replayId;
		//Instantiate
		public ReplayClass(int id, int moveId) {
			this.replayId = id;
			this.replayMoveId = moveId;
		}
		//Properties
		public int Id {
			get {
				return this.replayId;
			}
			set {
				this.replayId = value;
			}
		}
		public int MoveId {
			get {
				return this.replayMoveId;
			}
		}
		/// <summary>
		/// Moves still to undo. Example: 10 stored moves rewound to move 4 gives 6, which
		/// PrepareReplay and ReplayMove compare with their thresholds of 6 and 4.
		/// </summary>
		public int Subtract {
			get {
				return this.replayId - this.replayMoveId;
			}
		}
		//Method
		public bool IsEnded() {
			// Ends once the count has fallen to the target, so rewinding from 10 to 4 undoes
			// exactly 6 moves.
			if (this.replayId <= this.replayMoveId) { return true; }
			return false;
		}
	}
	
	//Replay
	private ReplayClass Replay;
	/// <summary>
	/// Set when the replay starts in the middle of a step, so the first replayed step passes
	/// forceToBack to every segment's StartMovement.
	/// </summary>
	private bool robalWasWalking;
	
	
	/// <summary>
	/// Must run before any movement. It wires the path and managers, places the head, seeds
	/// moveManager with startLength moves, builds startLength - 1 body nodes plus the end piece,
	/// then starts the intro sequence.
	/// </summary>
	public void Initialize(PathAsset path, int startNodeId, int startLength, SceneManager sceneManager) {
		this.path = path;
		this.sceneManager = sceneManager;
		this.moveManager = sceneManager.moveManager;
		
		//set startPosition
		nodeWidth = (int)path.size.x;
		currDirection = (Direction)path.startDirection;
		currNodeId = startNodeId;
		Head.Initialize(path);
		
		// Stores one move per starting segment, from the farthest (i = startLength) to the one
		// next to the head, each i cells behind the head against currDirection. Example: facing
		// Right from (5,2) with nodeWidth 10 and startLength 3 looks up keys 22, 23 and 24; a key
		// that is not on the path gives -1 from IndexOf.
		for(int i = startLength; i > 0; i--) {
			 int moveNodeId = -1;        
            if (currDirection == Direction.Right)   { moveNodeId = path.pathNodeId.IndexOf( (int)path.pathNode[currNodeId].position.y * nodeWidth + ((int)path.pathNode[currNodeId].position.x - i) ); }
            if (currDirection == Direction.Left)    { moveNodeId = path.pathNodeId.IndexOf( (int)path.pathNode[currNodeId].position.y * nodeWidth + ((int)path.pathNode[currNodeId].position.x + i) ); } 
            if (currDirection == Direction.Down)    { moveNodeId = path.pathNodeId.IndexOf( ((int)path.pathNode[currNodeId].position.y - i) * nodeWidth + (int)path.pathNode[currNodeId].position.x ); }
            if (currDirection == Direction.Up)      { moveNodeId = path.pathNodeId.IndexOf( ((int)path.pathNode[currNodeId].position.y + i) * nodeWidth + (int)path.pathNode[currNodeId].position.x ); }

			moveManager.BackUpMove(currDirection, moveNodeId, Direction.None);
		}

		Head.BeforeBounce();

		RobalNode = new List<RobalNodes>();
		RobalNode.Clear();
		//create snakeNode
		for(int i = 0; i < startLength - 1; i++) {
			InstantiateRobalNode(i);
			RobalNode[i].Initialize(i, this, true);
			RobalNode[i].BeforeBounce();
			if (i < startLength - 2) {RobalNode[i].animationManager.StartIdle();}
		}

		//create SnakeEnd
		InstantiateRobalEnd();
		robalEnd.Initialize(startLength - 1, this);
		robalEnd.BeforeBounce();
		walkSpeed = 0;
		directionBuffor = 0;
		// Stopping by name first keeps a repeated Initialize from running two intro sequences; a
		// name-based StopCoroutine affects only coroutines started by name, as these are.
		this.StopCoroutine("SetUpScene");
		this.StartCoroutine("SetUpScene");
	}

	//Aktywuje ruch kostek i wężyka w trakcie startu gry
	private IEnumerator SetUpScene() {
		// Timed intro: tiles fall, a sound plays, then the head, each body node and the end bounce
		// 0.14 s apart from head to tail, and the tutorial shows 0.4 s later if the level has one.
		sceneManager.TileFallDown();
		yield return new WaitForSeconds(1.2f);
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "zjazd klockow");
		yield return new WaitForSeconds(0.8f);
		Head.Bounce();
		yield return new WaitForSeconds(0.14f);
		// Counts nodes with sceneManager.startLength, not the length passed to Initialize, so the
		// two must agree or RobalNode is indexed past its end.
		for(int i = 0; i < sceneManager.startLength - 1; i++) {
			RobalNode[i].Bounce();
			yield return new WaitForSeconds(0.14f);
		}
		robalEnd.Bounce();
		if (GameUI.Instance.HasTutorial) {
			yield return new WaitForSeconds(0.4f);
			GameUI.Instance.TutorialShow();
		} else {
			GameUI.Instance.TutorialHiden();
		}
	}

	private IEnumerator ShoeBounce() {
		// Bounces each node's shoes in turn, 0.125 s apart, skipping freshly spawned nodes;
		// Explode and StartReplay stop it by name.
		int j = 0;
		do {
			if (!RobalNode[j].JustSpawned) {
            	RobalNode[j].BounceShoe();
			}
			j++;
			yield return new WaitForSeconds(0.125f);
		} while(j < RobalNode.Count);
	}

	private void InstantiateRobalNode(int id) {
		// Nodes come from the scene's node factory, are parented under this object and are
		// appended to the tail of RobalNode.
		var node = sceneManager.nodeFactory.GetNode();
		node.transform.parent = this.transform;
		RobalNode.Add(node);
	}

	private void InstantiateRobalEnd() {
		// Loads and instantiates the end-piece prefab from Resources on every call; the caller
		// assigns its id afterwards.
		GameObject endObject = Instantiate(Resources.Load("Prefabs/RobakEnd"), Vector3.zero, Quaternion.identity) as GameObject;
		endObject.transform.parent = this.transform;
		robalEnd = endObject.GetComponent<RobalEnd>();
	}

	public bool IsMovingStarted{
		get {
			return moveStarted;
		}
	}
	//Funkcja odpowiadająca za ruch głowy i Snake'Nodes'a
	//Rozpoczyna funkcję chodzenia głowy i noda.
	//Stara się dopasować ruch nodeów do ruchu głowy
	public void RobalWalking(Direction direction, bool startMoving = false) {
		// Commits one step and does no validation of its own; in NodeReached the direction has
		// already passed CheckDirection. startMoving marks a start from standing: it resets the
		// head delta and the straight-step counter and starts every node's walk animation, while
		// on ordinary steps only freshly spawned nodes start walking, synced to node 0's walk
		// time.
		if (startMoving) {
			AnimationEvaluate.IsMoving(true, 1);
			Head.ResetDelta();
			this.directionBuffor = 0;
			this.moveStarted = true;		
		} else {
			this.moveStarted = false;
        }
		// isOnOneWay is cleared on every call, so each step must be marked one-way again by its
		// own CheckDirection.
		if (isOnOneWay) {
			if (!oneWayWalk) { 
				this.oneWayWalk = true;
				this.sceneManager.OneWayWalk();
			}
			this.isOnOneWay = false;
		} else {
			this.oneWayWalk = false;
			this.isOnOneWay = false;
		}

		// The old direction is kept before it changes; CanMakeLateTurn reads equal values as a
		// straight step that can still be turned.
		this.prevLateDirection = currDirection;
		currDirection = direction;
		nextNodeId = NextPathNodeId(direction);
		for(int i = 0; i < RobalNode.Count; i++) {
			if (startMoving) {
				RobalNode[i].animationManager.StartWalking();
			} else {
				if (RobalNode[i].JustSpawned) {
					RobalNode[i].animationManager.StartWalking(this.RobalNode[0].animationManager.WalkStateTime); ;
				}
			}
            RobalNode[i].StartMoving();
		}
		robalEnd.StartMoving();
		
		//Aktualizacja moveManagera oraz backup'u poprzedniego ruchu w moveManagerze
		if (justTeleported) {
			// After a teleport the stored move holds the pre-portal direction and node as well as
			// the exit ones, so replay can walk back through the portal.
			moveManager.BackUpMove(this.prevDirection, this.prevNodeId, this.currDirection, this.currNodeId);
			justTeleported = false;
		} else {
			moveManager.BackUpMove(currDirection, currNodeId);
		}
		Head.StartMovement(direction);
		// On a start from standing the hammer delay is stretched by 4 to 0.14 s, and a pending
		// cut-off removes its next segment at once.
		if (startMoving) {
			Head.animationManager.StartWalking();
			CheckHammerUse(4);
			if (isCutingOff) {
				this.CutOffNode();
			}
		}

		// The camera zooms out while walking and back in on RobalStanding and ReplayEnd, unless
		// zooming is paused.
		if (!this.sceneManager.GameCamera.pauseZooming) {
			this.sceneManager.GameCamera.ZoomOut(36);
		}

		this.sceneManager.RobalState = RobalMovingState.Walking;
	}

	/// <summary>
	/// Changes the direction of a step already under way: it takes the node of the last stored
	/// move, drops that move and stores a replacement with the new direction, so history keeps one
	/// entry per step. Only node 0 is restarted; CheckPrevDirection checks turns against the same
	/// last stored node.
	/// </summary>
	public void RobalLateTurn(Direction direction) {
		this.currDirection = direction;
		this.currNodeId = moveManager.GetMove(moveManager.MoveCount - 1).NodeId;
		this.nextNodeId = NextPathNodeId(direction);
		moveManager.RemoveMove(moveManager.MoveCount - 1);

		RobalNode[0].StartMoving();
		
		//Aktualizacja moveManagera oraz backup'u poprzedniego ruchu w moveManagerze
		if (justTeleported) {
			moveManager.BackUpMove(this.prevDirection, this.prevNodeId, this.currDirection, this.currNodeId);
			justTeleported = false;
		} else {
			moveManager.BackUpMove(currDirection, currNodeId);
		}
		Head.LateStartMovement(direction);

		CheckHammerUse();

	}

	//Zatrzymuje Robala i ustawia poczatkowe wartości animacji dla lopatek
	public void RobalStanding() {
		// Stops every segment; the head's walk animation is left alone while the game is in the
		// Crash state.
		AnimationEvaluate.IsMoving(false, 1);
		this.sceneManager.RobalState = RobalMovingState.Standing;
		for(int i = 0; i < RobalNode.Count; i++) {		
			RobalNode[i].StopMoving();
		}
		robalEnd.StopMoving();
		if (GameUI.Instance.GameState != GameState.Crash) {
			Head.animationManager.StopWalking();
		}
		if (!this.sceneManager.GameCamera.pauseZooming) {
			this.sceneManager.GameCamera.ZoomIn();
		}
	}
	
	//Główna logika Robala
	//Sprawdza czy może wykonać zadany ruch.
	private bool CheckCollision(Direction direction) {		
		// A collision is a body node heading for the same node as the head while both are on the
		// same level, both under or both not under; if only one of them is under, the paths can
		// cross. nextNodeId must already be set.
		for(int i = 0; i < RobalNode.Count; i++) {
			if (nextNodeId == RobalNode[i].NextNodeId) {
				if (!RobalNode[i].IsUnder() && !Head.IsUnder()) {					
					return true;
				}
				else if (RobalNode[i].IsUnder() && Head.IsUnder()) { 
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when this crossing needs no hammer or a hammer is in the inventory, so it is false only
	/// for a hammer wall without a hammer.
	/// </summary>
	private bool CheckWallCrush(Direction direction, int nodeId) {
		//Sprawdza, czy dana skrzynia wymaga użycia młotka
		if (path.pathNode[nodeId].needHammer[(int)direction] == false) {
			return true;
		}

		//Sprawdza czy mamy młotek w grze
		if (GameUI.Instance.inventory.CheckItem(InvSlotType.Hammer)) {
			return true;
		} else {
			return false;
		}
	}

	//Sprawdza czy ruch może zostać wykonany > Gdy ruch został odrzucony to wymaga się nacisnąć w drugą stronę
	public bool CanMakeLateTurn() {
		// Allowed while the head is under 90% through its step animation and the current step went
		// straight, since RobalWalking set prevLateDirection to the old direction. RobalLateTurn
		// changes currDirection without touching prevLateDirection, so a second late turn in the
		// same step is refused.
		if (this.Head.moveAnimator.AnimationNormalizedTime < 0.9f && this.currDirection == this.prevLateDirection) {
			return true;
		}
		return false;
	}

	//Sprawdza kierunek Input'a
	public bool CheckDirection(Direction direction, bool start = false) {
		// Validates a step from currNodeId; nextNodeId is set first and stays set even when the
		// step is refused. With start false only a real turn can pass, because a same-direction
		// request is refused, and NodeReached then retries with start true to test going straight.
		// A reversal is refused before any other check.
		this.nextNodeId = NextPathNodeId(direction);
		//Sprawdza czy nie nacisnelismy idioctycznie (przeciwny kierunek)
		if (direction == Direction.Left && this.currDirection == Direction.Right) {
 			return PassDirection(false);
		}
		//Sprawdza czy nie chcemy skrecic idioctycznie (przeciwny kierunek)
		if (direction == Direction.Right && this.currDirection == Direction.Left) {
			return PassDirection(false);
		}
		//Sprawdza czy nie nacisnelismy idioctycznie (przeciwny kierunek)
		if (direction == Direction.Up && this.currDirection == Direction.Down) {
 			return PassDirection(false);
		}
		//Sprawdza czy nie chcemy skrecic idioctycznie (przeciwny kierunek)
		if (direction == Direction.Down && this.currDirection == Direction.Up) {
			return PassDirection(false);
		} 


		// A turn on an Ice node needs Skates in the inventory.
		if (!start) {
			//skręt
			if (this.currDirection != direction) {
				//sprawdza czy chcemy skrecic na śliskiej płytce
				if (this.path.pathNode[this.currNodeId].Ice) {
					//sprawdza czy mamy wtedy łyżki
					if (!GameUI.Instance.inventory.CheckItem(InvSlotType.Skates)) {
						return PassDirection(false);
					}
				}
			} else {
				return PassDirection(false);
			}
		}

		// A cantTurn node forbids any change of direction, also when start is true.
		if (direction != this.currDirection) {
			//sprawdza czy możemy skręcić
			if (this.path.pathNode[this.currNodeId].cantTurn) {
				return PassDirection(false);			
			}
		}

		//sprawdza czy wpadnie na robala
		if (this.CheckCollision(direction)) {
            // Running into the body starts the crash coroutine and refuses the step.
            this.StartCoroutine("Explode");
            return PassDirection(false);
		}

		
		//Sprawdza czy na sasiednim nodzie istnieje kierunek podany w zmiennej direction
		if (this.path.pathNode[this.currNodeId].connectionId[(int)direction] > -1) {		
			// With a direct connection, a creature with no direction passes at once; otherwise the
			// step passes unless it reverses, and a hammer wall without a hammer causes a crash
			// only on nodes with at most 2 connections, so at a junction the request is only
			// refused.
			if (this.currDirection == Direction.None) {
				return PassDirection(true);
			} 
			
			//Sprawdza, czy przypadkiem podany wektor nie byl wektorem odwrotnym do wektora obecnego kierunku
			if (direction != InverseDirection(this.currDirection)) {
				if (CheckWallCrush(direction, this.currNodeId)) {
					if (direction != this.currDirection) {
						if(this.path.pathNode[this.currNodeId].Ice) {
							if (GameUI.Instance.inventory.CheckItem(InvSlotType.Skates)) {
								// A turn on ice with skates passes and also triggers the scene's
								// ice-turn effect.
								sceneManager.IceTurn();
							}
						}
					}
					return PassDirection(true);
				} else {
					if (this.path.pathNode[this.currNodeId].connectionCount <= 2) {						
						//Animacja i zatrzymanie sie robala 
 						this.StartCoroutine("Explode");
						return PassDirection(false);
					}
				}
			}
		} else {
			//Sprawdza czy mamy kieunek podany w zmiennej direction
			if (this.nextNodeId > -1) {	
				//Sprawdza czy na docelowym nodzie, mozna sie poruszyc w kierunku przeciwnym niz obecny
				if (this.path.pathNode[this.nextNodeId].connection[(int)InverseDirection(direction)]) {
					//Jeżeli mamy zupe z kogutem, to wtedy możemy poruszac sie na jednokierunkowym chodniku
					if (GameUI.Instance.inventory.CheckItem(InvSlotType.Kogut)) {
						// No direct connection, but the neighbour links back toward this node: a
						// one-way crossing. Kogut sets the pass flag, and after that the flag
						// alone lets one-way crossings through; these returns skip PassDirection
						// so the flag is kept.
						this.canPassOneWayRoad = true;
						this.isOnOneWay = true;
						return true;
					}
					if (this.canPassOneWayRoad) {
						this.isOnOneWay = true;
						return true;
					}
					
					return PassDirection(false);  
				}
				return PassDirection(false); 
			}
			
			return PassDirection(false); 
		}
		return PassDirection(false); 
	}

	public bool CheckPrevDirection(Direction direction, bool start = false) {
		// Needs at least one stored move. The collision check still uses nextNodeId, not nextMoveNodeId.
		int lastMoveNodeId = moveManager.GetMove(moveManager.MoveCount - 1).NodeId;
		// Same rules as CheckDirection, but measured from the node of the last stored move rather
		// than currNodeId, so a turn can be checked for a step already recorded; nextNodeId is not
		// changed here.
		int nextMoveNodeId = NextPathNodeId(direction, 1, lastMoveNodeId);
		//Sprawdza czy nie nacisnelismy idioctycznie (przeciwny kierunek)
		if (direction == Direction.Left && this.currDirection == Direction.Right) {
 			return PassDirection(false);
		}
		//Sprawdza czy nie chcemy skrecic idioctycznie (przeciwny kierunek)
		if (direction == Direction.Right && this.currDirection == Direction.Left) {
			return PassDirection(false);
		}
		//Sprawdza czy nie nacisnelismy idioctycznie (przeciwny kierunek)
		if (direction == Direction.Up && this.currDirection == Direction.Down) {
 			return PassDirection(false);
		}
		//Sprawdza czy nie chcemy skrecic idioctycznie (przeciwny kierunek)
		if (direction == Direction.Down && this.currDirection == Direction.Up) {
			return PassDirection(false);
		} 


		if (!start) {
			//skręt
			if (this.currDirection != direction) {
				//sprawdza czy chcemy skrecic na śliskiej płytce
				if (this.path.pathNode[lastMoveNodeId].Ice) {
					//sprawdza czy mamy wtedy łyżki
					if (!GameUI.Instance.inventory.CheckItem(InvSlotType.Skates)) {
						return PassDirection(false);
					}
				}
			} else {
				return PassDirection(false);
			}
		}

		if (direction != this.currDirection) {
			//sprawdza czy możemy skręcić
			if (this.path.pathNode[lastMoveNodeId].cantTurn) {
				return PassDirection(false);			
			}
		}

		//sprawdza czy wpadnie na robala
		if (this.CheckCollision(direction)) {
            this.StartCoroutine("Explode");
            return PassDirection(false);
		}

		
		//Sprawdza czy na sasiednim nodzie istnieje kierunek podany w zmiennej direction
		if (this.path.pathNode[lastMoveNodeId].connectionId[(int)direction] > -1) {		
			if (this.currDirection == Direction.None) {
				return PassDirection(true);
			} 
			
			//Sprawdza, czy przypadkiem podany wektor nie byl wektorem odwrotnym do wektora obecnego kierunku
			if (direction != InverseDirection(this.currDirection)) {
				if (CheckWallCrush(direction, lastMoveNodeId)) {
					if (direction != this.currDirection) {
						if(this.path.pathNode[lastMoveNodeId].Ice) {
							if (GameUI.Instance.inventory.CheckItem(InvSlotType.Skates)) {
								sceneManager.IceTurn();
							}
						}
					}
					return PassDirection(true);
				} else {
					if (this.path.pathNode[lastMoveNodeId].connectionCount <= 2) {						
						//Animacja i zatrzymanie sie robala 
 						this.StartCoroutine("Explode");
						return PassDirection(false);
					}
				}
			}
		} else {
			//Sprawdza czy mamy kieunek podany w zmiennej direction
			if (nextMoveNodeId > -1) {	
				//Sprawdza czy na docelowym nodzie, mozna sie poruszyc w kierunku przeciwnym niz obecny
				if (this.path.pathNode[nextMoveNodeId].connection[(int)InverseDirection(direction)]) {
					//Jeżeli mamy zupe z kogutem, to wtedy możemy poruszac sie na jednokierunkowym chodniku
					if (GameUI.Instance.inventory.CheckItem(InvSlotType.Kogut)) {
						this.canPassOneWayRoad = true;
						this.isOnOneWay = true;
						return true;
					}
					if (this.canPassOneWayRoad) {
						this.isOnOneWay = true;
						return true;
					}
					
					return PassDirection(false);  
				}
				return PassDirection(false); 
			}
			
			return PassDirection(false); 
		}
		return PassDirection(false); 
	}

	/// <summary>
	/// Each accepted ordinary step clears the one-way pass, so the allowance lasts only while the
	/// path stays one-way; refusals leave it as it is.
	/// </summary>
	private bool PassDirection(bool returnState) {
		if (returnState) {
			this.canPassOneWayRoad = false;
		}
		return returnState;
	}

	//Zwraca Node ścieżki
	//=====================================================================
	public PathAsset pathAsset{
		get{
			return this.path;
		}
	}
	//Zwraca obecne node ścieżki na jakim znajduja się noda
    public int CurrNodeId{
        get{
            return currNodeId;
        }
    }
    //Zwraca node na jaki zmierzają nody
    public int NextNodeId {
		get {
            return nextNodeId;
        }
    }

    public Direction CurrDirection{
        get{
            return currDirection;
        }
    }

    public float WalkSpeed{
        get{
            return walkSpeed;
        }
    }

    public int NodeCount{
        get{
            // Index of the last body node, not their number: 5 nodes give 4, and an empty list
            // gives -1.
            return RobalNode.Count - 1;
        }
    }

    //Zwraca nodeId z different connection bazujac na obecnym node () (jak teleport, to będzie on wyliczony z tego, gdzie teleport zaczyna)
	public int NextPathNodeId(Direction direction, int depth = 1, int nodeId = -1){
		// Returns the path list index of the cell depth steps away, or -1 when that cell is not a
		// path node. Left and Right shift x, Up lowers y and Down raises it. Example: a node at
		// (3,2) with nodeWidth 10, going Down with depth 2, searches key 4 * 10 + 3 = 43.
		if (nodeId == -1) {
			nodeId = currNodeId;
		}
		
		Vector2 node = path.pathNode[nodeId].position;
		int id = -1;
		
		if (direction == Direction.Left ){
			id = path.pathNodeId.IndexOf( (int)node.y * nodeWidth + ((int)node.x - depth) );
		}
		
		if (direction == Direction.Right ){
			id = path.pathNodeId.IndexOf( (int)node.y * nodeWidth + ((int)node.x + depth) );
		}
		
		if (direction == Direction.Up ){
			id = path.pathNodeId.IndexOf( ((int)node.y - depth) * nodeWidth + (int)node.x );
		}
		
		if (direction == Direction.Down ){
			id = path.pathNodeId.IndexOf( ((int)node.y + depth) * nodeWidth + (int)node.x );
		}
		
		return id;
	}
    //=====================================================================
	public void ResetDirectionBuffor() {
		this.directionBuffor = 0;
	}

	public void NodeReached(){
		// Runs when the head reaches nextNodeId and decides the next step. Order matters: level
		// end is checked before portals, the teleport moves currNodeId before input is read so the
		// checks use the exit node, and a pending cut-off removes a segment before the step is
		// chosen.
		AnimationEvaluate.ClearLists();
		
        justTeleported = false;
		currNodeId = nextNodeId;

		// The level ends only on an endHex node with even x and y a multiple of 3, and only if
		// moveManager.CanEnd(); the rest of the step is then skipped.
		if (path.pathNode[currNodeId].position.x % 2 == 0 && path.pathNode[currNodeId].position.y % 3 == 0 && moveManager.CanEnd() && path.pathNode[currNodeId].endHex) {
			EndGrowUp();
			sceneManager.LevelFinished();
			return;
		}

		//Sprawdza czy obecny node to portal
		if (this.path.pathNode[this.currNodeId].portalType > -1) {
			this.Teleport(this.path.pathNode[this.currNodeId].portalType);
		}

		Direction direction = sceneManager.InputDirection();
		
		// The straight-step counter is cleared only when it has reached 8 and the input manager's
		// ResetBuffor agrees.
		if (this.directionBuffor >= 8 && sceneManager.inputManager.ResetBuffor()) {
			directionBuffor = 0;
		}

		if (isCutingOff) {
			CutOffNode();
		}

		
		// A requested turn that passes resets the straight-step counter; otherwise the creature
		// keeps going straight if CheckDirection allows it with start true, adding one straight
		// step, and it stops when neither passes. A refused check can itself start the crash.
		if (direction != Direction.None) {
			if (CheckDirection(direction)) {
				this.directionBuffor = 0;
                RobalWalking(direction);
			} else if (CheckDirection(currDirection, true)) {
				this.directionBuffor++;
				RobalWalking(currDirection);
			} else {				
				RobalStanding();
			}
		} else if (CheckDirection(currDirection, true)) {
			this.directionBuffor++;
			RobalWalking(currDirection);
		} else {
			RobalStanding();
		}
		//Leci, gdy Robal się nie zatrzymuje

		if (sceneManager.RobalState == RobalMovingState.Walking) {
			sceneManager.CheckForNodeItem(nextNodeId);
			if (queueNode > 0 && !justSpawnedNode) {
				queueNode--;
				AddRobalNode();
			}
			justSpawnedNode = false;
			sceneManager.CheckForEatAnimation(NextPathNodeId(this.currDirection, 2));
			CheckHammerUse();
		}
	}

	private void Teleport(int portalType) {
		// Saves the entry node and direction for the next stored move, then jumps to whichever end
		// of the portal pair was not entered.
		prevNodeId = currNodeId;
		prevDirection = currDirection;
		
		justTeleported = true;
		sceneManager.OnTeleportIn();
		sceneManager.SetTeleportEnter(portalType);
		
		if (path.portalNode[portalType].portalId[0] == currNodeId) {
			currNodeId = path.portalNode[portalType].portalId[1];
		} else {
			currNodeId = path.portalNode[portalType].portalId[0];
		}
		
		//Sprawdzalismy czy w nodzie tunelu sciezka laczy z przeciwnym do directiona kierunkiem
		if (path.pathNode[NextPathNodeId(this.currDirection, 1, this.currNodeId)].connection[(int)InverseDirection(this.currDirection)] == false) {
			this.currDirection = InverseDirection(this.currDirection);
		}
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "7c");
		Head.RefreshTransform(this.currDirection);
		
	}

	private void CheckHammerUse(float timeScale = 1.0f) {
		// When this crossing needs a hammer and one is held, the hammer animation is scheduled
		// after 0.035 s times timeScale, and the last stored move is marked IsWallCrush so replay
		// can reverse it.
		if (path.pathNode[currNodeId].needHammer[(int)currDirection] && GameUI.Instance.inventory.CheckItem(InvSlotType.Hammer)) {
			Invoke("InvokeHammerHead", 0.035f * timeScale);
			moveManager.GetMove().IsWallCrush = true;
		}
	}


	private void EndGrowUp() {
		// Reaching the end during a cut-off stops it and shows the end piece just behind the last
		// node, or in that node's slot if the node is hiding.
		if (isCutingOff) {
			isCutingOff = false;
			if(!RobalNode[NodeCount].IsHiding) {
				robalEnd.SegmentId = RobalNode[NodeCount].SegmentId + 1;
			} else {
				robalEnd.SegmentId = RobalNode[NodeCount].SegmentId;
			}
			robalEnd.Show();
		}
	}

	
	/// <summary>
	/// Runs from CheckHammerUse through Invoke by method name, so renaming it breaks that call.
	/// </summary>
	void InvokeHammerHead() {
		moveManager.UseHammerHead(this.currNodeId, this.currDirection, NextPathNodeId(this.currDirection, 2), false);
	}
	
	/// <summary>
	/// Direction.None and any other value map to Direction.None.
	/// </summary>
	public Direction InverseDirection(Direction direction) {
		if (direction == Direction.Left) { return Direction.Right; }
		if (direction == Direction.Right) { return Direction.Left; }
		if (direction == Direction.Up) { return Direction.Down; }
		if (direction == Direction.Down) { return Direction.Up; }
		return Direction.None;	
	}
	private bool IsHorizontal(Direction direction) {
		if (direction == Direction.Right || direction == Direction.Left) { return true; }
		else if (direction == Direction.Down || direction == Direction.Up) { return false; }
		return false;
	}
	
	//Coroutyna powodujaca eksplozwe robala
	private IEnumerator Explode() {
		// The first crash creates and keeps the sound player, and later crashes replay the same
		// one.
		if (explodeSound == null) {
			explodeSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.DontRelease, "uderzenie");
			explodeSound.fadeTime = 0.3f;
		} else {
			explodeSound.Play();
		}
		// Puts the game into the crash state and resets input, then crashes the head and each node
		// 0.06 s apart from head to tail, advancing explodeId so ExplodeReverse can undo exactly
		// as far as this got.
		GameUI.Instance.GameState = GameState.Crash;
		this.StopCoroutine("ShoeBounce");
		sceneManager.inputManager.ResetControl();
		explodeId = -1;
		sceneManager.RobalState = RobalMovingState.Exploding;
		Head.animationManager.HeadCrash(2f, 1f);
		Head.HeadStarsPlay();
		for (int i = 0; i < RobalNode.Count; i++) {
			explodeId = i;
			RobalNode[i].animationManager.HeadCrash();
			RobalNode[i].PlayBamBuch();
			// The respawn prompt appears once the fourth node (or the last of a shorter body) has
			// crashed, while the chain keeps going.
			if (i == Mathf.Min(3, RobalNode.Count - 1)) {
				GameUI.Instance.RespawnGame(); }
			yield return new WaitForSeconds(0.06f);
		}
		explodeId = RobalNode.Count;
		robalEnd.animationManager.HeadCrash();
		yield return null;
	}

	/// <summary>
	/// Chained from the start clip's finish event: it unsubscribes itself and starts the repeating
	/// loop clip, stopping any earlier loop first.
	/// </summary>
	private void ReplayStartFinished(SoundPlayer source) {
		if (replayLoopSound != null) {
			replayLoopSound.ForceStop(false);
		}
		replayStartSound.SoundPlayerFinished -= ReplayStartFinished;
		this.replayLoopSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Repeat | SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx, "7e_middle_loop");
		this.replayLoopSound.fadeTime = 0.4f;
	}

	private void StartReplaySound() {
		// Restarts the replay start clip, hooks its finish to start the loop, and lowers the
		// music.
		if (replayStartSound != null) {
			replayStartSound.ForceStop(false);
		}
		this.replayStartSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "7e_start");
		replayStartSound.SoundPlayerFinished += this.ReplayStartFinished;
		SoundSystem.Instance.FadeMusicDown();
	}

	private void StopReplaySound() {
		// If EndReplaySound has not run yet it runs now and the music is raised; the flag is then
		// cleared for the next replay.
		if (!replayEndSound) {
			EndReplaySound();
			SoundSystem.Instance.FadeMusicUp();
		}
		replayEndSound = false;
	}

	private void EndReplaySound() {
		// Ends replay audio: the loop if it has started, otherwise the start clip is faded and
		// unhooked so the loop never begins.
		replayEndSound = true;
		if (replayLoopSound != null) {
			replayLoopSound.Stop(true);
		} else if (replayStartSound != null) {
			replayStartSound.Flags = SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx;
			replayStartSound.fadeTime = 0.4f;
			replayStartSound.SoundPlayerFinished -= this.ReplayStartFinished;
			replayStartSound.Stop(true);
		}
		if (replayLoopSound != null || replayStartSound != null) {
			SoundSystem.Instance.FadeMusicUp();
		}
	}
	//Cofanie wstecz coroutyny Explode()
	private IEnumerator ExplodeReverse(){
		// Plays Explode backward from explodeId: the end piece first if it crashed, then nodes
		// from explodeId down to 0. Only the first node reversed uses its own crash time, capped
		// at 1, to shorten its wait. Example: a crash stopped at node 2 with crash time 0.5 waits
		// 0.03 s, then 0.06 s for nodes 1 and 0, then 0.88 s before StartReplay.
		GameUI.Instance.topBar.RiseUp();
		GameUI.Instance.BackInTime(false);
		GameUI.Instance.DisableInput();
		float deltaTime = 0;
		if (explodeId == RobalNode.Count) {
			deltaTime = robalEnd.animationManager.CrashDeltaTime;
			robalEnd.animationManager.HeadCrash(deltaTime, -1);
			explodeId--;
			deltaTime = 1;
		} else {
			deltaTime = RobalNode[explodeId].animationManager.CrashDeltaTime;
		}
		for (int i = explodeId; i >= 0; i--) {
			if (deltaTime > 1) {
				deltaTime = 1;
			}
			RobalNode[i].animationManager.HeadCrash(deltaTime, -1);
			yield return new WaitForSeconds(0.06f * deltaTime);
			deltaTime = 1;
		}
        Head.HeadStarsStop();
		Head.animationManager.StartIdle();
		yield return new WaitForSeconds(0.88f * deltaTime);
		StartReplay();		
	}

	public void StopExplode() {
		// Expects Explode to have run at least once, since the crash sound is created there.
		explodeSound.Stop(true);
		this.StopCoroutine("Explode");
	}
	//Funkcja kolejkiigrąca bąble by wzrosly gdy w|ąz| sie posunie
	//===================================== GETTING BALL ================================
	public void QueueNode(int count = 1) {
		// Adds pending growth and writes the new total onto the last stored move so ReplayEnd can
		// restore it.
		queueNode += count;
		moveManager.GetMove().QueueNode = queueNode;
	}

	public void AddRobalNode() {
		// A node is created when no cut-off is running or exactly one removal is left; with more
		// removals pending, the growth cancels one of them instead.
		if (!isCutingOff || cutOffCount == 1) {
			justSpawnedNode = true;
			if (cutOffCount == 1) {
				InstantiateRobalNode(robalEnd.SegmentId);
			
				// With one removal left, the new node takes the id of the slot before its list
				// index, the end piece is not paused, and the growth uses up that last removal.
				RobalNode[RobalNode.Count - 1].Initialize(RobalNode.Count - 2, GetComponent<Robal>(), false);

				RobalNode[RobalNode.Count - 1].segRenderer.SampleAnimation(RobalNode[RobalNode.Count - 1].segRendererAnimation["segment_show"].clip, 0);
			} else {
				InstantiateRobalNode(robalEnd.SegmentId + 1);
			
				RobalNode[RobalNode.Count - 1].Initialize(RobalNode.Count - 1, GetComponent<Robal>(), false);
				RobalNode[RobalNode.Count - 1].segRenderer.SampleAnimation(RobalNode[RobalNode.Count - 1].segRendererAnimation["segment_show"].clip, 0);
				robalEnd.PauseMovement(robalEnd.SegmentId + 1);
			}
			moveManager.GetMove().NodeAdded = true;
			moveManager.GetMove().QueueNode = queueNode;
			cutOffCount = 0;
		} else {
			// Example: 3 removals pending and one growth leaves 2 removals and moves the end piece
			// one slot forward, with no node created.
			robalEnd.SegmentId -= 1;
			cutOffCount -= 1;
		}
	}

	public void RemoveRobalNode(int id) {
		RobalNode[id].SelfDestroy();
	}

	public int CutOffCount {
		get {
			return cutOffCount;
		}
	}
	public bool JustCutOff {
		get {
			return justCutOff;
		}
	}

	public void CutOff(int count) {
        // A hiding last node is not counted. The removal total is capped so the body keeps at
        // least startLength - 1 nodes. Example: startLength 4, 5 nodes and 1 queued: a cut of 2
        // gives cutOffCount 2, while a cut of 5 is capped at 6 - 3 = 3.
        int snakeEndCount = 0; if (RobalNode[NodeCount].IsHiding) { snakeEndCount = 1; }
		if (RobalNode.Count + queueNode - snakeEndCount >= ((sceneManager.startLength - 1) + (cutOffCount + count))) {
			cutOffCount += count;
		} else {
			cutOffCount = RobalNode.Count + queueNode - snakeEndCount - (sceneManager.startLength - 1);
		}
		
		if (cutOffCount > 0) {
			sceneManager.moveManager.GetMove().CuttingCounter = cutOffCount;
			this.isCutingOff = true;
			this.justCutOff = true;
			// Each segment, including the end piece, gets a bounce delay of (sin(1.4 i) + 1) * 0.4
			// + 0.1, between 0.1 and 0.9 s; node 0 gets 0.5.
			for(int i = 0; i <= NodeCount + 1; i++) {
				var randTime = (Mathf.Sin(i * 1.4f) + 1) * 0.4f + 0.1f;
				if (i <= NodeCount) {
					RobalNode[i].RandomBounce(Mathf.Clamp(randTime, 0.1f, 1f));
				} else {
					robalEnd.RandomBounce(Mathf.Clamp(randTime, 0.1f, 1f));
				}
			}
		}
	}

	public void CutOffNode() {
		this.justCutOff = false;
		// Each call removes one step's worth: the first hides the end piece, and later calls
		// destroy the last node and lower the count. With nothing left to remove, or the body at
		// its minimum, FinishCutoff runs.
		if (cutOffCount > 0 && RobalNode.Count > (sceneManager.startLength - 1)) {
			if (!robalEnd.IsHiden) {
				robalEnd.Hide();
			} else {
				if (RobalNode[NodeCount].IsHiding) {
					RobalNode[NodeCount].SelfDestroy();
				}
				RobalNode[NodeCount].GetDestroy();
				moveManager.GetMove().NodeRemoved = true;
				cutOffCount--;
				sceneManager.moveManager.GetMove().CuttingCounter = cutOffCount;
			}
		} else {
 			FinishCutoff();
		}
	}

	private void FinishCutoff() {
		// If the last node was just spawned, the cut-off stays active and only the node before it
		// is cleared; otherwise the cut-off ends and the end piece is shown behind the last node.
		if (RobalNode[NodeCount].JustSpawned) {
			if (RobalNode[NodeCount - 1].IsHiding) {
				RobalNode[NodeCount - 1].SelfDestroy();
			}
		} else {
			if (RobalNode[NodeCount].IsHiding) {
				RobalNode[NodeCount].SelfDestroy();
			}
			cutOffCount = 0;
			this.isCutingOff = false;
			sceneManager.moveManager.GetMove().CuttingCounter = 0;
			this.robalEnd.SegmentId = RobalNode[NodeCount].SegmentId + 1;
			this.robalEnd.Show();
		}
	}

	//Replaying after die
	//==================================================================================
	public void ReplayAfterDie() {
		// Entry point of the crash replay: stops the crash sound and coroutine, then
		// ExplodeReverse undoes the crash and calls StartReplay.
		this.StopExplode();
		this.StartCoroutine("ExplodeReverse");
	}

	public void PrepareReplay(int moveId) {
		// Restores normal time, records whether a step was in progress, and fades the screen out
		// at once when 6 or more moves are to be undone.
		Time.timeScale = 1f;
		AnimationEvaluate.ClearLists();
		
        if (this.sceneManager.RobalState == RobalMovingState.Walking) {
			robalWasWalking = true;
        }
        this.sceneManager.RobalState = RobalMovingState.Replay;
		// Rewinds from the current move count down to moveId.
		Replay = new ReplayClass(moveManager.MoveCount, moveId);
		GameUI.Instance.topBar.FadeOutSounds(0);
		StartReplaySound();
		if (Replay.Subtract >= 6) {
			GameUI.Instance.ReplayFadeOut();
		}
	}

    public void StartReplay(){
        // Puts every segment in replay mode and starts undoing moves with ReplayMove(true).
        GameUI.Instance.GameState = GameState.Replay;
		this.StopCoroutine("ShoeBounce");
		Head.Replay(true);

        for (int i=0; i < RobalNode.Count; i++){
            RobalNode[i].Replay(true);
        }
        robalEnd.Replay(true);

		// A step in progress is replayed backward from where it stopped: a Delta of 0.05 becomes
		// 0.10. Standing starts from the current node.
		if (AnimationEvaluate.Moving) {
			AnimationEvaluate.Delta = 0.15f - AnimationEvaluate.Delta;
		} else {
			AnimationEvaluate.Delta = 0;
			lastNodeId = currNodeId;
			nextNodeId = currNodeId;
		}
		AnimationEvaluate.IsMoving(true, -1);

		// A node spawned this step is not counted, so the end piece steps back one slot.
		if (RobalNode[RobalNode.Count - 1].JustSpawned) {
			robalEnd.SegmentId -= 1;
		}
		robalEnd.State = RobalNodeState.Default;
        ReplayMove(true);
    }

	public void ReplayMove(bool firstRun = false) {
		AnimationEvaluate.ClearLists();
		
		// Each call undoes the last stored move: it walks from currNodeId back to that move's node
		// in the inverted direction, restores the body length, end-piece visibility, portal exit,
		// eaten ball and hammer wall, then deletes the move. At least two moves must be stored.
		if (!Replay.IsEnded()) {
			BaseMove move = moveManager.GetMove(moveManager.MoveCount - 1);
			BaseMove prevMove = moveManager.GetMove(moveManager.MoveCount - 2);

			currDirection = InverseDirection(move.Direction);
			currNodeId = nextNodeId;
			nextNodeId = move.NodeId;
			
			// While 6 or more moves remain, the wall-crush particles of the move 6 back are
			// reversed ahead of time.
			if (moveManager.MoveCount > 6 && Replay.Subtract >= 6) {
				BaseMove crushMove = moveManager.GetMove(moveManager.MoveCount - 6);
				if (crushMove.IsWallCrush) {
					this.moveManager.ReverseCrushParticle(crushMove.NodeId);
				}
			}

			// A hiding tail node is shown again; otherwise a move with more segments recreates a
			// node at the tail (not on the first run), and one with fewer destroys the last node.
			if (RobalNode[NodeCount].IsHiding) {
				RobalNode[NodeCount].ShowOnReplay();
			} else {
				if (move.SegmentCount > RobalNode.Count && !firstRun) {
					InstantiateRobalNode(NodeCount + 1);
					RobalNode[NodeCount].Initialize(NodeCount, this, false);
					RobalNode[NodeCount].segRenderer.SampleAnimation(RobalNode[NodeCount].segRendererAnimation["segment_show"].clip, 0);
					RobalNode[NodeCount].Replay(true);
					RobalNode[NodeCount].ShowOnReplay();
					RobalNode[NodeCount].StartMovement(false, firstRun);
					RobalNode[NodeCount].animationManager.StartWalking(-1);
					robalEnd.SegmentId = NodeCount + 1;
				} else if (move.SegmentCount < RobalNode.Count) {
					RobalNode[RobalNode.Count - 1].SelfDestroy();
				}
			}
			bool forceToBack;
			forceToBack = false;
			// Sprawdza to czy replay zaczal się od tego miejsca czy normalnie eksplodta
			if (firstRun && (robalWasWalking == true)) {
				forceToBack = true;
			}

			// The last node moves as a growing node when the previous move had fewer segments than
			// now.
			for(int i = 0; i < RobalNode.Count; i++) {
				if (i == RobalNode.Count - 1) {
					if(prevMove.SegmentCount < RobalNode.Count){
						RobalNode[i].StartMovement(true, forceToBack);
					} else if(prevMove.SegmentCount >= RobalNode.Count){
						RobalNode[i].StartMovement(false, forceToBack);
					}
				} else {
					RobalNode[i].StartMovement(false, forceToBack);
				}
				if (firstRun) {
					RobalNode[i].animationManager.StartWalking(-1);
				}

				RobalNode[i].CheckIceNode();
			}

			// The end piece's hide and show are reversed: a move where it hid shows it, and a
			// previous move where it showed hides it.
			if (move.RobalEndState == RobalNodeState.Hiding) {
				robalEnd.Show();
			}
			if (prevMove.RobalEndState == RobalNodeState.Showing || (firstRun && move.RobalEndState == RobalNodeState.Showing)) {
				robalEnd.Hide();
			}
			if (prevMove.SegmentCount < RobalNode.Count) {
				robalEnd.PauseMovement(robalEnd.SegmentId - 1);
			}

			robalEnd.StartMovement(false, forceToBack);
			if (firstRun) {
				Head.animationManager.StartWalking(-1);
			}
			Head.StartMovement(currDirection, InverseDirection(prevMove.Direction), firstRun);

			//=====================================================
			if (prevMove.PortalNodeId != -1) {
				// Stepping back into a portal's exit plays its exit effect at the previous move's
				// node.
				this.sceneManager.SetTeleportExit(this.path.pathNode[prevMove.NodeId].portalType);
			}
			lastNodeId = currNodeId;
			if (move.BallId > -1) {
				Head.animationManager.Eat(true);
			}
			if (move.IsWallCrush) {
				this.moveManager.UseHammerHead(this.nextNodeId, move.Direction, NextPathNodeId(prevMove.Direction, 1, this.currNodeId), true);
			}
			this.moveManager.ReverseBall(move.BallId, this.currNodeId);

			// Decrementing first makes Id the index of the last stored move: with 10 moves, Id
			// becomes 9 and move 9 is removed.
			Replay.Id--;
			moveManager.RemoveMove(Replay.Id);

			// Loop audio ends when 6 or fewer moves remain, and the screen fades back in at 4 or
			// fewer.
			if (Replay.Subtract <= 6 && !replayEndSound) {
				this.EndReplaySound();
			}
			if (Replay.Subtract <= 4 && GameUI.Instance.ReplayState != GameUI.Replay_State.FadeIn) {
				GameUI.Instance.ReplayFadeIn();
			}
		} else {
			// Even at the end, a last move with fewer segments than the body destroys the extra
			// tail node.
			BaseMove move = moveManager.GetMove(moveManager.MoveCount - 1);
			if (move.SegmentCount < RobalNode.Count) {
				RobalNode[RobalNode.Count - 1].SelfDestroy();
			}
			ReplayEnd();
		}
	}
	
	private void ReplayEnd() {
		// Restores a standing state from the last remaining move: cut-off and queue counters, ball
		// counts, direction and the positions of all segments, then hands control back to the UI
		// and camera.
		AnimationEvaluate.ClearLists();
		AnimationEvaluate.IsMoving(false, 1);
		Head.Replay(false);
		BaseMove move = moveManager.GetMove(moveManager.MoveCount - 1);

		// A cut-off that was running at this move resumes with its stored counter.
		if (move.CuttingCounter > 0) {
			isCutingOff = true;
			cutOffCount = move.CuttingCounter;
		} else {
			isCutingOff = false;
			cutOffCount = 0;
		}
		// Pending growth comes from the move, plus one if that move added a node.
		queueNode = move.QueueNode;
		if (move.NodeAdded) {
			queueNode++;
		}
		moveManager.AfterReplay(move.BallCountAdd, move.NextBallFor);
		currDirection = move.Direction;
		currNodeId = nextNodeId;
		nextNodeId = NextPathNodeId(currDirection);
		
		// Needs at least two stored moves, as the head's last direction comes from the
		// second-to-last one.
		Head.lastDirection = moveManager.GetMove(moveManager.MoveCount - 2).Direction;
		Head.RefreshTransform(currDirection);
		Head.animationManager.StopWalking();
		for(int i = 0; i < RobalNode.Count; i++) {
			RobalNode[i].Replay(false);
			// A just-spawned node is placed one slot back, in the slot of the node before it.
			if (RobalNode[i].JustSpawned) {
				RobalNode[i].RefreshTransform(i - 1);
			} else {
				RobalNode[i].RefreshTransform(i);
			}
			RobalNode[i].animationManager.StopWalking();
			RobalNode[i].AnimationSample();
			RobalNode[i].AnimationPause();
		}
		robalEnd.Replay(false);
		robalEnd.RefreshTransform(robalEnd.SegmentId);
		robalEnd.animationManager.StopWalking();
		robalEnd.AnimationSample();
		robalEnd.AnimationPause();
		
		robalWasWalking = false;
		if (!this.sceneManager.GameCamera.pauseZooming) {
			this.sceneManager.GameCamera.ZoomIn();
		}
		this.sceneManager.RobalState = RobalMovingState.Standing;
		GameUI.Instance.counterTextShow.Refresh(moveManager.ScoreCount);
		GameUI.Instance.ReplayEnd();
		this.StopReplaySound();
		replayEndSound = false;
		replayLoopSound = null;
		replayStartSound = null;
		GameUI.Instance.topBar.FallDown();
		if (GameUI.Instance.inventory.CheckItem(InvSlotType.Kogut)) {
			Head.HeadLightSound(true);
		}
	}
	//==================================================================================
}
