/*
 * Fills the level result pop-up from GamePlayerPrefs for a global level id: score, bonus, their
 * sum, stars and the play button sprite.
 */
using UnityEngine;

public class LevelResult : PopUp {
	
	public SpriteText time;
	public SpriteText bonus;
	public SpriteText totalTime;
	public GameObject[] stars;
	public GameObject[] playButtonSprite;
	
	/// <summary>
	/// Stays -1 until PrepareShow runs; LevelMenu checks for that before Again.
	/// </summary>
	private int selectedLevel = -1;
	public int SelectedLevel
	{
		get
		{
			return selectedLevel;
		}
	}
	
	#region pop up
	
	public void PrepareShow(int levelId)
	{
		selectedLevel = levelId;
		LoadLevelData(levelId);
	}
	
	private void LoadLevelData(int id)
	{
		time.Text = GamePlayerPrefs.level[id].score.ToString();
		bonus.Text = GamePlayerPrefs.level[id].bonus.ToString();
		totalTime.Text = (GamePlayerPrefs.level[id].score + GamePlayerPrefs.level[id].bonus).ToString();
		
		// The saved star count turns on that many of the three stars; 2 shows stars 0 and 1.
		for(int i=0; i<3; i++)
		{
			if(GamePlayerPrefs.level[id].stars > i)
			{
				stars[i].SetActive(true);
			}
			else
			{
				stars[i].SetActive(false);	
			}
		}
		
		if(!GamePlayerPrefs.level[id].isFinished)
		{
			playButtonSprite[0].SetActive(true);
			playButtonSprite[1].SetActive(false);	
		}
		else
		{
			playButtonSprite[0].SetActive(false);
			playButtonSprite[1].SetActive(true);
		}
	}
	
	#endregion
}
