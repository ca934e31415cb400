using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start of the game: plays Unity's part. It registers the scenes, loads the main menu (or the scene
/// named by the first argument, as the editor plays the open scene) and runs frames, reading typed
/// commands from standard input, one a line:
///   a key by KeyCode (Escape, Return, UpArrow ...) or Input button name (Select, Back, Left, Right, Up,
///   Down, ItemMenu, ZoomOut ...); `click NAME` (a touch pressed and released on the named object's
///   collider); `drag NAME DX DY` (pressed there, moved by DX, DY world units, released); `hold NAME
///   SECONDS`; `tilt X Y Z` (Input.acceleration); `axis NAME VALUE`; `joypad on|off`; `press LABEL`
///   (a GUILayout button); `texts` (prints the active labels); `wait SECONDS`; `quit`.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : Scenes.MAIN_MENU);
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
	public const int DRAG_FRAMES = 10;

	static string lastScreen;

	/// <summary>Clears the engine, registers the scenes and loads the start scene (the main menu).</summary>
	public static void Start(string scene = Scenes.MAIN_MENU)
	{
		EngineLoop.Reset();
		Scenes.Register();
		EngineLoop.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		lastScreen = null;
		EngineLoop.LoadScene(scene);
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
		string[] args = parts.Length > 1 ? parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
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
			case "drag":
				Drag(args[0], Number(args[1]), Number(args[2]));
				return true;
			case "hold":
				Hold(args[0], Number(args[1]));
				return true;
			case "tilt":
				Input.acceleration = new Vector3(Number(args[0]), Number(args[1]), Number(args[2]));
				Frames(SETTLE_FRAMES);
				return true;
			case "axis":
				Input.SetAxis(args[0], Number(args[1]));
				Frames(SETTLE_FRAMES);
				return true;
			case "joypad":
				Input.SetJoystickNames(args[0] == "on" ? new[] { "Joypad" } : new string[0]);
				Frames(SETTLE_FRAMES);
				return true;
			case "press":
				GUILayout.PressButton = parts[1];
				Frames(1 + SETTLE_FRAMES);
				return true;
			case "texts":
				Texts();
				return true;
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

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>Prints each active label as PARENT/NAME: text.</summary>
	static void Texts()
	{
		foreach (SpriteText label in UnityEngine.Object.FindObjectsOfType<SpriteText>())
		{
			Transform parent = label.transform.parent;
			Console.WriteLine((parent != null ? parent.name + "/" : "") + label.name + ": " + label.Text);
		}
	}

	/// <summary>
	/// A touch pressed on the named object's collider, seen by TraceCollider's first camera; the world point
	/// pressed and that camera, or null when there is nothing to touch.
	/// </summary>
	static Camera TouchDown(string name, out Vector3 point)
	{
		point = Vector3.zero;
		GameObject target = GameObject.Find(name);
		if (target == null || target.collider == null || TraceCollider.Instance == null)
		{
			Console.WriteLine("Nothing to touch: " + name);
			return null;
		}
		foreach (CameraData data in TraceCollider.Instance.cameras)
		{
			if (data.camera != null && data.camera.enabled && data.camera.gameObject.activeInHierarchy)
			{
				point = target.collider.bounds.center;
				Input.mousePosition = data.camera.WorldToScreenPoint(point);
				Frames(1);
				Input.SetMouseButton(0, true);
				Input.touchCount = 1;
				return data.camera;
			}
		}
		return null;
	}

	static void TouchUp()
	{
		Input.SetMouseButton(0, false);
		Input.touchCount = 0;
		Frames(SETTLE_FRAMES);
	}

	/// <summary>A touch pressed and released on the named object's collider.</summary>
	public static bool Click(string name)
	{
		if (TouchDown(name, out _) != null)
		{
			Frames(2);
			TouchUp();
		}
		return true;
	}

	/// <summary>A touch pressed on the named object's collider, moved by dx, dy world units over DRAG_FRAMES frames, released.</summary>
	public static void Drag(string name, float dx, float dy)
	{
		Vector3 from;
		Camera camera = TouchDown(name, out from);
		if (camera == null)
			return;
		Frames(1);
		for (int i = 1; i <= DRAG_FRAMES; i++)
		{
			Input.mousePosition = camera.WorldToScreenPoint(from + new Vector3(dx, dy, 0f) * i / DRAG_FRAMES);
			Frames(1);
		}
		TouchUp();
	}

	/// <summary>A touch held on the named object's collider for the given seconds, then released.</summary>
	public static void Hold(string name, float seconds)
	{
		if (TouchDown(name, out _) != null)
		{
			Wait(seconds);
			TouchUp();
		}
	}
}
