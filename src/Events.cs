/*
 * Declares the on-screen keyboard settings struct and the delegate types that event sources and
 * callbacks use for input, UI, audio, fading, asset lookup and shutdown.
 */
using UnityEngine;

/// <summary>
/// As a struct it is copied on assignment, so changing a copy leaves the caller's settings
/// unchanged.
/// </summary>
public struct KEYBOARD_INFO
{
    public TouchScreenKeyboardType type;
    public bool autoCorrect;
    public bool multiline;
    public bool secure;
    public bool alert;
    public bool hideInput;
	public int insert;
}

public delegate void ChangedDirectionEventHandler(Vector2 direction);
public delegate void SliderMovedEventHandler(float value);
public delegate void FadeFinishedEventHandler(FadeType fadeType);
public delegate void TriggerEventHandler();
public delegate void SoundPlayerFinishedEventHandler(SoundPlayer source);

public delegate string GUIDFromPathDelegate(string guid);
public delegate string PathFromGUIDDelegate(string path);
public delegate Object LoadAssetDelegate(string path, System.Type type);

public delegate void GameShutdownEventHandler();

public delegate void JoyAttached(bool state);

public delegate void MovementWasEnded();

/// <summary>
/// The pointer is passed by ref, so the code that raised the event sees any changes a handler
/// makes.
/// </summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);

public delegate void OnEvent(int id);

public delegate void ButtonClicked(ButtonClass button);
public delegate void ButtonFocusOn(ButtonClass button);
public delegate void ButtonFocusOff(ButtonClass button);

public delegate string GetAssetPathDelegate(Object asset);

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public delegate void EZValueChangedDelegate(IUIObject obj);
