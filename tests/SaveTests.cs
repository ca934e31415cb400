/*
 * Each test gets its own temporary folder for the persistent data path and the PlayerPrefs file,
 * then starts the way the game does. Tests make progress and call StartGame again to act as a
 * restart, then check what was loaded. A third test round-trips the Data1 bytes through the
 * data-pref save and load.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress kept through GamePlayerPrefs: in PlayerPrefs' file, and in the platform's data files.
/// </summary>
public class SaveTests : IDisposable
{
	private readonly string dir;

	public SaveTests()
	{
		// A GUID-named folder keeps each test's saves apart; Dispose removes it with everything
		// inside.
		dir = Path.Combine(Path.GetTempPath(), "SaveTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		PlayerPrefs.FilePath = Path.Combine(dir, "playerprefs.json");
		StartGame();
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// PlayerPrefs reads its file again and the prefs load as GameManager.Initialize loads them.
	/// </summary>
	private static void StartGame()
	{
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		// When the check fails, loading is skipped, which the version-124 test relies on to see
		// default values.
		if (GamePlayerPrefs.CheckVersion())
			GamePlayerPrefs.LoadGamePlayerPrefs();
	}

	private static void MakeProgress()
	{
		GamePlayerPrefs.SetLevelData(5, 1234, 50, 61);
		GamePlayerPrefs.level[5].isFinished = true;
		GamePlayerPrefs.SetLevelScoreCount(5, 3, 1);
		GamePlayerPrefs.CommitLevelData();
		GamePlayerPrefs.Difficulty = GameDifficulty.Hard;
		GamePlayerPrefs.MusicVolume = 0.25f;
		GamePlayerPrefs.UnlockChapter(1);
		GamePlayerPrefs.AddItem(InvSlotType.Hammer, 3);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		MakeProgress();

		StartGame();

		LevelData level = GamePlayerPrefs.level[5];
		Assert.Equal(new[] { 1234, 50, 61, 3, 1 }, new[] { level.score, level.bonus, level.time, level.stars, level.shoes });
		Assert.True(level.isFinished);
		Assert.Equal(GameDifficulty.Hard, GamePlayerPrefs.Difficulty);
		Assert.Equal(0.25f, GamePlayerPrefs.MusicVolume);
		Assert.True(GamePlayerPrefs.IsChapterUnlocked(1));
		// A fresh start holds 2 hammers (see the defaults test), so adding 3 gives 5.
		Assert.Equal(5, GamePlayerPrefs.GetItemCount(InvSlotType.Hammer));
		// Level 5 is the only level given stars, so its 3 stars make the whole count.
		Assert.Equal(3, GamePlayerPrefs.StarCount);
	}

	[Fact]
	public void SaveBelowVersion125LoadsDefaults()
	{
		MakeProgress();
		// Written after the progress, so the restart finds a save older than 125.
		PlayerPrefs.SetInt("Version", 124);

		StartGame();

		Assert.Equal(0, GamePlayerPrefs.level[5].score);
		Assert.False(GamePlayerPrefs.level[5].isFinished);
		Assert.Equal(GameDifficulty.Normal, GamePlayerPrefs.Difficulty);
		Assert.False(GamePlayerPrefs.IsChapterUnlocked(1));
		Assert.Equal(2, GamePlayerPrefs.GetItemCount(InvSlotType.Hammer));
		Assert.Equal(0, GamePlayerPrefs.StarCount);
	}

	[Fact]
	public void DataPrefsSavedComeBackLoaded()
	{
		MakeProgress();
		byte[] data = Convert.FromBase64String(PlayerPrefs.GetString("Data1"));

		GamePlayerPrefs.SaveDataPrefs(1, data);

		Assert.Equal(data, GamePlayerPrefs.LoadDataPrefs(1));
	}
}
