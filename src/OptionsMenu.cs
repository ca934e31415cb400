/*
 * Main-menu options page with sliders, language and control pickers, and a Save/Skip pair. Slider
 * moves change the sound system at once. Initialize records the starting volumes so that Back can
 * restore them. The Save coroutine writes volumes, control type and language to GamePlayerPrefs
 * and then returns to the main menu. Navigation moves buttonFocusIdx between rows, clearing the
 * old row with CheckFocusOff before CheckFocusOn lights the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Focus rows: 0 music slider, 1 effects slider, 2 language select, 3 control select, 4 Save/Skip
/// pair. bottomIdx picks Save or Skip inside row 4.
/// </summary>
public class OptionsMenu : MenuScreen {
    public enum Buttons {
        Save,
        Skip
    }
    private Menu.MenuScreens switchScreen;
    public OptionsControlSelect controlSelect;
    public int controlType;
    public int languageId;
    public UI_Slider musicSlider;
    public UI_Slider soundSlider;
    public OptionsLangSelect langSelect;

    private int soundValue;
    /// <summary>
    /// Volumes captured in Initialize; Restore writes them back when the page is left without
    /// saving.
    /// </summary>
    private float initSoundVolume;

    private int musicValue;
    private float initMusicVolume;

    /// <summary>
    /// Save or Skip index, kept apart from buttonFocusIdx so that row 4 remembers which of the two
    /// is lit.
    /// </summary>
    private int bottomIdx;
    public override void OnEnter(Menu menu, Fade fade, bool fading) {
        base.OnEnter(menu, fade, fading);

        Initialize();
    }

    public override void ButtonClicked(ButtonClass buttonClicked) {
        // IndexOf returns -1 for a button not in the list, which falls to default and is ignored.
        switch (buttonsList.IndexOf(buttonClicked)) {
            case (int)Buttons.Save:
                ChangeButtonIdx((int)Buttons.Save);
                StartCoroutine("Save");
                break;
            case (int)Buttons.Skip:
                ChangeButtonIdx((int)Buttons.Skip);
                Back();
                break;
            default:
                return;
        }
    }
    public void ChangeButtonIdx(int id) {
        // Keeps joypad focus in step with a pointer choice and does nothing while the joypad is
        // off. Ids 0 and 1 light Save or Skip on row 4 and turn the other one off.
        if (!menu.keyManager.JoyPadEnabled) {
            return;
        }

        CheckFocusOff();
        if (id == (int)Buttons.Save || id == (int)Buttons.Skip) {
            buttonFocusIdx = 4;
            if (id == (int)Buttons.Save) {
                if (bottomIdx != (int)Buttons.Save) {
                    buttonsList[bottomIdx].FocusOff();
                }
                bottomIdx = (int)Buttons.Save;
                buttonsList[bottomIdx].FocusOn();
            }
            if (id == (int)Buttons.Skip) {
                if (bottomIdx != (int)Buttons.Skip) {
                    buttonsList[bottomIdx].FocusOff();
                }
                bottomIdx = (int)Buttons.Skip;
                buttonsList[bottomIdx].FocusOn();
            }

        }
        // Ids 2 and 3 focus row 2 on option 0 or 1. The option is held in controlSelect.idx, and
        // prevIdx = 3 makes CheckFocusOn pass it to langSelect.FocusOnButton.
        if (id == 2 || id == 3) {
            buttonFocusIdx = 2;
            if (id == 2) {
                prevIdx = 3;
                controlSelect.idx = 0;
            }
            if (id == 3) {
                prevIdx = 3;
                controlSelect.idx = 1;
            }
            CheckFocusOn();
        }
        // Ids 4 and 5 do the same for row 3, carrying the option in langSelect.idx with prevIdx =
        // 2.
        if (id == 4 || id == 5) {
            buttonFocusIdx = 3;
            if (id == 4) {
                prevIdx = 2;
                langSelect.idx = 0;
            }
            if (id == 5) {
                prevIdx = 2;
                langSelect.idx = 1;
            }
            CheckFocusOn();
        }

    }

    public override void ConnectButtons() {
        base.ConnectButtons();
        musicSlider.Moved += new SliderMovedEventHandler(MusicSliderMoved);
        soundSlider.Moved += new SliderMovedEventHandler(SoundSliderMoved);

    }
    public override void OnExit() {

        base.OnExit();

    }
    public override void Back() {
        // Volumes are reverted before the switch because the sliders changed the live sound
        // system.
        Restore();
        menu.SwitchToAfter(Menu.MenuScreens.MainMenu, 0.2f);

    }


    void Initialize() {
        // Prefs are loaded before LanguageID is read below.
        GamePlayerPrefs.LoadGameData();

        initMusicVolume = menu.soundSystem.MusicVolume;
        initSoundVolume = menu.soundSystem.SfxVolume;

        musicSlider.Init(initMusicVolume);
        soundSlider.Init(initSoundVolume);

        // Calling the handlers pushes the same values to the sound system. Each value equals the
        // current volume, so Mathf.Approximately keeps focus from jumping to a slider.
        MusicSliderMoved(initMusicVolume);
        SoundSliderMoved(initSoundVolume);


        controlSelect.Initialize();
        langSelect.Initialize();
        languageId = GamePlayerPrefs.LanguageID;

    }
    public override void JoyPadAttached(bool state) {
        base.JoyPadAttached(state);

        // The control picker is shown only when a joypad is attached and enabled. ControlType
        // becomes 1 with it and 3 without, before the picker reinitialises.
        if (state && menu.keyManager.JoyPadEnabled) {
            controlSelect.gameObject.SetActive(true);
            GamePlayerPrefs.ControlType = 1;
            controlSelect.Initialize();
        }
        else {
            controlSelect.gameObject.SetActive(false);
            GamePlayerPrefs.ControlType = 3;
            controlSelect.Initialize();
            controlSelect.gameObject.SetActive(false);
        }
    }

    IEnumerator Save() {
        menu.DisableInput();

        // WaitForSeconds will be responsible for the button flash effect time
        yield return new WaitForSeconds(0.2f);
        // Saving actions

        GamePlayerPrefs.MusicVolume = menu.soundSystem.MusicVolume;
        GamePlayerPrefs.SfxVolume = menu.soundSystem.SfxVolume;
        GamePlayerPrefs.ControlType = controlType;
        // ChangeLanguage runs only when the chosen id differs, and it runs before the new id is
        // stored.
        if (GamePlayerPrefs.LanguageID != languageId) {
            menu.ChangeLanguage(languageId);
            GamePlayerPrefs.LanguageID = languageId;
        }

        menu.SwitchTo(Menu.MenuScreens.MainMenu);

        // Data is committed after the screen switch has been requested.
        GamePlayerPrefs.CommitGameData();

    }
    void Restore() {

        menu.soundSystem.SfxVolume = initSoundVolume;
        menu.soundSystem.MusicVolume = initMusicVolume;
        menu.soundSystem.AdjustPlayerVolumes();

    }

    void SoundSliderMoved(float value) {

        // If this slider moves to a new value while another row holds joypad focus, it takes the
        // focus. Initialize relies on the equal-value case to leave focus alone.
        if (buttonFocusIdx != 1 && !Mathf.Approximately(value, menu.soundSystem.SfxVolume) && menu.keyManager.JoyPadEnabled) {
            CheckFocusOff();
            buttonFocusIdx = 1;
            CheckFocusOn();
        }

        menu.soundSystem.SfxVolume = value;
        menu.soundSystem.AdjustPlayerVolumes();
    }

    void MusicSliderMoved(float value) {

        if (buttonFocusIdx != 0 && !Mathf.Approximately(value, menu.soundSystem.MusicVolume) && menu.keyManager.JoyPadEnabled) {
            CheckFocusOff();
            buttonFocusIdx = 0;
            CheckFocusOn();
        }
        menu.soundSystem.MusicVolume = value;
        menu.soundSystem.AdjustPlayerVolumes();
    }

    protected override void FocusOnButton() {
        base.FocusOnButton();
        // Joypad navigation always starts on the music row; the highlight appears only when the
        // joypad is enabled.
        buttonFocusIdx = 0;
        prevIdx = 0;
        if (menu.keyManager.JoyPadEnabled) {
            musicSlider.FocusOnState();
        }
    }

    protected override void FocusOffButtons() {
        base.FocusOffButtons();
        musicSlider.FocusOffState();
        soundSlider.FocusOffState();
        langSelect.FocusOffButtons();
        controlSelect.FocusOffButtons();
    }

    protected override void MenuDown() {
        base.MenuDown();
        CheckFocusOff();
        prevIdx = buttonFocusIdx;
        buttonFocusIdx++;
        // Without a joystick, row 3, the control picker, is skipped: down from row 2 goes to 4,
        // and down from 4 wraps 5 to 0.
        if (buttonFocusIdx == 3 && !menu.keyManager.JoyAttached) {
            buttonFocusIdx = 4;
        }
        if (buttonFocusIdx == 5) {
            buttonFocusIdx = 0;
        }
        CheckFocusOn();

    }
    protected override void MenuUp() {
        base.MenuUp();
        CheckFocusOff();
        prevIdx = buttonFocusIdx;
        buttonFocusIdx--;
        // Going up without a joystick, 4 goes to 3 and then on to 2; 0 wraps -1 to 4.
        if (buttonFocusIdx == 3 && !menu.keyManager.JoyAttached) {
            buttonFocusIdx = 2;
        }
        if (buttonFocusIdx == -1) {
            buttonFocusIdx = 4;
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

            langSelect.FocusOffButtons();
        }
        if (buttonFocusIdx == 3) {
            controlSelect.FocusOffButtons();
        }
        if (buttonFocusIdx == 4) {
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

            // The chosen option carries between the language and control rows. Coming from row 3
            // with controlSelect.idx 1, the language picker focuses option 1; from any other row
            // it starts at 0.
            if (prevIdx == 3) {
                langSelect.FocusOnButton(controlSelect.idx);
            }
            else {
                langSelect.FocusOnButton(0);
            }
        }
        if (buttonFocusIdx == 3) {
            if (prevIdx == 2) {
                controlSelect.FocusOnButton(langSelect.idx);
            }
            else {
                controlSelect.FocusOnButton(0);
            }
        }
        if (buttonFocusIdx == 4) {
            BottomButtonOn();
        }

    }

    protected override void MenuLeft() {
        base.MenuLeft();
        if (buttonFocusIdx == 2) {
            langSelect.Left();
        }
        if (buttonFocusIdx == 3) {
            controlSelect.Left();
        }
        if (buttonFocusIdx == 4) {
            BottomChange();
        }

    }
    protected override void MenuRight() {
        base.MenuRight();
        if (buttonFocusIdx == 2) {
            langSelect.Right();
        }
        if (buttonFocusIdx == 3) {
            controlSelect.Right();
        }
        if (buttonFocusIdx == 4) {
            BottomChange();
        }

    }

    void BottomButtonsOff() {
        buttonsList[0].FocusOffState();
        buttonsList[1].FocusOffState();
    }

    void BottomButtonOn() {
        // Entering row 4 always lights Save first.
        bottomIdx = (int)Buttons.Save;
        buttonsList[bottomIdx].FocusOn();
    }

    /// <summary>
    /// Left and right both toggle between the two bottom buttons.
    /// </summary>
    public void BottomChange() {
        buttonsList[bottomIdx].FocusOff();
        if (bottomIdx == (int)Buttons.Save) {
            bottomIdx = (int)Buttons.Skip;
        }
        else {
            bottomIdx = (int)Buttons.Save;
        }
        buttonsList[bottomIdx].FocusOn();
    }
    /// <summary>
    /// Slider rows 0 and 1 have no select action.
    /// </summary>
    protected override void MenuSelect() {
        if (buttonFocusIdx == 2) {
            langSelect.Click();
        }
        if (buttonFocusIdx == 3) {
            controlSelect.Click();
        }
        if (buttonFocusIdx == 4) {
            buttonsList[bottomIdx].Click();
        }
    }
    protected override void MenuBack() {
        // Escape, routed from Update, clicks the Skip button instead of calling Back directly.
        buttonsList[(int)Buttons.Skip].Click();
    }

}
