using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game through the host with saves in a fresh folder of its own, as a first run does.
/// </summary>
public static class TestWorld
{
	/// <summary>Points the saves at a new empty folder and clears the engine.</summary>
	public static string FreshSaves()
	{
		string dir = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		PlayerPrefs.FilePath = Path.Combine(dir, "playerprefs.json");
		EngineLoop.Reset();
		return dir;
	}

	/// <summary>A first run of the game: the main menu, shown.</summary>
	public static void StartGame()
	{
		FreshSaves();
		Host.Start();
	}
}
