using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// GameManager.Instance, the first time a scene asks for it, starts the game's services.
/// </summary>
public class GameServicesTests
{
	/// <summary>A scene holding the SoundSystem, as the menu and the levels hold it; then GameManager.Instance.</summary>
	public static GameManager StartServices()
	{
		EngineLoop.BuildScene(() =>
		{
			SoundSystem sounds = new GameObject("SoundSystem").AddComponent<SoundSystem>();
			sounds.ambientSounds = new SoundPlayer[0];
			sounds.dynamicSounds = new SoundPlayer[0];
			sounds.preloadedClips = new string[0];
		});
		return GameManager.Instance;
	}

	[Fact]
	public void InstanceLoadsProgressAppliesLanguageAndStartsMenuMusic()
	{
		TestWorld.FreshSaves();
		GamePlayerPrefs.CheckVersion();
		GamePlayerPrefs.SetLevelData(5, 1234);
		GamePlayerPrefs.CommitLevelData();
		// The first run's device-language check is behind this player.
		GamePlayerPrefs.LanguageForced = false;
		GamePlayerPrefs.ChangeLanguage(Localization.LanguageID.German);

		// A new run: a fresh engine, PlayerPrefs read from its file, no progress or language in memory.
		EngineLoop.Reset();
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		GamePlayerPrefs.level = null;
		Localization.current = null;

		Assert.NotNull(StartServices());

		Assert.Equal(1234, GamePlayerPrefs.level[5].score);
		Assert.Equal("German", Localization.current.name);
		SoundPlayer music = Object.FindObjectsOfType<SoundPlayer>().Single(p => p.IsPlaying);
		Assert.Equal("menu", music.ClipName);
		Assert.True(music.audioSource.isPlaying);
		Assert.Same(SoundSystem.Instance.transform, music.transform.parent);
		Assert.True(SceneManager.Instance == null);
	}
}
