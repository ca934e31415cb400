/*
 * Records each step of the Robal along the scene path as a BaseMove in a capped history, with its
 * crossing flag, body length and ball-growth counters. BackInTime walks that history back to
 * rewind a number of counted crossings through Robal's replay. Balls are read from the children of
 * the object tagged BallsParent, and a path node's position is turned into the same grid id to
 * find the ball at that node. CheckForBall and CheckForPowerUp apply pickups, and ReverseBall
 * undoes them. SetRobal must be called before any move is recorded, because recording reads
 * RobalMain.
 */
using System.Collections.Generic;
using UnityEngine;
public class MovementManager : MonoBehaviour
{
	private PathAsset path;
	private Transform ballsParent;
	public GameObject ballOrigin;
	/// <summary>
	/// Number of crossings counted so far; BackInTime subtracts the crossings it rewinds.
	/// </summary>
	private int crossCount;
	private int scoreCount;
	private int ballCount;
	/// <summary>
	/// One entry per step, oldest first; once it holds more than moveLimit entries the oldest is
	/// dropped, which shifts every index passed to GetMove(int).
	/// </summary>
	private List<BaseMove> moveHistory = new List<BaseMove>();
	private List<BallClass> balls;
	/// <summary>
	/// Runs parallel to balls and holds each ball's grid id, so IndexOf on a grid id gives the
	/// index into balls.
	/// </summary>
	private List<int> ballIds;
	private Robal RobalMain;
	private SceneManager sceneManager;
	private int moveLimit = 40000;
	private List<Tile> additionTiles;
	/// <summary>
	/// Counts visits to four-way crossings; only every third visit counts as a crossing.
	/// </summary>
	private int bigCrossCount;
	[HideInInspector]
	public List<int> takenTimerId;
	/// <summary>
	/// Balls counted toward the next body segment; it is compared with nextBallFor.
	/// </summary>
	private int ballCountAdd;
	private int nextBallFor;
	private int bonusBallCount;
	/// <summary>
	/// Index of the ball hidden under the shoe by ChangeBallToShoe; it stays -1 until that runs.
	/// </summary>
	private int lastBallId = -1;
	private int lastEatSound;
	public BallClass shoeBonus;
	public ParticleManager crushParticle;
	public int ScoreCount => scoreCount;
	public void Initialize()
	{
		sceneManager = SceneManager.Instance;
		additionTiles = new List<Tile>();
		takenTimerId = new List<int>();
		path = sceneManager.RobalPath;
		moveHistory = new List<BaseMove>();
		ballsParent = GameObject.FindWithTag("BallsParent").transform;
		if (ballsParent == null && DebugType.Instantiate)
		{
			Debug.LogError("[MovementManager] Can't find BallsParent!");
		}
		balls = new List<BallClass>();
		ballIds = new List<int>();
		// The grid id is the text after the first '_' in the child's name, so "Ball_65" gives 65;
		// a non-numeric suffix makes int.Parse throw.
		for (int index = 0; index < ballsParent.transform.childCount; index++)
		{
			GameObject ballObject = ballsParent.transform.GetChild(index).gameObject;
			balls.Add(ballObject.GetComponent<BallClass>());
			int ballId = int.Parse(ballObject.name.Substring(ballObject.name.IndexOf('_') + 1));
			ballIds.Add(ballId);
			balls[balls.Count - 1].Initialize(ballOrigin, GetNodeIdFromId(ballId));
		}
		ResetVariables();
		LookForTakenPowerUps();
		GameUI.Instance.topBar.ResetCounters();
	}
	private int GetNodeIdFromId(int id)
	{
		// Example: id 65 gives row 2 and column 5, so the key is 2*180 + 5*2 = 370; the result is
		// the index of 370 in pathNodeId, or -1 if absent.
		int row = id / 30;
		int column = id % 30;
		return path.pathNodeId.IndexOf(row * 3 * 60 + column * 2);
	}
	public void LookForTakenPowerUps()
	{
		// For every hourglass already saved as taken on this level, hides its ball object and
		// clears the node's Hourglass flag so it cannot be picked again.
		for (int index = 0; index < path.timerId.Count; index++)
		{
			int timerNodeId = path.timerId[index];
			if (GamePlayerPrefs.level[sceneManager.LevelId].timerTaken.Contains(timerNodeId))
			{
				// Same grid index as CheckForBall, but built from path.size.x instead of
				// RobalMain.nodeWidth; both must agree or IndexOf returns -1 and balls[-1] throws.
				int gridIndex = (int)(path.pathNode[timerNodeId].localPosition.y * path.size.x / 2f) + (int)path.pathNode[timerNodeId].localPosition.x;
				int ballIndex = ballIds.IndexOf(gridIndex);
				balls[ballIndex].gameObject.SetActive(false);
				path.pathNode[timerNodeId].Hourglass = false;
			}
		}
	}
	public void SetRobal(Robal robalInst)
	{
		RobalMain = robalInst;
	}
	public void BackUpMove(Direction direction, int pathNodeId, Direction portalDirection = Direction.None, int portalNodeId = -1)
	{
		// segmentCount is the body node count, but never less than startLength - 1. A crossing
		// counts only once the history holds at least that many moves.
		float minLength = sceneManager.startLength - 1;
		float segmentCount = minLength;
		bool countsCrossing = false;
		if (RobalMain.RobalNode.Count > minLength)
		{
			segmentCount = RobalMain.RobalNode.Count;
		}
		if (moveHistory.Count >= minLength && !path.pathNode[pathNodeId].Ice && path.pathNode[pathNodeId].IsCrossRoad)
		{
			// Example: with startLength 4, moves are not counted until three are recorded; after
			// that a four-way node counts on visits 3, 6, 9 and so on.
			if (path.pathNode[pathNodeId].connectionCount == 4)
			{
				bigCrossCount++;
				if (bigCrossCount == 3)
				{
					countsCrossing = path.pathNode[pathNodeId].IsCrossRoad;
					bigCrossCount = 0;
				}
			}
			else
			{
				countsCrossing = path.pathNode[pathNodeId].IsCrossRoad;
			}
		}
		if (countsCrossing)
		{
			SetCrossCount(++crossCount);
		}
		BaseMove baseMove = new BaseMove(direction, pathNodeId, countsCrossing, (int)segmentCount, portalDirection, portalNodeId);
		moveHistory.Add(baseMove);
		// SaveParams writes to the last entry, so it must run after the Add; replay later restores
		// the counters through AfterReplay.
		SaveParams();
		if (moveHistory.Count > moveLimit)
		{
			moveHistory.RemoveAt(0);
		}
	}
	/// <summary>
	/// Applies the same counting as BackUpMove, but overwrites the newest entry, so the history
	/// must not be empty; bigCrossCount still advances.
	/// </summary>
	public void ReplaceMove(Direction direction, int pathNodeId, Direction portalDirection = Direction.None, int portalNodeId = -1)
	{
		float minLength = sceneManager.startLength - 1;
		float segmentCount = minLength;
		bool countsCrossing = false;
		if (RobalMain.RobalNode.Count > minLength)
		{
			segmentCount = RobalMain.RobalNode.Count;
		}
		if (moveHistory.Count >= minLength && !path.pathNode[pathNodeId].Ice && path.pathNode[pathNodeId].IsCrossRoad)
		{
			if (path.pathNode[pathNodeId].connectionCount == 4)
			{
				bigCrossCount++;
				if (bigCrossCount == 3)
				{
					countsCrossing = path.pathNode[pathNodeId].IsCrossRoad;
					bigCrossCount = 0;
				}
			}
			else
			{
				countsCrossing = path.pathNode[pathNodeId].IsCrossRoad;
			}
		}
		if (countsCrossing)
		{
			SetCrossCount(++crossCount);
		}
		BaseMove baseMove = new BaseMove(direction, pathNodeId, countsCrossing, (int)segmentCount, portalDirection, portalNodeId);
		moveHistory.RemoveAt(moveHistory.Count - 1);
		moveHistory.Add(baseMove);
		SaveParams();
		if (moveHistory.Count > moveLimit)
		{
			moveHistory.RemoveAt(0);
		}
	}
	public void OnRespawn()
	{
		SetCrossCount(0);
	}
	public void OnRestart()
	{
		// Tiles in additionTiles are removed from the scene's tile list before they destroy
		// themselves.
		if (additionTiles.Count > 0)
		{
			for (int i = 0; i < additionTiles.Count; i++)
			{
				sceneManager.tiles.Remove(additionTiles[i]);
				additionTiles[i].SelfDestroy();
			}
			additionTiles.Clear();
		}
		// This call must come first: it refunds the hourglasses in the old takenTimerId, and
		// Initialize then replaces that list with an empty one.
		ResetVariables();
		Initialize();
		for (int i = 0; i < balls.Count; i++)
		{
			balls[i].Restart();
		}
	}
	private void SetCrossCount(int count)
	{
		crossCount = count;
	}
	public void MoveSetAnimation(string name, float time)
	{
		// A negative time is not stored; it is only logged when debugging is on.
		if (time >= 0f)
		{
			moveHistory[moveHistory.Count - 1].SetAnimation(name, time);
		}
		else if (DebugType.Instantiate)
		{
			Debug.Log("[MovementManager] Czas animacji jest ujemny!");
		}
	}
	public void MoveSetOffset(float offset)
	{
		moveHistory[moveHistory.Count - 1].SetOffset(offset);
	}
	public BaseMove GetMove(int id)
	{
		return moveHistory[id];
	}
	public BaseMove GetMove()
	{
		return moveHistory[moveHistory.Count - 1];
	}
	public void RemoveMove(BaseMove move)
	{
		moveHistory.RemoveAt(moveHistory.IndexOf(move));
	}
	public void RemoveMove(int id)
	{
		moveHistory.RemoveAt(id);
	}
	public int MoveCount => moveHistory.Count;
	public int CrossCount => crossCount;
	/// <summary>
	/// Score beyond the level requirement; negative while the requirement is unmet.
	/// </summary>
	public int BallBonus => scoreCount - path.ballReq;
	public void ClearHistory()
	{
		moveHistory.Clear();
	}
	public bool CanEnd()
	{
		if (scoreCount >= path.ballReq)
		{
			return true;
		}
		return false;
	}
	private void ResetVariables()
	{
		SetCrossCount(0);
		scoreCount = 0;
		ballCount = 0;
		ballCountAdd = 0;
		// Balls needed before the first growth: 4 on Easy, 3 on Normal, 2 on Hard. Any other
		// difficulty keeps the previous value.
		switch (GamePlayerPrefs.Difficulty)
		{
		case GameDifficulty.Easy:
			nextBallFor = 4;
			break;
		case GameDifficulty.Normal:
			nextBallFor = 3;
			break;
		case GameDifficulty.Hard:
			nextBallFor = 2;
			break;
		}
		bonusBallCount = 0;
		shoeBonus.SetVisible(false);
		// Undoes each PickHourglass and its AddItem for this run.
		for (int i = 0; i < takenTimerId.Count; i++)
		{
			GamePlayerPrefs.RemoveItem(InvSlotType.Hourglass, 1);
			GamePlayerPrefs.RemoveTimerTaken(sceneManager.LevelId, takenTimerId[i]);
		}
	}
	public int MoveBallId(int id)
	{
		return moveHistory[id].BallId;
	}
	/// <summary>
	/// Undoes the pickup stored on a move during replay. id is the ball index saved by SetBallId,
	/// and -1 means nothing was picked.
	/// </summary>
	public void ReverseBall(int id, int nodeId)
	{
		if (id <= -1)
		{
			return;
		}
		if (path.pathNode[nodeId].Ball)
		{
			// ballCount equal to path.ballCount means the pickup being undone was the shoe, so the
			// shoe is restored and the Shoes item removed.
			if (ballCount == path.ballCount)
			{
				shoeBonus.Enable(RobalMain.Head.NormalizedDelta);
				GameUI.Instance.inventory.RemoveItem(InvSlotType.Shoes);
				balls[lastBallId].IsEnabled = true;
			}
			else if (ballCount == path.ballCount - 1)
			{
				shoeBonus.SetVisible(false);
				balls[lastBallId].SetVisible(true);
				balls[lastBallId].Enable(RobalMain.Head.NormalizedDelta);
				path.ballReq += path.pathNode[balls[lastBallId].NodeId].ballValue;
				balls[id].Enable(RobalMain.Head.NormalizedDelta);
			}
			else
			{
				balls[id].Enable(RobalMain.Head.NormalizedDelta);
			}
			scoreCount -= path.pathNode[nodeId].ballValue;
			ballCount--;
			GameUI.Instance.topBar.SetBallCounter(scoreCount, playAnimation: true, 1);
			// Closes the exit again if the score drops below the requirement.
			if (scoreCount < path.ballReq && sceneManager.exitOpen)
			{
				sceneManager.ChangeEndState(state: false);
			}
			return;
		}
		if (path.pathNode[nodeId].Shoes)
		{
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Shoes);
		}
		// Besides the inventory entry, this removes one stored hourglass and unmarks the node as
		// taken.
		if (path.pathNode[nodeId].Hourglass)
		{
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Hourglass);
			GamePlayerPrefs.RemoveItem(InvSlotType.Hourglass, 1);
			ThrowHourglass(nodeId);
		}
		if (path.pathNode[nodeId].Hammer)
		{
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Hammer);
		}
		if (path.pathNode[nodeId].Kogut)
		{
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Kogut);
		}
		if (path.pathNode[nodeId].Skates)
		{
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Skates);
		}
		balls[id].Enable(RobalMain.Head.NormalizedDelta);
	}
	private void PickHourglass(int nodeId)
	{
		GamePlayerPrefs.AddTimerTaken(sceneManager.LevelId, nodeId);
		takenTimerId.Add(nodeId);
	}
	private void ThrowHourglass(int nodeId)
	{
		GamePlayerPrefs.RemoveTimerTaken(sceneManager.LevelId, nodeId);
		takenTimerId.Remove(nodeId);
	}
	public void BackInTime(int crossLimit, bool startNow)
	{
		int crossingsFound = 0;
		// Scans newest to oldest. Example: crossLimit 2 with crossings at moves 10 and 7 replays
		// from move 7.
		for (int moveId = moveHistory.Count - 1; moveId >= 0; moveId--)
		{
			if (moveHistory[moveId].IsCrossRoad)
			{
				crossingsFound++;
			}
			if (crossingsFound == crossLimit)
			{
				crossCount -= crossLimit;
				RobalMain.PrepareReplay(moveId);
				if (startNow)
				{
					RobalMain.StartReplay();
				}
				return;
			}
		}
		// Fewer crossings than requested resets the count and replays from startLength.
		if (crossingsFound < crossLimit)
		{
			crossCount = 0;
			RobalMain.PrepareReplay(sceneManager.startLength);
			if (startNow)
			{
				RobalMain.StartReplay();
			}
		}
	}
	private void PlayEatSound(bool bigMlask)
	{
		if (bigMlask)
		{
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2b");
			return;
		}
		// Random.Range on ints excludes the upper bound, so the result is 1 to 3. A repeat of the
		// previous clip is shifted: 1 to 2, 2 to 3, 3 to 1.
		int soundNumber = Random.Range(1, 4);
		if (soundNumber == lastEatSound)
		{
			if (soundNumber < 3)
			{
				soundNumber++;
			}
			else
			{
				soundNumber = 1;
			}
		}
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, $"2a-{soundNumber}");
		lastEatSound = soundNumber;
	}
	public void CheckForBall(int nodeId)
	{
		// Grid index into ballIds; a position with no ball gives -1 and balls[-1] throws.
		int gridIndex = (int)(path.pathNode[nodeId].localPosition.y * RobalMain.nodeWidth / 2f) + (int)path.pathNode[nodeId].localPosition.x;
		int ballIndex = ballIds.IndexOf(gridIndex);
		// A ball that can no longer be eaten has already been taken, so nothing changes.
		if (!balls[ballIndex].CanEat)
		{
			return;
		}
		scoreCount += path.pathNode[nodeId].ballValue;
		GameUI.Instance.counterTextShow.ShowCounter(scoreCount, balls[ballIndex].transform.position);
		ballCount++;
		// Balls worth more than 2 queue an extra node: every second one on Easy and Normal, every
		// one on Hard.
		if (path.pathNode[nodeId].ballValue > 2)
		{
			switch (GamePlayerPrefs.Difficulty)
			{
			case GameDifficulty.Easy:
				bonusBallCount++;
				if (bonusBallCount == 2)
				{
					RobalMain.QueueNode(1);
					bonusBallCount = 0;
				}
				break;
			case GameDifficulty.Normal:
				bonusBallCount++;
				if (bonusBallCount == 2)
				{
					RobalMain.QueueNode(1);
					bonusBallCount = 0;
				}
				break;
			case GameDifficulty.Hard:
				RobalMain.QueueNode(1);
				break;
			}
		}
		// Reaching path.ballCount means this pickup is the shoe, which ChangeBallToShoe placed
		// earlier.
		if (ballCount == path.ballCount)
		{
			shoeBonus.Eat(RobalMain.Head.NormalizedDelta);
			GameUI.Instance.inventory.AddItem(InvSlotType.Shoes);
			GameUI.Instance.topBar.PlayBallZeroSound();
			RobalMain.StartCoroutine("ShoeBounce");
			balls[ballIndex].IsEnabled = false;
		}
		else
		{
			PlayEatSound(path.pathNode[nodeId].ballValue > 1);
			balls[ballIndex].Eat(RobalMain.Head.NormalizedDelta);
		}
		moveHistory[moveHistory.Count - 1].SetBallId(ballIndex);
		// When one ball is left, it becomes the shoe.
		if (ballCount == path.ballCount - 1)
		{
			ChangeBallToShoe();
		}
		GameUI.Instance.topBar.SetBallCounter(scoreCount, playAnimation: true, path.pathNode[nodeId].ballValue);
		// Clamp01 of a positive value is 1, so each ball counts once whatever its value.
		ballCountAdd += (int)Mathf.Clamp01(path.pathNode[nodeId].ballValue);
		// Growth schedule: Easy every 4 balls; Normal 3, then 2, 3, 2…; Hard 2, then 1, 2, 1…
		switch (GamePlayerPrefs.Difficulty)
		{
		case GameDifficulty.Easy:
			if (ballCountAdd == nextBallFor)
			{
				RobalMain.AddRobalNode();
				ballCountAdd = 0;
			}
			break;
		case GameDifficulty.Normal:
			if (ballCountAdd == nextBallFor)
			{
				nextBallFor = ((nextBallFor != 3) ? 3 : 2);
				RobalMain.AddRobalNode();
				ballCountAdd = 0;
			}
			break;
		case GameDifficulty.Hard:
			if (ballCountAdd == nextBallFor)
			{
				RobalMain.AddRobalNode();
				nextBallFor = ((nextBallFor != 2) ? 2 : 1);
				ballCountAdd = 0;
			}
			break;
		}
		SaveParams();
	}
	public void SaveParams()
	{
		GetMove().BallCountAdd = ballCountAdd;
		GetMove().NextBallFor = nextBallFor;
	}
	public void AfterReplay(int ballCountAdd, int nextBallFor)
	{
		this.ballCountAdd = ballCountAdd;
		this.nextBallFor = nextBallFor;
	}
	/// <summary>
	/// Takes the first ball in list order that is still edible and sits on a Ball node. The shoe
	/// moves onto it, the ball is hidden, and its value is taken off ballReq. If no ball qualifies,
	/// nothing changes after the sound.
	/// </summary>
	private void ChangeBallToShoe()
	{
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "3f");
		for (int i = 0; i < balls.Count; i++)
		{
			if (balls[i].CanEat && path.pathNode[balls[i].NodeId].Ball)
			{
				shoeBonus.transform.position = balls[i].transform.position;
				shoeBonus.Initialize(ballOrigin, balls[i].NodeId);
				shoeBonus.Enable(RobalMain.Head.NormalizedDelta);
				balls[i].SetVisible(false);
				lastBallId = i;
				path.ballReq -= path.pathNode[balls[i].NodeId].ballValue;
				break;
			}
		}
	}
	/// <summary>
	/// The ball entry at this node is the visual for the item. Every flag set on the node applies
	/// in turn, and the eaten entry is recorded on the last move so ReverseBall can undo it.
	/// </summary>
	public void CheckForPowerUp(int nodeId)
	{
		int gridIndex = (int)(path.pathNode[nodeId].localPosition.y * RobalMain.nodeWidth / 2f) + (int)path.pathNode[nodeId].localPosition.x;
		if (!balls[ballIds.IndexOf(gridIndex)].CanEat)
		{
			return;
		}
		if (path.pathNode[nodeId].CutOff)
		{
			RobalMain.CutOff(4);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2f");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take scissors!");
			}
		}
		if (path.pathNode[nodeId].Hammer)
		{
			GameUI.Instance.inventory.AddItem(InvSlotType.Hammer);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2e");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take hammer!");
			}
		}
		if (path.pathNode[nodeId].Shoes)
		{
			GameUI.Instance.inventory.AddItem(InvSlotType.Shoes);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2c");
			RobalMain.StartCoroutine("ShoeBounce");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take shoes!");
			}
		}
		if (path.pathNode[nodeId].Hourglass)
		{
			GameUI.Instance.inventory.AddItem(InvSlotType.Hourglass);
			GamePlayerPrefs.AddItem(InvSlotType.Hourglass, 1, updateBalance: true);
			PickHourglass(nodeId);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2d");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take hourglass!");
			}
		}
		if (path.pathNode[nodeId].Kogut)
		{
			GameUI.Instance.inventory.AddItem(InvSlotType.Kogut);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2g");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take kogut!");
			}
		}
		if (path.pathNode[nodeId].Skates)
		{
			GameUI.Instance.inventory.AddItem(InvSlotType.Skates);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2h");
			if (DebugType.Robal)
			{
				Debug.Log("[Robal] Take skates!");
			}
		}
		balls[ballIds.IndexOf(gridIndex)].Eat(RobalMain.Head.NormalizedDelta);
		moveHistory[moveHistory.Count - 1].SetBallId(ballIds.IndexOf(gridIndex));
	}
	/// <summary>
	/// Starts the head's eat animation only when the item at this node can still be eaten; nothing
	/// is consumed.
	/// </summary>
	public void CheckForEatAnimation(int nodeId)
	{
		int gridIndex = (int)(path.pathNode[nodeId].localPosition.y * RobalMain.nodeWidth / 2f) + (int)path.pathNode[nodeId].localPosition.x;
		if (balls[ballIds.IndexOf(gridIndex)].CanEat)
		{
			RobalMain.Head.animationManager.Eat(false);
		}
	}
	public void UseHammerHead(int nodeId, Direction direction, int nextNodeId, bool onReplay = false)
	{
		if (DebugType.Robal)
		{
			Debug.Log("[Robal] Hammer Use!");
		}
		// Both sides of the wall edge get the onReplay value, so a live break sets them to false
		// and a replay call sets them to true.
		path.pathNode[nodeId].needHammer[(int)direction] = onReplay;
		path.pathNode[nextNodeId].needHammer[(int)RobalMain.InverseDirection(direction)] = onReplay;
		int wallNodeId = path.pathNode[nodeId].wallNodeId;
		if (wallNodeId == -1 && DebugType.Exception)
		{
			Debug.LogError("[UseHammerHead] Invalid wallNodeId for node " + nodeId);
		}
		sceneManager.DestroyWall(wallNodeId, onReplay);
		GameUI.Instance.gameCamera.cameraShake.Shake();
		// Effects play only on a live hit: 120 particles at the wall object named from wallUpId, 5
		// units toward negative z.
		if (!onReplay)
		{
			Transform wallTransform = GameObject.Find($"Murki_{path.wallNode[wallNodeId].wallUpId}").transform;
			crushParticle.SetPosition(wallTransform.position - new Vector3(0f, 0f, 5f));
			crushParticle.SetRotation(new Vector3(270f, 0f, 0f));
			crushParticle.Emit(120);
			SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "7a");
		}
	}
	/// <summary>
	/// Places the particles exactly as UseHammerHead does, then plays them in reverse.
	/// </summary>
	public void ReverseCrushParticle(int nodeId)
	{
		int wallNodeId = path.pathNode[nodeId].wallNodeId;
		if (wallNodeId == -1 && DebugType.Exception)
		{
			Debug.LogError("[UseHammerHead] Invalid wallNodeId for node " + nodeId);
		}
		Transform wallTransform = GameObject.Find($"Murki_{path.wallNode[wallNodeId].wallUpId}").transform;
		crushParticle.SetPosition(wallTransform.position - new Vector3(0f, 0f, 5f));
		crushParticle.SetRotation(new Vector3(270f, 0f, 0f));
		crushParticle.Reverse();
	}
}
