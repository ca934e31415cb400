    /*
     * Shared enums, a doubly linked list item interface and platform constants for the game,
     * input, audio and UI code; everything here holds values only and has no behaviour.
     */
    using UnityEngine;

/// <summary>
/// Items expose their neighbours through prev and next, so a list can link them in both directions
/// without a separate node type.
/// </summary>
public interface IEZLinkedListItem<T>
{
    T prev { get; set; }
    T next { get; set; }
}

[System.Flags]
public enum GamePlatform
{
    /// <summary>
    /// The desktop members share the Standalone bit: PC is 3 (1|2), Mac is 5 (1|4) and Linux is 9
    /// (1|8). Masking any of them with Standalone gives a non-zero result, while Android (16) does
    /// not.
    /// </summary>
    Standalone = 1,
    PC = 3,
    Mac = 5,
    Linux = 9,
    Android = 16,
    IOS = 32,
    Blackberry = 64,
    WP8 = 128,
    Windows8 = 256,

    Steam = 512,
    /// <summary>
    /// SteamPC is 3|512 = 515, so it matches both PC and Steam when tested bit by bit.
    /// </summary>
    SteamPC = PC | Steam,
    SteamMac = Mac | Steam,
    SteamLinux = Linux | Steam
}

public static class PlatformConstants
{
    public const int ACHIEVEMENT_COUNT = 14;
    /// <summary>
    /// string.Format(ACHIEVEMENT_TEMPLATE, 3) yields ACHIEVEMENT_3.
    /// </summary>
    public const string ACHIEVEMENT_TEMPLATE = "ACHIEVEMENT_{0}";
}  

public enum PlatformStatus
{
	/// <summary>
	/// Because NotInitialized is 0, it is the default value of an unset field.
	/// </summary>
	NotInitialized = 0,
	Initalized,
	NotAvailable
}

public enum InputPhase
{
    InputBegan,
    InputEnded,
    InputFocusOn,
    InputFocusOff,
    FocusOn,
    FocusOff,
    InputRunning,
    Press,
    Pressed,
    Pressing,
    InputPhaseDrag,
}

public enum InputType
{
    None,
    Mouse,
    Touch
}

public enum Direction
{
	Left,
	Up,
	Right,
	Down,
    /// <summary>
    /// None is -1, outside the 0 to 3 range of the four directions.
    /// </summary>
    None = -1
}

public enum ControlType
{
    Swipe,
    Joy,
    Gyro,
    Pad
}

public enum GameDifficulty
{
    Easy,
    Normal,
    Hard
}

public enum ShakeState
{
	None,
	ShakeIn,
    ShakeOut,
	FallDown,
	FallBounce
}

public enum RobalNodeState
{
	Default,
	Waiting,
	Walking,
	Standing,
	Showing,
	Hiding
}
public enum RobalMovingState
{
	Walking,
	Standing,
	Exploding,
	Replay
}

public enum GameState
{
	/// <summary>
	/// Values start at 1, so default(GameState), which is 0, matches no member.
	/// </summary>
	Pause = 1,
	Playing,
	Waiting,
	Replay,
	ItemSelect,
    Crash,
    Init	
}

public enum FadeType : int
{
	FadeIn = 0,
	FadeOut,
    None
}

public enum CashType
{
	Star = 0,
    Shoe = 1,
}

public enum MapLayerId
{
	Murki,
	Hexy,
	Dekoracje_Pod,
	Dekoracja_Za,
	Dekoracja_Przed,
	Kulki,
	Sciezka,
	Eventy,
	Rampa,
	Pochylone,
	Kulki_Nad,
	Kulki_Pod
}


public enum InvSlotType
{
	Shoes,
	Hammer,
	Hourglass,
	Kogut,
	Skates,
	Cutoff
}


public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Cancelled,
	CancelDone,
	Dropped
};

[System.Flags]
public enum AudioClipFlags
{
    /// <summary>
    /// Flags combine with OR; Loop | Sfx is 0x18.
    /// </summary>
    Default = 0x0,
    Sequence = 0x1,
    Random = 0x2,
    RandomDontRepeat = 0x4,
    Loop = 0x8,
    Sfx = 0x10,
    AbsolutePath = 0x20,
    Preload = 0x40,
    Subtitle = 0x100,
}

public enum MovieQuality
{
	Low,
	High
}
