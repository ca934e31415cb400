using UnityEngine;

/// <summary>
/// The scenes, as the host creates them: only the objects, components and inspector references that
/// each scene's code looks up or binds; no art. Build indices: MainMenu 0, Loading 1, Level_Tester 2,
/// Level_N at N+3 (GameManager.LEVEL_OFFSET), the movies by name.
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
		for (int n = 1; n <= LEVEL_COUNT; n++)
		{
			int level = n;
			if (level % 4 == 0)
				EngineLoop.RegisterScene("Level_" + level, level + 3, () => MiniLevel(level));
			else
				EngineLoop.RegisterScene("Level_" + level, level + 3, () => Level(level));
		}
		for (int m = 1; m <= MOVIE_COUNT; m++)
		{
			int movie = m;
			EngineLoop.RegisterScene("Movie_" + movie, LEVEL_COUNT + 3 + movie, () => Movie(movie));
		}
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

	/// <summary>The scene's SoundSystem (GameManager's start looks it up), with no clips of the scene's own.</summary>
	public static void AddSoundSystem(GameObject go)
	{
		SoundSystem sound = go.AddComponent<SoundSystem>();
		sound.preloadedClips = new string[0];
		sound.ambientSounds = new SoundPlayer[0];
		sound.dynamicSounds = new SoundPlayer[0];
	}
}
