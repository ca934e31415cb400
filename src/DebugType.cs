/// <summary>
/// Switches for the debug logging of each part of the game; all off.
/// </summary>
public static class DebugType
{
	public static bool Controller = false;
	public static bool Exception = false;
	public static bool GameUI = false;
	public static bool Input = false;
	public static bool Instantiate = false;
	public static bool Menu = false;
	public static bool Other = false;
	public static bool PlayerPrefs = false;
	public static bool Robal = false;
	public static bool Sound = false;
	public static bool Store = false;
}
