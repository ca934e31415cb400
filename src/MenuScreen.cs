/*
 * Base behaviour for one menu page; a Menu shows and hides it through OnEnter and OnExit. On a
 * fading entry, menu input stays disabled until the Fade raises FadeFinished, which unsubscribes
 * the handler and re-enables input. Subclasses override the empty hooks, such as ButtonClicked,
 * Back, MenuSelect and MenuBack. They call the base directional moves to open the 0.3-second
 * isDelayed window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuScreen : MonoBehaviour {
    public List<ButtonClass> buttonsList;
    protected Menu menu;
    protected Fade fade;
    protected int prevIdx = 0;
    protected int buttonFocusIdx;
    protected bool isDelayed = false;
    protected virtual void Awake() {
        buttonFocusIdx = 0;
    }
    public virtual void OnEnter(Menu menu, Fade fade, bool fading) {
        this.fade = fade;
        if (fading) {
            fade.StartFade(FadeType.FadeIn, 2);
            // FadeFinished removes this handler again, so each fading entry gets a single
            // callback.
            fade.FadeFinished += new FadeFinishedEventHandler(FadeFinished);
            menu.DisableInput();
        }
        this.menu = menu;
        gameObject.SetActive(true);
        // Every entry starts with no button highlighted.
        FocusOffButtons();
    }
    public virtual void OnEnter(Menu menu, Fade fade) {
        OnEnter(menu, fade, false);
    }
    void FadeFinished(FadeType fadeType) {
        fade.FadeFinished -= new FadeFinishedEventHandler(FadeFinished);
        menu.EnableInput();
    }
    public virtual void ConnectButtons() {
        for (int i = 0; i < buttonsList.Count; i++) {
            // Each call adds another subscription, so this should run once per screen.
            buttonsList[i].ButtonWasClicked += new ButtonClicked(this.ButtonClicked);
        }
    }
    public virtual void ButtonClicked(ButtonClass buttonClicked) {
        return;
    }
    public virtual void OnExit() {
        if (DebugType.Menu) {
            Debug.Log("[MenuScreen] OnExit");
        }
        gameObject.SetActive(false);
    }
    public virtual void Back() {
        return;
    }
    public virtual void Update() {
        // Escape goes to MenuBack, which is empty here, so each subclass decides what back does.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            MenuBack();
        }
    }
    protected virtual void FocusOffButtons() {
        for (int i = 0; i < buttonsList.Count; i++) {
            buttonsList[i].FocusOffState();
        }
    }
    protected virtual void FocusOnButton() {
        return;
    }
    public virtual void JoyPadAttached(bool state) {
        if (!state) {
            FocusOffButtons();
        }
        else {
            // A joypad switches the key manager to arrow input before FocusOnButton highlights a
            // starting control.
            menu.keyManager.inputArrow = true;
            FocusOnButton();
        }
    }
    IEnumerator InputDelay() {
        isDelayed = true;
        yield return new WaitForSeconds(0.3f);
        isDelayed = false;
    }
    protected virtual void MenuLeft() {
        StartCoroutine("InputDelay");
    }
    protected virtual void MenuRight() {
        StartCoroutine("InputDelay");
    }
    protected virtual void MenuDown() {
        StartCoroutine("InputDelay");
    }
    protected virtual void MenuUp() {
        StartCoroutine("InputDelay");
    }
    protected virtual void MenuSelect() {
        return;
    }
    protected virtual void MenuBack() {
        return;
    }
    protected virtual void MenuYes() {
        return;
    }
    protected virtual void MenuNo() {
        return;
    }
}
