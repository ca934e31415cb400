/*
 * Pause-screen options page that reaches the GameUIBase and SoundSystem singletons instead of a
 * Menu. Slider moves change live volume, and Initialize records the starting volumes. Save and
 * Skip both start WaitAction, which after a short wait either commits volumes and control type or
 * restores the recorded volumes. Either way it then returns to the pause menu through pausePop.
 * Focus rows are 0 music, 1 effects, 2 control picker and 3 the Save/Skip pair, changed by
 * clearing the old row before lighting the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseOptions : MonoBehaviour {
    public enum Buttons {
        Save,
        Skip
    }
    public PausePop pausePop;
    public List<ButtonClass> button;
    public PauseControlSelect controlSelect;
    public int controlType;

    public UI_Slider musicSlider;
    public UI_Slider soundSlider;

    int soundValue;
    float initSoundVolume;
    int musicValue;
    float initMusicVolume;
    /// <summary>
    /// Focused row, 0 to 3; bottomIdx picks Save or Skip inside row 3.
    /// </summary>
    int buttonFocusIdx;

    int bottomIdx;
    public void ButtonClicked(ButtonClass buttonClicked) {
        switch (button.IndexOf(buttonClicked)) {
            case (int)Buttons.Save:
                Save();
                break;
            case (int)Buttons.Skip:
                Back();
                break;
            default:
                return;
        }
    }
    public void ConnectButtons() {
        for (int i = 0; i < button.Count; i++) {
            button[i].ButtonWasClicked += new ButtonClicked(this.ButtonClicked);
        }
        musicSlider.Moved += new SliderMovedEventHandler(MusicSliderMoved);
        soundSlider.Moved += new SliderMovedEventHandler(SoundSliderMoved);

    }
    public void Back() {
        // Focus moves to the pressed button before the delayed action, so the joypad highlight
        // matches the press.
        ChangeButtonIdx((int)Buttons.Skip);
        StartCoroutine("WaitAction", false);
    }
    void Save() {
        ChangeButtonIdx((int)Buttons.Save);
        StartCoroutine("WaitAction", true);
    }

    public void ChangeButtonIdx(int id) {
        // Does nothing unless the joypad is enabled. Ids 0 and 1 light Save or Skip on row 3; ids
        // 2 and 3 focus option 0 or 1 of the control picker on row 2.
        if (!GameUIBase.Instance.keyManager.JoyPadEnabled) {
            return;
        }

        CheckFocusOff();
        if (id == (int)Buttons.Save || id == (int)Buttons.Skip) {
            buttonFocusIdx = 3;
            if (id == (int)Buttons.Save) {
                if (bottomIdx != (int)Buttons.Save) {
                    button[bottomIdx].FocusOff();
                }
                bottomIdx = (int)Buttons.Save;
                button[bottomIdx].FocusOn();
            }
            if (id == (int)Buttons.Skip) {
                if (bottomIdx != (int)Buttons.Skip) {
                    button[bottomIdx].FocusOff();
                }
                bottomIdx = (int)Buttons.Skip;
                button[bottomIdx].FocusOn();
            }

        }
        if (id == 2 || id == 3) {
            buttonFocusIdx = 2;
            if (id == 2) {
                controlSelect.FocusOnButton(0);
            }
            if (id == 3) {
                controlSelect.FocusOnButton(1);
            }
        }

    }


    IEnumerator WaitAction(bool yes) {
        GameUIBase.Instance.DisableInput();
        // The 200 ms wait is checked against the system clock each frame, so Time.timeScale does
        // not stretch it.
        System.DateTime waitTime = System.DateTime.Now.AddMilliseconds(0.2f * 1000);
        while (System.DateTime.Now < waitTime) {
            yield return null;
        }
        // Both branches return to the pause menu and reset the sleep timeout; only the data step
        // differs.
        if (yes) {
            CommitData();
            pausePop.ShowMenu();
            GameUIBase.Instance.SetSleepTimeOut();
        }
        else {
            Restore();
            pausePop.ShowMenu();
            GameUIBase.Instance.SetSleepTimeOut();
        }
    }

    void Start() {
        // Buttons and sliders are wired once, when the object first starts.
        ConnectButtons();
    }
    /// <summary>
    /// Must run each time the page opens, since Restore reuses the values taken here. Before the
    /// first call they are 0, so Restore would set both volumes to 0.
    /// </summary>
    public void Initialize() {

        initMusicVolume = SoundSystem.Instance.MusicVolume;
        initSoundVolume = SoundSystem.Instance.SfxVolume;

        musicSlider.Init(initMusicVolume);
        soundSlider.Init(initSoundVolume);

        // The handlers push the same values, and Mathf.Approximately sees no change, so focus
        // stays where it is.
        MusicSliderMoved(initMusicVolume);
        SoundSliderMoved(initSoundVolume);

        controlSelect.Initialize();
        FocusOffButtons();

    }



    void CommitData() {
        GamePlayerPrefs.MusicVolume = SoundSystem.Instance.MusicVolume;
        GamePlayerPrefs.SfxVolume = SoundSystem.Instance.SfxVolume;

        GamePlayerPrefs.ControlType = controlType;
        // The control type is applied to the input manager as well as stored, before the commit.
        GameUIBase.Instance.inputManager.ChangeControl((ControlType)controlType);

        GamePlayerPrefs.CommitGameData();
    }
    void Restore() {

        SoundSystem.Instance.SfxVolume = initSoundVolume;
        SoundSystem.Instance.MusicVolume = initMusicVolume;
        SoundSystem.Instance.AdjustPlayerVolumes();

    }

    void SoundSliderMoved(float value) {

        // If this slider moves to a new value while another row holds joypad focus, focus moves to
        // the slider.
        if (buttonFocusIdx != 1 && !Mathf.Approximately(value, SoundSystem.Instance.SfxVolume) && GameUIBase.Instance.keyManager.JoyPadEnabled) {
            CheckFocusOff();
            buttonFocusIdx = 1;
            CheckFocusOn();
        }

        SoundSystem.Instance.SfxVolume = value;
        SoundSystem.Instance.AdjustPlayerVolumes();
    }

    void MusicSliderMoved(float value) {

        if (buttonFocusIdx != 0 && !Mathf.Approximately(value, SoundSystem.Instance.MusicVolume) && GameUIBase.Instance.keyManager.JoyPadEnabled) {
            CheckFocusOff();
            buttonFocusIdx = 0;
            CheckFocusOn();
        }
        SoundSystem.Instance.MusicVolume = value;
        SoundSystem.Instance.AdjustPlayerVolumes();
    }
    public void FocusOffButtons() {
        for (int i = 0; i < button.Count; i++) {
            button[i].FocusOffState();
        }
        musicSlider.FocusOffState();
        soundSlider.FocusOffState();
        controlSelect.FocusOffButtons();
    }
    public void FocusOnButton() {
        // A hidden control picker is activated and initialised on first focus.
        if (!controlSelect.gameObject.activeSelf) {
            controlSelect.gameObject.SetActive(true);
            controlSelect.Initialize();
        }

        buttonFocusIdx = 0;
        if (GameUIBase.Instance.keyManager.JoyPadEnabled) {
            musicSlider.FocusOnState();
        }
    }

    public void MenuDown() {
        CheckFocusOff();
        buttonFocusIdx++;
        // Without a joystick, row 2 is skipped: 1 goes to 3, and 3 wraps 4 to 0.
        if (buttonFocusIdx == 2 && !GameUIBase.Instance.keyManager.JoyAttached) {
            buttonFocusIdx = 3;
        }
        if (buttonFocusIdx == 4) {
            buttonFocusIdx = 0;
        }
        CheckFocusOn();

    }
    public void MenuUp() {
        CheckFocusOff();
        buttonFocusIdx--;
        // Going up without a joystick, 3 skips to 1; 0 wraps -1 to 3.
        if (buttonFocusIdx == 2 && !GameUIBase.Instance.keyManager.JoyAttached) {
            buttonFocusIdx = 1;
        }
        if (buttonFocusIdx == -1) {
            buttonFocusIdx = 3;
        }
        CheckFocusOn();
    }

    void CheckFocusOff() {
        if (buttonFocusIdx == 0) {
            musicSlider.FocusOff();
        }
        if (buttonFocusIdx == 1) {
            soundSlider.FocusOff();
        }
        if (buttonFocusIdx == 2) {
            controlSelect.FocusOffButtons();
        }
        if (buttonFocusIdx == 3) {
            BottomButtonsOff();
        }
    }
    void CheckFocusOn() {
        if (buttonFocusIdx == 0) {
            musicSlider.FocusOn();
        }
        if (buttonFocusIdx == 1) {
            soundSlider.FocusOn();
        }
        if (buttonFocusIdx == 2) {
            // The picker always regains focus at option 0.
            controlSelect.FocusOnButton(0);
        }
        if (buttonFocusIdx == 3) {
            BottomButtonOn();
        }

    }
    public void MenuLeft() {
        if (buttonFocusIdx == 2) {
            controlSelect.Left();
        }
        if (buttonFocusIdx == 3) {
            BottomChange();
        }
    }
    public void MenuRight() {
        if (buttonFocusIdx == 2) {
            controlSelect.Right();
        }
        if (buttonFocusIdx == 3) {
            BottomChange();
        }
    }

    void BottomButtonsOff() {
        button[0].FocusOffState();
        button[1].FocusOffState();
    }

    void BottomButtonOn() {
        // Entering row 3 always lights Save first.
        bottomIdx = (int)Buttons.Save;
        button[bottomIdx].FocusOn();
    }

    public void BottomChange() {
        button[bottomIdx].FocusOff();
        if (bottomIdx == (int)Buttons.Save) {
            bottomIdx = (int)Buttons.Skip;
        }
        else {
            bottomIdx = (int)Buttons.Save;
        }
        button[bottomIdx].FocusOn();
    }
    public void MenuSelect() {
        // Slider rows have no select action.
        if (buttonFocusIdx == 2) {
            controlSelect.Click();
        }
        if (buttonFocusIdx == 3) {
            button[bottomIdx].Click();
        }

    }
    public void MenuBack() {
        // Back input clicks Skip rather than calling Back directly.
        button[(int)Buttons.Skip].Click();
    }


}
