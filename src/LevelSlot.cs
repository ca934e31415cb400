using UnityEngine;

/// <summary>
/// One level on a LevelMenu page, cloned from LevelMenu.slotOrigin. Its looks come from
/// GamePlayerPrefs.level; a tap on its collider reaches LevelMenu.LevelSelected through
/// LevelScreenSlider, which tells taps from drags.
/// </summary>
public class LevelSlot : MonoBehaviour
{
	public GameObject lockSprite;
	public GameObject finishedSprite;
	/// <summary>
	/// The circle drawn for a normal level and for a mini-game level; their names are the frame
	/// names LevelMenu gives its selector.
	/// </summary>
	public GameObject normalCircle;
	public GameObject miniCircle;
	
	public BroadcastCollider broadcastCollider;
	
	private int levelId;
	
	/// <summary>
	/// index is the slot on the chapter page (0 to 31), chapterId is zero-based.
	/// </summary>
	public void Initialize(int index, int chapterId)
	{
		levelId = index + 32 * chapterId;
		LevelData data = GamePlayerPrefs.level[levelId];
		
		bool minigame = IsMinigameLevel();
		miniCircle.SetActive(minigame);
		normalCircle.SetActive(!minigame);
		
		// A bonus level also stays locked until the shoe count reaches its cost, as ResultPop
		// checks before going on to it.
		lockSprite.SetActive(!data.isUnlocked || data.unlockCost > GamePlayerPrefs.ShoeCount);
		finishedSprite.SetActive(data.isFinished);
	}
	
	/// <summary>
	/// Every 4th level is the mini-game (bonus) level.
	/// </summary>
	public bool IsMinigameLevel()
	{
		return (levelId + 1) % 4 == 0;
	}
	
	/// <summary>
	/// Does not restart the lock animation while it is still playing.
	/// </summary>
	public void PlayLockAnimation()
	{
		if(!lockSprite.animation.isPlaying)
		{
			lockSprite.animation.Play();
		}
	}
	
	public void DestroySelf()
	{
		Destroy(gameObject);
	}
}
