using UnityEngine;

/// <summary>
/// The scenes, as the host creates them: only the objects, components and inspector references that
/// each scene's code looks up or binds; no art. Build indices: MainMenu 0, Loading 1, Level_Tester 2,
/// Level_N at N+3 (GameManager.LEVEL_OFFSET), the movies by name. A level is in the build only when its
/// data ships (Level_1, Level_2 and every bonus level).
/// </summary>
public static partial class Scenes
{
	public const string MAIN_MENU = "MainMenu";
	public const string LOADING = "Loading";
	public const string LEVEL_TESTER = "Level_Tester";
	public const int LEVEL_COUNT = 96;
	public const int MOVIE_COUNT = 4;

	public static void Register()
	{
		EngineLoop.RegisterScene(MAIN_MENU, 0, MainMenu);
		EngineLoop.RegisterScene(LOADING, 1, Loading);
		EngineLoop.RegisterScene(LEVEL_TESTER, 2, LevelTester);
		// Only the levels whose data ships: a worm level's LevelAsset, a bonus level's PathAsset.
		for (int n = 1; n <= LEVEL_COUNT; n++)
		{
			int level = n;
			int chapter = (level - 1) / 32 + 1;
			if (level % 4 == 0)
			{
				if (Resources.Load(string.Format(MiniSceneManager.pathDir[chapter - 1], "level_" + level)) != null)
					EngineLoop.RegisterScene("Level_" + level, level + 3, () => MiniLevel(level));
			}
			else if (Resources.Load(LevelAssetPath(level)) != null)
				EngineLoop.RegisterScene("Level_" + level, level + 3, () => Level(level));
		}
		for (int m = 1; m <= MOVIE_COUNT; m++)
		{
			int movie = m;
			EngineLoop.RegisterScene("Movie_" + movie, LEVEL_COUNT + 3 + movie, () => Movie(movie));
		}
	}

	/// <summary>The resource path of worm level n's map.</summary>
	static string LevelAssetPath(int n)
	{
		return string.Format("LevelAssets/Chapter_{0}/level_{1}", (n - 1) / 32 + 1, n);
	}

	/// <summary>A new GameObject, under parent when given.</summary>
	public static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	/// <summary>A new GameObject with one component.</summary>
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>A clip; with a callback, an event calling it (with arg) at the clip's end.</summary>
	public static AnimationClip Clip(string name, float length, string callback = null, int arg = 0, WrapMode wrapMode = WrapMode.Default)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
		if (callback != null)
			clip.events = new[] { new AnimationEvent { time = length, functionName = callback, intParameter = arg } };
		return clip;
	}

	/// <summary>An Animation with a default clip (or none) and more clips, not playing on its own.</summary>
	public static Animation Anim(GameObject go, AnimationClip defaultClip, params AnimationClip[] more)
	{
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.clip = defaultClip;
		foreach (AnimationClip clip in more)
			animation.AddClip(clip, clip.name);
		return animation;
	}

	/// <summary>An AnimationPlayer with its Animation (as Anim makes it).</summary>
	public static AnimationPlayer Player(GameObject go, AnimationClip defaultClip, params AnimationClip[] more)
	{
		Anim(go, defaultClip, more);
		return go.AddComponent<AnimationPlayer>();
	}

	/// <summary>A label as Localization expects one: a font it re-fonts and a renderer with a material.</summary>
	public static SpriteText Label(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/font_menu", typeof(Material)) as Material;
		SpriteText label = go.AddComponent<SpriteText>();
		label.font = Resources.Load("Fonts/Normal/font_eu", typeof(TextAsset)) as TextAsset;
		return label;
	}

	/// <summary>A touch area on go: a box collider of the size and the BroadcastCollider that reports its touches.</summary>
	public static BroadcastCollider Area(GameObject go, Vector3 size)
	{
		go.AddComponent<BoxCollider>().size = size;
		return go.AddComponent<BroadcastCollider>();
	}

	/// <summary>A touch area on a new object at the position in its parent.</summary>
	public static BroadcastCollider Area(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = position;
		return Area(go, size);
	}

	/// <summary>A clickable ButtonClass with its 3 x 3 touch area, at the position in its parent.</summary>
	public static ButtonClass Button(string name, Transform parent, Vector3 position)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = position;
		ButtonClass button = go.AddComponent<ButtonClass>();
		button.broadcastCollider = new[] { Area(go, new Vector3(3f, 3f, 1f)) };
		return button;
	}

	/// <summary>A SoundPlayer with its AudioSource (which its Awake picks up), silent until played.</summary>
	public static SoundPlayer Sound(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<AudioSource>().playOnAwake = false;
		return go.AddComponent<SoundPlayer>();
	}

	/// <summary>A full-screen fade: its overlay, fadeIn/fadeOut clips whose end events call OnFinished(FadeType), and the player that runs them while the time is stopped.</summary>
	public static Fade NewFade(string name, Transform parent, Camera fadeCam, float length)
	{
		GameObject go = Make(name, parent);
		MeshRenderer overlay = go.AddComponent<MeshRenderer>();
		overlay.sharedMaterial = Resources.Load("Materials/fade", typeof(Material)) as Material;
		Anim(go, null, Clip("fadeIn", length, "OnFinished", (int)FadeType.FadeIn), Clip("fadeOut", length, "OnFinished", (int)FadeType.FadeOut));
		Fade fade = go.AddComponent<Fade>();
		fade.meshRenderer = overlay;
		fade.fadeCam = fadeCam;
		fade.animPlayer = go.AddComponent<AnimationPlayer>();
		return fade;
	}

	/// <summary>The scene's SoundSystem (GameManager's start looks it up), with no clips of the scene's own.</summary>
	public static void AddSoundSystem(GameObject go)
	{
		SoundSystem sound = go.AddComponent<SoundSystem>();
		sound.preloadedClips = new string[0];
		sound.ambientSounds = new SoundPlayer[0];
		sound.dynamicSounds = new SoundPlayer[0];
	}
}
