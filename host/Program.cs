using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start of the game: plays Unity's part. It registers the scenes, loads the main menu and runs
/// frames, reading typed commands from standard input, one a line:
///   a key by KeyCode (Escape, Return, UpArrow ...) or Input button name (Select, Back, Left, Right, Up,
///   Down, ItemMenu, ZoomOut ...); `click NAME` (a touch pressed and released on the named object's
///   collider); `wait SECONDS`; `quit`.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start();
		string line;
		while (!EngineLoop.Quit && (line = Console.ReadLine()) != null)
		{
			if (!Host.Command(line))
				Console.WriteLine("Unknown command: " + line);
		}
		Host.Frames(Host.SETTLE_FRAMES);
		return 0;
	}
}

/// <summary>Runs the game on the engine stand-in; the tests drive it the same way.</summary>
public static class Host
{
	public const int SETTLE_FRAMES = 30;

	static string lastScreen;

	/// <summary>Clears the engine, registers the scenes and loads the main menu.</summary>
	public static void Start()
	{
		EngineLoop.Reset();
		Scenes.Register();
		EngineLoop.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		lastScreen = null;
		EngineLoop.LoadScene(Scenes.MAIN_MENU);
		Frames(SETTLE_FRAMES);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineLoop.Quit; i++)
		{
			EngineLoop.Step(EngineLoop.FrameTime);
			ReportScreen();
		}
	}

	/// <summary>Runs frames for the given seconds, paced to the wall clock: some of the game's waits read DateTime.Now.</summary>
	public static void Wait(float seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		int count = Mathf.CeilToInt(seconds / EngineLoop.FrameTime);
		for (int i = 1; i <= count && !EngineLoop.Quit; i++)
		{
			Frames(1);
			int ahead = (int)(i * EngineLoop.FrameTime * 1000f - clock.ElapsedMilliseconds);
			if (ahead > 0)
				System.Threading.Thread.Sleep(ahead);
		}
	}

	static void ReportScreen()
	{
		Menu menu = UnityEngine.Object.FindObjectOfType(typeof(Menu)) as Menu;
		string screen = menu == null || menu.CurrentScreen == Menu.MenuScreens.None ? null : menu.CurrentScreen.ToString();
		if (screen != null && screen != lastScreen)
			Console.WriteLine("[screen] " + screen);
		lastScreen = screen;
	}

	/// <summary>Runs one typed command; false when it isn't one.</summary>
	public static bool Command(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		switch (parts[0])
		{
			case "quit":
				EngineLoop.Quit = true;
				return true;
			case "wait":
				Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
				return true;
			case "click":
				return Click(parts.Length > 1 ? parts[1] : "");
		}
		KeyCode key;
		if (Enum.TryParse(parts[0], out key) && !int.TryParse(parts[0], out _))
		{
			Input.SetKey(key, true);
			Frames(1);
			Input.SetKey(key, false);
		}
		else
		{
			Input.SetButton(parts[0], true);
			Frames(1);
			Input.SetButton(parts[0], false);
		}
		Frames(SETTLE_FRAMES);
		return true;
	}

	/// <summary>A touch pressed and released on the named object's collider, seen by TraceCollider's cameras.</summary>
	public static bool Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null || target.collider == null || TraceCollider.Instance == null)
		{
			Console.WriteLine("Nothing to click: " + name);
			return true;
		}
		Vector3? screen = null;
		foreach (CameraData data in TraceCollider.Instance.cameras)
		{
			if (data.camera != null && data.camera.enabled && data.camera.gameObject.activeInHierarchy)
			{
				screen = data.camera.WorldToScreenPoint(target.collider.bounds.center);
				break;
			}
		}
		if (screen == null)
			return true;
		Input.mousePosition = screen.Value;
		Frames(1);
		Input.SetMouseButton(0, true);
		Input.touchCount = 1;
		Frames(2);
		Input.SetMouseButton(0, false);
		Input.touchCount = 0;
		Frames(SETTLE_FRAMES);
		return true;
	}
}
