using System;
using UnityEngine;

/// <summary>
/// The scenes, as the host creates them: only the objects, components and inspector references that
/// each scene's code looks up or binds. Scene names and build indices: Level_N sits at index N+3.
/// </summary>
public static partial class Scenes
{
	public const string MAIN_MENU = "MainMenu";
	public const string LOADING = "Loading";

	public static void Register()
	{
		EngineLoop.RegisterScene(MAIN_MENU, 0, MainMenu);
		EngineLoop.RegisterScene(LOADING, 1, Loading);
	}

	public static void MainMenu()
	{
	}

	public static void Loading()
	{
	}
}
