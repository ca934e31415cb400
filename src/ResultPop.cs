/*
 * Shows the result of a finished level. CountResult computes a time score from 0 to 500 and a
 * bonus from 0 to 250, plus 250 when three shoes are held. SendResult then stores stars, flags and
 * records in GamePlayerPrefs, and Show opens the popup after a delay. When the show animation
 * ends, the coroutines ScoreCount, BonusScoreCount and ShoeScoreCount run in turn, counting the
 * numbers up and lighting stars as thresholds pass. isCounting marks this phase, and SkipCounting
 * stops the chain and shows the final values at once. On Easy, EasyMode replaces the shown totals
 * with a reduced score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResultPop : MonoBehaviour 
{
	/// <summary>
	/// The values match indexes in the button list, which ButtonClicked looks up with IndexOf, so
	/// the list order must follow Again, Select, Next, Skip.
	/// </summary>
	public enum Buttons
	{
		Again,
		Select,
		Next,
		Skip
	}
	
	public StarClass[] Star;
    public SpriteText scoreValue;
    public SpriteText bonusValue;
    public SpriteText totalValue;
	
	public List<ButtonClass> button;
	public GameObject parent;

	public BroadcastCollider bkgCollider;
	private bool isVisible = false;
	public bool IsVisible{ get{ return isVisible; } }
	
	/// <summary>
	/// These are the thresholds for one, two and three stars. CheckStar awards a star when the
	/// score reaches or passes a limit, so 500 earns two.
	/// </summary>
	int[] star_limit = {200, 500, 800};
	/// <summary>
	/// STAR_COUNT bounds the loop in CheckStar and must not exceed the three entries of star_limit
	/// or the length of Star.
	/// </summary>
	public int STAR_COUNT;
	
	private int perfectTime = 0;
	private int maxScore = 0;
	private int currScore = 0;
	private int bonusScore = 0;
	
	private int currTime = 0;
	
	/// <summary>
	/// starScore counts stars from the difficulty-adjusted score that is saved. tempStarScore
	/// counts stars from the unadjusted total and is used only when counting is skipped.
	/// </summary>
	private int starScore = 0;
	private int tempStarScore = 0;

	/// <summary>
	/// This holds the stars lit so far during the count animation.
	/// </summary>
	private int starScoreTemp = 0;
	private float currScoreTemp = 0;
	private float bonusScoreTemp = 0;
	
	public GameObject[] shoe;
	public GameObject easy_Star, easy_Shoe;
	public GameObject buttonsObj;
	public AnimationPlayer backObj;
	
	void Start()
	{
		Hidden();
		ConnectButtons();
	}
	
	public void Initialize()
	{
		isVisible = false;
		
		perfectTime = SceneManager.Instance.RobalPath.perfectTime;
		maxScore = SceneManager.Instance.RobalPath.maxScore;
		
		scoreValue.Text = string.Format("{0}", 0);
		bonusValue.Text = "0";
		totalValue.Text = string.Format("{0}/{1}", 0, maxScore);
		
		Star[0].Initialize();
		Star[1].Initialize();
		Star[2].Initialize();

		CheckNext();
		
		for(int i=0; i<shoe.Length; i++)
			shoe[i].SetActive(false);
		
		FocusOffButtons();
		
	}
	
	private void CheckNext()
	{
		// This is the level number within its chapter, with 32 levels per chapter; LevelId 40 in
		// chapter 2 gives 40 - 32 = 8.
		int levelId = SceneManager.Instance.LevelId - ( ( SceneManager.Instance.chapterId - 1 ) * 32 );
		
		// LevelId 94 hides Again and Select and focuses Next at index 2. Local level 31 hides Next
		// and focuses Select. Otherwise Next is shown and focused. buttonsCount limits how far
		// joystick navigation moves.
		if(SceneManager.Instance.LevelId == 94)
		{
			button[0].gameObject.SetActive(false);
			button[1].gameObject.SetActive(false);
			buttonsCount = 1;
			
			buttonFocusIdx = 2;
		}
		else if(levelId == 31)
		{
			button[2].gameObject.SetActive(false);
			buttonsCount = 2;
			
			buttonFocusIdx = 1;
		}
		else
		{
			button[2].gameObject.SetActive(true);
			buttonsCount = 3;
			
			buttonFocusIdx = 2;
		}
		
	}
	
	public virtual void ConnectButtons()
	{
		for(int i=0; i<button.Count; i++)
			button[i].ButtonWasClicked += new ButtonClicked(ButtonClicked);
	}
	
	public virtual void ButtonClicked( ButtonClass buttonClicked )
	{
		// A button missing from the list gives -1, and the default case ignores it.
		switch( button.IndexOf(buttonClicked) )
		{
		case (int)Buttons.Again:
			button[0].animationPlayer.Play();
			// Restart waits for the button animation to end; PlayAgain removes this handler again,
			// and a second click before then keeps one handler.
			button[0].animationPlayer.onAnimationEnded -= new OnAnimationEnded(PlayAgain);
			button[0].animationPlayer.onAnimationEnded += new OnAnimationEnded(PlayAgain);
			break;
		case (int)Buttons.Next:
			PlayNext();
			break;
		case (int)Buttons.Skip:
			SkipCounting();
			break;
		case (int)Buttons.Select:
            SelectLevel();
            break;
        default:
            break;
		}
    }
	
	void PlayAgain(string name)
	{
		// The handler removes itself first, so one animation end restarts the game only once.
		button[0].animationPlayer.onAnimationEnded -= new OnAnimationEnded(PlayAgain);
		Hide();
        GameUI.Instance.RestartGame();
	}
	
	void PlayNext()
	{
        Loading.wantAdvert = true;

		if(SceneManager.Instance.LevelId == 94)
		{
			GameManager.Instance.LoadMovieScene( 4, Menu.MenuScreens.MainMenu );
			GameUI.Instance.ChangeScene();
		}
		else if(GamePlayerPrefs.level[SceneManager.Instance.LevelId + 1].unlockCost > GamePlayerPrefs.ShoeCount)
		{
			// When the entry at LevelId + 1 costs more shoes than the player holds, the entry at
			// LevelId + 2 loads if it is unlocked; otherwise nothing loads. For example, LevelId
			// 10 skips to 12.
			if(GamePlayerPrefs.level[SceneManager.Instance.LevelId + 2].isUnlocked)
			{
				GameManager.Instance.LoadLevel( SceneManager.Instance.LevelId + 2 );
				GameUI.Instance.ChangeScene();
			}
		}
		else
		{
			GameManager.Instance.LoadLevel( SceneManager.Instance.LevelId + 1 );
			GameUI.Instance.ChangeScene();
		}
        
	}
	
	void SelectLevel()
	{
		// The chapter is passed zero-based together with the level number within that chapter.
		int levelId = SceneManager.Instance.LevelId - ( ( SceneManager.Instance.chapterId - 1 ) * 32 );

		GameManager.Instance.ReturnToLevelSelection( levelId , (SceneManager.Instance.chapterId-1) );
        GameUI.Instance.ChangeScene();
	}
	
	void Hide()
	{
		isVisible = false;
	}
	
	public void Show()
	{
		Initialize();
		
		StartCoroutine( "ShowDelay" );
	}
	
	/// <summary>
	/// isVisible is set at once, but the popup appears only after 0.6 s, and input stays disabled
	/// until ShowEnded.
	/// </summary>
	IEnumerator ShowDelay()
	{
		isVisible = true;
		
		GameUI.Instance.DisableInput();
		
		yield return new WaitForSeconds( 0.6f );
		
		parent.SetActive( true );
		
		backObj.Play( "result_show", 0, 1, -1 );
		buttonsObj.animation.Play();
		
		// ShowEnded unsubscribes itself, so it runs once per show and then starts the count.
		backObj.onAnimationEnded += ShowEnded;
		
	}
	
	void ShowEnded(string name)
	{
		backObj.onAnimationEnded -= ShowEnded;
		
		GameUI.Instance.EnableInput();
		
		StartCoroutine( "ScoreCount" );
	}
	
	public void Hidden()
	{
		isVisible = false;
		
		parent.SetActive( false );
	}
	
	void SkipCounting()
	{
		// Skipping applies only while counting; outside that phase the Skip button does nothing.
		if(!isCounting)
		{
			return;
		}
		else
		{
			isCounting = false;

			// The coroutines were started by name, so stopping them by the same names halts
			// whichever one is running.
			StopCoroutine( "ScoreCount" );
			StopCoroutine( "BonusScoreCount" );
			StopCoroutine( "ShoeScoreCount" );

			scoreValue.Text = currScore.ToString();
			bonusValue.Text = bonusScore.ToString();
			totalValue.Text = string.Format( "{0}/{1}", (currScore + bonusScore), maxScore );
			
			if( countSound != null )
				countSound.Stop( true );
			
			// Stars come from tempStarScore, the unadjusted total, not from the partial animated
			// count.
			for(int i=0; i<tempStarScore; i++)
				Star[i].ShowNow();
			
			// Each shoe jumps to the end of its clip, so shoe needs at least as many entries as
			// the shoes held.
			for(int i=0; i<GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes); i++)
			{
				shoe[i].SetActive( true );
				shoe[i].SampleAnimation( shoe[i].animation.clip, shoe[i].animation.clip.length );
			}
			if( GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes) == 3)
				shoeBonus.SetActive(true);
			
			if(GamePlayerPrefs.Difficulty == GameDifficulty.Easy)
				EasyMode( true );
		}
	}
	
	// 게임 클리어 했을 때
	public void CountResult( int currTime, int currScore )
	{
		this.shoeBonus.SetActive(false);
		lastShoeSprite.renderer.material.SetFloat( "_gray", 0f );
		
		easy_Shoe.SetActive(false);
		easy_Star.SetActive(false);
		
		// 현재 엔딩 완료 시간 기준 500 ~ 250
        if (currTime <= perfectTime)
        {
			this.currScore = 500;
        }
        else
        {
			// The time score falls linearly from 500 at perfectTime to 0 at three times
			// perfectTime. For example, perfectTime 60 and currTime 90 give 750 - ceil(375) = 375.
			this.currScore = 750 - Mathf.CeilToInt(250 * ((float)currTime / perfectTime));
			this.currScore = Mathf.Clamp(this.currScore, 0, 500);
        }

		
		// Here currScore is the parameter (the collected count), not the time-score field set
		// above. The count maps from ballReq to totalScoreCount onto 0 to 250; ballReq 10, total
		// 30 and 20 collected give ceil(0.5 * 250) = 125.
		bonusScore = Mathf.CeilToInt( ( ((float)currScore - SceneManager.Instance.RobalPath.ballReq) / (SceneManager.Instance.RobalPath.totalScoreCount - SceneManager.Instance.RobalPath.ballReq) ) * 250 );
		
		bonusScore = Mathf.Clamp( bonusScore, 0, 250 );
		
		// Three shoes add a flat 250 after the clamp, so the bonus can reach 500.
		if( GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes) == 3)
			bonusScore += 250;
		
		
		// The star counters are reset so that CheckStar starts again from the first star.
		starScoreTemp = 0;
		starScore = 0;
		tempStarScore = 0;
		
		this.currTime = currTime;
		
		SendResult();
		Show();
	}
	
	void SendResult()
	{
		// Easy keeps only what exceeds 700, capped at 300, so 900 becomes 200. Hard multiplies by
		// 1.2 and floors, so 600 becomes 720.
		int finalScore = currScore + bonusScore;
		int thisShoeCount = GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes);
		
		switch( GamePlayerPrefs.Difficulty )
		{
		case GameDifficulty.Easy:
			finalScore = Mathf.Clamp( finalScore - 700, 0, 300 );
			// Easy caps the saved shoe count at 2.
			thisShoeCount = Mathf.Clamp( thisShoeCount, 0, 2 );
			break;
		case GameDifficulty.Hard:
			finalScore = Mathf.FloorToInt( finalScore * 1.2f );
			break;
		}
		
		
		// With show set to false, every reached star is counted at once, and no star animates or
		// plays a sound.
		CheckStar( finalScore, ref starScore, false );
		CheckStar( currScore + bonusScore, ref tempStarScore, false );
		
        // Any taken timers flag the data for writing and are then cleared.
        if(GameUI.Instance.sceneManager.moveManager.takenTimerId.Count > 0)
		{
			GamePlayerPrefs.commitLevelData = true;
			GameUI.Instance.sceneManager.moveManager.takenTimerId.Clear();
		}
            
        // The index into GamePlayerPrefs.level is RobalPath.levelId minus one.
        int levelId = SceneManager.Instance.RobalPath.levelId - 1;

		// On the first clear, the level is marked finished and UnlockLevel is called with this
		// level's chapter.
		if(!GamePlayerPrefs.level[levelId].isFinished)
		{
			GamePlayerPrefs.commitLevelData = true;
			
			GamePlayerPrefs.level[levelId].isFinished = true;
			
			GamePlayerPrefs.UnlockLevel( GamePlayerPrefs.ChapterId(levelId) );
		}
        // A true result flags the data for writing.
        if (GamePlayerPrefs.SetLevelScoreCount(levelId, starScore, thisShoeCount))
            GamePlayerPrefs.commitLevelData = true;
        // A new record is stored only when it beats the saved score plus bonus, compared as it is
        // saved (Hard saves the values before its 1.2); the data is written once at the end if any
        // step flagged it.
        if (GamePlayerPrefs.level[levelId].score + GamePlayerPrefs.level[levelId].bonus < (GamePlayerPrefs.Difficulty == GameDifficulty.Hard ? currScore + bonusScore : finalScore))
        {
			GamePlayerPrefs.commitLevelData = true;
			
            int eScore = currScore;
			int eBonus = bonusScore;
			int eFinalScore = finalScore;
			
			// On Easy the record stores bonus 0 and a score of currScore - (700 - bonusScore),
			// clamped to 0 to 300. For example, 450 with bonus 300 gives 450 - 400 = 50. EasyMode
			// uses the same formula.
			switch( GamePlayerPrefs.Difficulty )
			{
			case GameDifficulty.Easy:
				eFinalScore = 700;
				eBonus = 0;
				eFinalScore -= bonusScore;
				eScore = Mathf.Clamp(currScore - eFinalScore, 0, 300);
				break;
			}
            GamePlayerPrefs.SetLevelData(levelId, eScore, eBonus, currTime);
		}

        // Each of these flags is set only once, and only the first time its condition holds.
        if (SceneManager.Instance.TimerUseCount == 0 && GamePlayerPrefs.level[levelId].noTimer == false)
        {
            GamePlayerPrefs.level[levelId].noTimer = true;
            GamePlayerPrefs.commitLevelData = true;
        }
        if (currTime <= perfectTime && GamePlayerPrefs.level[levelId].maxTime == false)
        {
            GamePlayerPrefs.level[levelId].maxTime = true;
            GamePlayerPrefs.commitLevelData = true;
        }
        // SerialKiller grows with each clear without a restart and drops to 0 after a restart.
        if (SceneManager.Instance.WasRestarted == false)
            GameManager.Instance.SerialKiller++;
        else
            GameManager.Instance.SerialKiller = 0;			
        
		// All the flagged changes are written in a single commit.
		if(GamePlayerPrefs.commitLevelData)
            GamePlayerPrefs.CommitLevelData();

		SocialPlatform.ReportCurrentScore();
	}
	
	void CheckStar( int score, ref int _starCount, bool show=true )
	{
        // Counting starts from the stars already earned, so no star is counted twice across calls.
        // With show true, each call lights at most one star and returns. With show false, all
        // reached stars are counted; for example, 850 from 0 gives 3.
        for (int i = _starCount; i < STAR_COUNT; ++i)
        {
            if (score > star_limit[i] || Mathf.Approximately(score, star_limit[i]))
            {
            	if(show)
                	Star[i].Show();
                _starCount++;
            	if(show)
				{
					SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "4c_short");
					return;
				}
            }

        }

	}
	
	bool isCounting = false;
	SoundPlayer countSound;
	
	public GameObject shoeBonus, lastShoeSprite;
	
	/// <summary>
	/// The count runs at 250 points per real-time second, so Time.timeScale does not affect it. The
	/// clamp makes the equality check end the loop on the last step.
	/// </summary>
	IEnumerator ScoreCount()
	{
		isCounting = true;

        if (currScore > 0)
        {
            countSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.FadeOut, "4a");
            countSound.fadeTime = 0.3f;
        }

		float timeNow = Time.realtimeSinceStartup;
		float lastTime = timeNow;
		currScoreTemp = 0;
		// With currScore 0 the loop is skipped and the bonus count starts at once.
		while( currScoreTemp < currScore )
		{
			timeNow = Time.realtimeSinceStartup;
			
			currScoreTemp += (timeNow - lastTime) * 250;
			lastTime = timeNow;

			if(currScoreTemp > currScore)
				currScoreTemp = currScore;

			scoreValue.Text = ((int)currScoreTemp).ToString();
			totalValue.Text = string.Format( "{0}/{1}", (int)currScoreTemp, maxScore );
			
			
			CheckStar( (int)currScoreTemp, ref starScoreTemp );
			
			
			if(currScoreTemp == currScore)
				break;
			yield return null;
		}

		StartCoroutine( "BonusScoreCount" );
		
	}
	
	IEnumerator BonusScoreCount()
	{
		float timeNow = Time.realtimeSinceStartup;
		float lastTime = timeNow;
		int shoeBonus = 0;
		
		// The flat shoe bonus is left out of this count; ShoeScoreCount adds it once all three
		// shoes have appeared.
		if( GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes) == 3)
			shoeBonus = 250;
		
		bonusScoreTemp = 0;
		while( bonusScoreTemp < (bonusScore - shoeBonus) )
		{
			timeNow = Time.realtimeSinceStartup;
			
			bonusScoreTemp += (timeNow - lastTime) * 250;
			lastTime = timeNow;

			if(bonusScoreTemp > (bonusScore - shoeBonus))
				bonusScoreTemp = bonusScore - shoeBonus;
			
			
			bonusValue.Text = ((int)bonusScoreTemp).ToString();
			int totalScore = currScore + (int)bonusScoreTemp;
			totalValue.Text = string.Format( "{0}/{1}", totalScore, maxScore );
			
			CheckStar( totalScore, ref starScoreTemp );
			
			
			if(bonusScoreTemp == (bonusScore - shoeBonus))
				break;
			yield return null;
		}
		
		if( countSound != null )
			countSound.Stop( true );
		
		// With shoes, ShoeScoreCount continues the chain. Without shoes, Easy waits 0.8 s and
		// applies EasyMode.
		if(GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes) > 0)
		{
			StartCoroutine( "ShoeScoreCount" );
		}
		else
		{
			if(GamePlayerPrefs.Difficulty == GameDifficulty.Easy)
			{
				yield return new WaitForSeconds( 0.8f );
				EasyMode( false );
			}
		}
		
	}
	
	IEnumerator ShoeScoreCount()
	{
		for(int i=0; i<GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes); i++)
		{
			// Shoes appear 0.4 s apart, and Sample applies the clip's current pose immediately.
			yield return new WaitForSeconds( 0.4f );
			shoe[i].SetActive( true );
			shoe[i].animation.Play();
			shoe[i].animation.Sample();
		}
		
		if( GameUI.Instance.inventory.ItemCount(InvSlotType.Shoes) == 3)
		{
			shoeBonus.SetActive(true);
			bonusValue.Text = bonusScore.ToString();
			totalValue.Text = string.Format( "{0}/{1}", (currScore + bonusScore), maxScore );
			CheckStar( (currScore + bonusScore), ref starScoreTemp );
		}
		
		// Counting is marked done before the Easy delay, so a skip during that wait does nothing.
		isCounting = false;
		
		if(GamePlayerPrefs.Difficulty == GameDifficulty.Easy)
		{
			yield return new WaitForSeconds( 0.8f );
			EasyMode( false );
		}
	}
	
	// 난이도 Easy 일때
	void EasyMode( bool skip )
	{
		// The displayed score is currScore - (700 - bonusScore), clamped to 0 to 300, with bonus
		// 0. For example, currScore 500 and bonus 250 give 500 - 450 = 50.
		int eScore = currScore;
		int eBonus = bonusScore;
		int eFinalScore = 700;

		eBonus = 0;
		eFinalScore -= bonusScore;
		
		eScore = Mathf.Clamp( currScore - eFinalScore, 0, 300 );
		

		int eTotalValue = eScore + eBonus;
		
		scoreValue.Text = eScore.ToString();
		bonusValue.Text = eBonus.ToString();
		totalValue.Text = string.Format( "{0}/{1}", eTotalValue, maxScore );
		

		// A total below 200 hides all three stars; otherwise only the first star stays.
		if(eTotalValue < star_limit[0])
		{
			Star[0].gameObject.SetActive( false );
			Star[1].gameObject.SetActive( false );
			Star[2].gameObject.SetActive( false );
		}
		else
		{
			Star[1].Hide();
			Star[2].Hide();
		}

		// CountResult resets this value to 0 at the start of the next result.
		lastShoeSprite.renderer.material.SetFloat( "_gray", 1f );
		easy_Star.SetActive(true);
		easy_Shoe.SetActive( true );
		
		// When skipping, the Easy markers appear without playing their animations.
		if(!skip)
		{
			easy_Star.animation.Play();
			easy_Shoe.animation.Play();
		}
		
		isCounting = false;
	}
	
	// joystick 관연
	public void Update()
	{	
        if (GameUIBase.Instance.keyManager.GetBackDown())
        {
			MenuBack();
		}
		
	}
	
	public void FocusOffButtons()
	{
		for ( int i=0; i< button.Count; i++ ) 
			button[i].FocusOffState();
	}
	
	public void FocusOnButton()
	{
		// Focus goes to Next when it is visible, otherwise to Select.
		if(button[2].gameObject.activeSelf)
			buttonFocusIdx = 2;
		else
			buttonFocusIdx = 1;
		button[buttonFocusIdx].FocusOnState();
	}
	
	public void JoyPadAttached( bool state )
	{
		if(!state)
		{
			FocusOffButtons();
		}
		else
		{
			GameUIBase.Instance.keyManager.inputArrow = true;
			
			FocusOnButton();
		}
		
	}
	
	
	
	
	
	// joystick 관연
	protected bool isDelayed = false;
	int buttonFocusIdx = 0;
	int buttonsCount = 3;
	
	/// <summary>
	/// isDelayed stays true for 0.3 s of wall-clock time after each joystick move.
	/// </summary>
	IEnumerator InputDelay()
	{
		isDelayed = true;

		DateTime waitTime = DateTime.Now.AddSeconds( 0.3f );
		while(DateTime.Now < waitTime)
		{
			yield return null;
		}
			
		isDelayed = false;
	}
	
	// 조이스틱 동작
	public void MenuLeft()
	{
		// 버튼이 하나일 경우, 처리 안함
		if(buttonsCount == 1)
			return;
		
		StartCoroutine( "InputDelay" );
		
		// The index wraps within buttonsCount; with 2 buttons, 0 moves to 1, so the hidden Next
		// button at index 2 is never reached.
		button[buttonFocusIdx].FocusOff();
		buttonFocusIdx--;
		if(buttonFocusIdx == -1)
			buttonFocusIdx = (buttonsCount - 1);
		button[buttonFocusIdx].FocusOn();
	}
	
	public void MenuRight()
	{
		// 버튼이 하나일 경우, 처리 안함
		if(buttonsCount == 1)
			return;
		
		StartCoroutine( "InputDelay" );
		
		button[buttonFocusIdx].FocusOff();
		buttonFocusIdx++;
		if(buttonFocusIdx == (buttonsCount))
			buttonFocusIdx = 0;
		button[buttonFocusIdx].FocusOn();
	}
	
	public void MenuSelect()
	{
		// While the score is still counting, Select skips the count instead of clicking the
		// focused button.
		if(isCounting)
			SkipCounting();
		else
			button[buttonFocusIdx].Click();
	}
	
	public void MenuBack()
	{
		SkipCounting();
	}

}
