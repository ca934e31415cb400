/*
 * Shows the end-of-level result panel. CountResult saves the score and progress, then Show waits
 * 0.6 s with input disabled, reveals the panel and plays its animation through an AnimationPlayer.
 * When that animation ends, input comes back and a coroutine counts the displayed score up while
 * stars appear at their thresholds. The Skip button, select or back jumps straight to the final
 * values. Buttons are found in the button list by the Buttons enum, and the menu methods move a
 * focus index across them for key or pad input, leaving out Next when the following level cannot
 * be played.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResultPopMini : MonoBehaviour
{
    //count properties
    public StarClass[] Star;
    public SpriteText timeValue;
    public SpriteText totalValue;
    /// <summary>
    /// How many stars CheckStar checks; Star and MiniGameBase.instance.star_limit need at least
    /// this many entries.
    /// </summary>
    public int STAR_COUNT;
    /// <summary>
    /// Final score shown when counting ends, never below zero.
    /// </summary>
    private int currScore;
    /// <summary>
    /// Stars earned for the final score, worked out before counting starts.
    /// </summary>
    private int starScore;
    /// <summary>
    /// Stars already shown while counting.
    /// </summary>
    private int starScoreTemp;
    public int[] star_limit = new int[3];
    /// <summary>
    /// Score shown so far during counting.
    /// </summary>
    private float currScoreTemp;

    //buttons 
    public List<ButtonClass> button;
    public enum Buttons
    {
        Again = 0,
        Select = 1,
        Next = 2,
        Skip = 3
    }
    /// <summary>
    /// Number of buttons that focus moves through; a value of 2 leaves out Next, whose enum value
    /// is 2.
    /// </summary>
    int buttonsCount = 3;

    //animation
    public GameObject parent;
    public GameObject buttonsObj;    
    public AnimationPlayer backObj;
    public BroadcastCollider bkgCollider;    
    bool isVisible;
    bool isCounting;
    
    //controls
    int buttonFocusIdx;
    protected bool isDelayed;

    private void Start()
    {
        Hidden();
        ConnectButtons();
    }

    public void Initialize()
    {
        isVisible = false;
        totalValue.Text = string.Format("{0}/{1}", 0, MiniGameBase.instance.MaxScore);
        Star[0].Initialize();
        Star[1].Initialize();
        Star[2].Initialize();

        FocusOffButtons();
    }

    void CheckNext()
    {
        // Next is hidden for the last level, when the next index is a multiple of 32 (the chapter
        // size used in SelectLevel), or when the next level is locked.
        if (MiniSceneManager.Instance.LevelId >= GamePlayerPrefs.LEVELS_COUNT - 1 ||
           (MiniSceneManager.Instance.LevelId + 1) % 32 == 0 ||
           !GamePlayerPrefs.level[MiniSceneManager.Instance.LevelId + 1].isUnlocked)
        {
            buttonsCount = 2;
            button[(int)Buttons.Next].gameObject.SetActive(false);
        }
        else
        {
            buttonsCount = 3;
            button[(int)Buttons.Next].gameObject.SetActive(true);
        }
    }    

    public virtual void ConnectButtons()
    {
        for (int i = 0; i < button.Count; i++)
        {
            button[i].ButtonWasClicked += ButtonClicked;
        }
    }

    public virtual void ButtonClicked(ButtonClass buttonClicked)
    {
        switch (button.IndexOf(buttonClicked))
        {
            case (int)Buttons.Again:
                button[(int)Buttons.Again].animationPlayer.Play();
                // The restart waits for the press animation, and the handler unsubscribes itself
                // in PlayAgain; a second click before then keeps one handler.
                button[(int)Buttons.Again].animationPlayer.onAnimationEnded -= PlayAgain;
                button[(int)Buttons.Again].animationPlayer.onAnimationEnded += PlayAgain;
                break;
            case (int)Buttons.Next:
                PlayNext();
                break;
            case (int)Buttons.Select:
                SelectLevel();
                break;
            case (int)Buttons.Skip:
                SkipCounting();
                break;
        }
    }

    void PlayAgain(string name)
    {
        button[(int)Buttons.Again].animationPlayer.onAnimationEnded -= PlayAgain;
        Hide();
        MiniSceneManager.Instance.RestartGame();
    }

    private void PlayNext()
    {
        // When the next level costs more than ShoeCount it is passed over and the level after it
        // is loaded if unlocked; otherwise nothing happens.
        if (GamePlayerPrefs.level[MiniSceneManager.Instance.LevelId + 1].unlockCost > GamePlayerPrefs.ShoeCount)
        {
            if (GamePlayerPrefs.level[MiniSceneManager.Instance.LevelId + 2].isUnlocked)
            {
                GameManager.Instance.LoadLevel(MiniSceneManager.Instance.LevelId + 2);
                MiniSceneManager.Instance.ChangeScene();
            }
        }
        else
        {
            if (GamePlayerPrefs.level[MiniSceneManager.Instance.LevelId + 1].isUnlocked)
            {
                GameManager.Instance.LoadLevel(MiniSceneManager.Instance.LevelId + 1);
                MiniSceneManager.Instance.ChangeScene();
            }
            else
                SelectLevel();
        }
    }

    private void SelectLevel()
    {
        // Level index within its chapter of 32. LevelId 40 in chapter 2 gives 40 - 32 = 8, and the
        // chapter is passed zero-based as 1.
        int levelOnChapter = MiniSceneManager.Instance.LevelId - (MiniSceneManager.Instance.chapterId - 1) * 32;
        GameManager.Instance.ReturnToLevelSelection(levelOnChapter, MiniSceneManager.Instance.chapterId - 1);
        MiniSceneManager.Instance.ChangeScene();
    }    

    private void Hide()
    {        
        isVisible = false;
    }

    public bool IsVisible
    {
        get {
            return isVisible;
        }
    }

    public void Show()
    {
        Initialize();
        StartCoroutine("ShowDelay");
    }

    IEnumerator ShowDelay()
    {
        isVisible = true;
        //lock buttons for some time
        GameUIBase.Instance.DisableInput();
        yield return new WaitForSeconds(0.6f);

        parent.SetActive(true);
        backObj.Play("result_show");
        buttonsObj.animation.Play();

        //music sound FX
        SoundSystem.Instance.FadeMusicDown();
        SoundSystem.Instance.FadeSfxDown();

        // ShowEnded runs when the show animation stops and unsubscribes itself, so each Show gets
        // one call.
        backObj.onAnimationEnded += ShowEnded;
        MiniSceneManager.Instance.topBar.RiseUp();
    }

    void ShowEnded(string name)
    {
        isVisible = true;
        backObj.onAnimationEnded -= ShowEnded;
        // Gives back the input that ShowDelay disabled.
        GameUIBase.Instance.EnableInput();

        //count
        StartCoroutine("ScoreCount");
    }

    public void Hidden() 
    {
        isVisible = false;
        parent.SetActive(false);
    }

    void SkipCounting()
    {
        if (!isCounting)
            return;
        isCounting = false;
        // The coroutine was started by name, so it has to be stopped by the same name.
        StopCoroutine("ScoreCount");
        totalValue.Text = string.Format("{0}/{1}", currScore, MiniGameBase.instance.MaxScore);
        // starScore was worked out in SendResult, so every star earned is shown at once.
        for (int i = 0; i < starScore; i++)
        {
            Star[i].ShowNow();
        }
        SocialPlatform.ReportCurrentScore();
    }

    public void CountResult(int currScore)
    {
        CheckNext();
        starScoreTemp = 0;
        if (currScore > 0)
            this.currScore = currScore;
        else
            this.currScore = 0;
        SendResult();
        Show();
    }

    void SendResult()
    {
        starScore = 0;
        // Counts stars silently for saving; the animated count later starts again from zero in
        // starScoreTemp.
        CheckStar(currScore, ref starScore, false);

        int levelId = MiniSceneManager.Instance.RobalPath.levelId - 1;

        // The first finish marks the level as done and unlocks through GamePlayerPrefs.UnlockLevel
        // with the level's chapter.
        if (!GamePlayerPrefs.level[levelId].isFinished)
        {
            GamePlayerPrefs.commitLevelData = true;
            GamePlayerPrefs.level[levelId].isFinished = true;
            GamePlayerPrefs.UnlockLevel(GamePlayerPrefs.ChapterId(levelId));
        }

        // The star count and score are stored only when this score beats the saved best.
        if (GamePlayerPrefs.level[levelId].score < currScore)
        {
            GamePlayerPrefs.SetLevelScoreCount(levelId, starScore);
            GamePlayerPrefs.SetLevelData(levelId, currScore);
            GamePlayerPrefs.commitLevelData = true;
        }
        // A score of exactly 300 sets the level's maxTime flag once.
        if (currScore == 300 && GamePlayerPrefs.level[levelId].maxTime == false)
        {
            GamePlayerPrefs.level[levelId].maxTime = true;
            GamePlayerPrefs.commitLevelData = true;
        }
        // Changes are committed once, after all flags are set.
        if(GamePlayerPrefs.commitLevelData)
            GamePlayerPrefs.CommitLevelData();
    }

    /// <summary>
    /// Without show, it counts every threshold reached from _starCount on; with show, it reveals at
    /// most one star per call. Example with thresholds 100, 200 and 300: a score of 250 from 0
    /// gives 2 stars silently, while the counting coroutine reaches the same 2 one star per frame.
    /// </summary>
    void CheckStar(int score, ref int /*star count*/_starCount, bool show = true)
    {
        for (int i = _starCount; i < STAR_COUNT; i++)
        {
            // Approximately also lets an exact match count, so reaching a threshold is enough.
            if (score > MiniGameBase.instance.star_limit[i] ||
                Mathf.Approximately(score, MiniGameBase.instance.star_limit[i]))
            {
                if (show)
                {
                    Star[i].Show();
                    SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "4c_short");
                }
                _starCount++;
                if (show)
                    break;
            }
        }
    }

    IEnumerator ScoreCount()
    {
        isCounting = true;
        float timeNow = 0;
        float time = Time.realtimeSinceStartup;        
        SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "4a");
        SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "3g");
        
        currScoreTemp = 0;
        while (currScoreTemp < currScore)
        {
            timeNow = Time.realtimeSinceStartup;
            // Counts at 200 points per real second: a 0.05 s frame adds 10.
            currScoreTemp = currScoreTemp + (timeNow - time) * 200f;
            time = timeNow;
            // Clamped so the last frame lands exactly on the final score and the loop ends; a
            // score of 0 never enters the loop.
            if (currScoreTemp > currScore)
                currScoreTemp = currScore;            
            totalValue.Text = string.Format("{0}/{1}", (int)currScoreTemp, MiniGameBase.instance.MaxScore);
            CheckStar((int)currScoreTemp, ref starScoreTemp, true);
            if ((int)currScoreTemp == currScore)
                break;
            yield return null;
        }        
        SoundSystem.Instance.StopAudioClip("4a");
        SocialPlatform.ReportCurrentScore();
        isCounting = false;
    }

    public void Update()
    {
        // Back only skips the score count and does nothing once counting is over.
        if (GameUIBase.Instance.keyManager.GetBackDown())
            MenuBack();
    }

    public void FocusOffButtons()
    {
        for (int i = 0; i < button.Count; i++)
        {
            button[i].FocusOffState();
        }
    }

    public void FocusOnButton()
    {
        // Focus starts on Next when it is shown, otherwise on Select.
        if (button[(int)Buttons.Next].gameObject.activeSelf)
            buttonFocusIdx = (int)Buttons.Next;
        else
            buttonFocusIdx = (int)Buttons.Select;
        button[buttonFocusIdx].FocusOnState();
    }

    public void JoyPadAttached(bool state)
    {
        if (!state)
            FocusOffButtons();
        else
        {
            GameUIBase.Instance.keyManager.inputArrow = true;
            FocusOnButton();
        }
    }

    /// <summary>
    /// Waits 0.3 s of wall-clock time, so Time.timeScale does not affect it.
    /// </summary>
    IEnumerator InputDelay()
    {
        isDelayed = true;
        DateTime waitTime = DateTime.Now.AddSeconds(0.30f);
        while (DateTime.Now < waitTime)
            yield return null;
        isDelayed = false;
    }

    public void MenuLeft()
    {
        if (buttonsCount == 1)
            return;
        StartCoroutine("InputDelay");
        button[buttonFocusIdx].FocusOff();
        buttonFocusIdx--;
        // Focus wraps around: with 3 buttons, moving left from 0 goes to 2.
        if (buttonFocusIdx == -1)
            buttonFocusIdx = buttonsCount - 1;

        button[buttonFocusIdx].FocusOn();
    }

    public void MenuRight()
    {
        if (buttonsCount == 1)
            return;
        StartCoroutine("InputDelay");

        button[buttonFocusIdx].FocusOff();
        buttonFocusIdx++;
        // Focus wraps back to the first button after the last counted one, so a hidden Next is
        // skipped.
        if (buttonFocusIdx == buttonsCount )
            buttonFocusIdx = 0;

        button[buttonFocusIdx].FocusOn();
    }

    public void MenuSelect()
    {
        // While the score is counting, select finishes the count instead of pressing the focused
        // button.
        if (isCounting)
            SkipCounting();
        else
            button[buttonFocusIdx].Click();
    }

    public void MenuBack()
    {
        SkipCounting();
    }    
}
