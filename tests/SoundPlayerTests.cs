using System.Linq;
using UnityEngine;
using Xunit;

public class SoundPlayerTests
{
	[Fact]
	public void EndedClipIsReportedAndReusedAlsoWhilePaused()
	{
		TestWorld.FreshSaves();
		GameServicesTests.StartServices();
		SoundSystem sounds = SoundSystem.Instance;
		Time.timeScale = 0f;
		SoundPlayer player = sounds.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "menu_click");
		int finished = 0;
		player.SoundPlayerFinished += p => finished++;

		EngineLoop.Run(player.audioSource.clip.length + 0.1f);

		Assert.Equal(1, finished);
		Assert.False(player.IsPlaying);
		// Released to the back of the pool: of the 10 pooled players the music holds one, so the 9th next sound gets it.
		SoundPlayer[] next = Enumerable.Range(0, 9).Select(i => sounds.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "menu_click")).ToArray();
		Assert.Same(player, next[8]);
	}
}
