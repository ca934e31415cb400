using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnimateSpriteTests
{
	[Fact]
	public void PingPongRunsTheFramesBackFromTheLast()
	{
		EngineLoop.Reset();
		SpriteTex sprite = new GameObject("Sprite").AddComponent<SpriteTex>();
		sprite.spriteAsset = Scenes.MenuKit.Atlas("frame_0", "frame_1", "frame_2", "frame_3");
		AnimateSprite anim = sprite.gameObject.AddComponent<AnimateSprite>();
		anim.fps = 0.1f;
		anim.frames = new[] { 0, 1, 2, 3 };
		anim.wrapMode = WrapMode.PingPong;

		// Four frames of 0.1 s each way: over 1 s at 0.05 s a frame the shown frames go 0 to 3, back to 0 and on.
		List<int> shown = new List<int>();
		for (int i = 0; i < 20; i++)
		{
			EngineLoop.Step(0.05f);
			if (shown.Count == 0 || shown[shown.Count - 1] != sprite.frameIdx)
				shown.Add(sprite.frameIdx);
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0, 1, 2 }, shown);
	}
}
