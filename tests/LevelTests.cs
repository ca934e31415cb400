using UnityEngine;
using Xunit;

/// <summary>
/// A worm level played from the host with typed keys: Level_1's map (src/Resources/LevelAssets and
/// PathAssets, Chapter_1/level_1), where node ids are y * 60 + x on the 2 x 3 cells of each tile.
/// The route: start (3,0) right to the corner (10,0), down to (10,2), left past the wall to (2,2),
/// down to (2,4), right to the exit (9,4); (7,0) and (7,2) are joined by a shortcut.
/// </summary>
public class LevelTests
{
	const int START = 6, CORNER_10_0 = 20, CORNER_10_2 = 380, CROSS_7_2 = 374, EXIT = 738;

	static Robal Worm
	{
		get { return SceneManager.Instance.RobalMain; }
	}

	/// <summary>Level_1 on a first-run save; its tutorial shows once the worm has bounced in and a key skips it.</summary>
	static void StartLevel1()
	{
		TestWorld.FreshSaves();
		Scenes.Register();
		EngineLoop.LoadScene("Level_1");
		Host.Frames(240);
		Host.Command("Select");
	}

	/// <summary>Keys, with frames to run after each (the worm walks a cell in 0.15 s).</summary>
	static void Play(params object[] keysAndFrames)
	{
		foreach (object o in keysAndFrames)
		{
			if (o is int)
				Host.Frames((int)o);
			else
				Host.Command((string)o);
		}
	}

	/// <summary>The direction of the last step the head made from the node.</summary>
	static Direction StepFrom(int node)
	{
		MovementManager moves = Worm.moveManager;
		for (int i = moves.MoveCount - 1; i >= 0; i--)
		{
			if (moves.GetMove(i).NodeId == node)
				return moves.GetMove(i).Direction;
		}
		return Direction.None;
	}

	static void AssertStanding(int node, Direction direction)
	{
		Assert.Equal(RobalMovingState.Standing, SceneManager.Instance.RobalState);
		Assert.Equal(node, Worm.CurrNodeId);
		Assert.Equal(direction, Worm.CurrDirection);
	}

	[Fact]
	public void TheWormTurnsOnlyWhereThePathAllowsAndNeverBack()
	{
		StartLevel1();
		Assert.Equal(GameState.Waiting, GameUI.Instance.GameState);

		// Down is kept until the first crossroad that has it: (7,0), then down to (7,2), which has no way on.
		Play("RightArrow", "Down", 150);
		AssertStanding(CROSS_7_2, Direction.Down);
		Assert.Equal(new[] { Direction.Right, Direction.Down }, new[] { StepFrom(12), StepFrom(14) });

		Play("Up", 30);
		AssertStanding(CROSS_7_2, Direction.Down);

		Play("Right", 120);
		AssertStanding(CORNER_10_2, Direction.Right);
	}

	[Fact]
	public void EatenBallsCountDownAndGrowTheWorm()
	{
		StartLevel1();
		TopGUIBar topBar = (TopGUIBar)GameUI.Instance.topBar;
		Assert.Equal("17", topBar.ballCounter.Text);
		Assert.Equal(4, Worm.RobalNode.Count);

		Play("Right", 150);

		// Five balls on the first row; on Normal the worm grows after the 3rd and the 5th.
		AssertStanding(CORNER_10_0, Direction.Right);
		Assert.Equal(5, Worm.moveManager.ScoreCount);
		Assert.Equal("12", topBar.ballCounter.Text);
		Assert.Equal(6, Worm.RobalNode.Count);
		Assert.False(GameObject.Find("BALL_10").GetComponent<BallClass>().CanEat);
		Assert.True(GameObject.Find("BALL_40").GetComponent<BallClass>().CanEat);
	}

	[Theory]
	[InlineData("ResultNext", "Level_2")]
	[InlineData("ResultAgain", "Level_1")]
	[InlineData("ResultSelect", "MainMenu")]
	public void TheExitCountsSavesAndGoesOn(string button, string scene)
	{
		StartLevel1();
		Play("Right", 150, "Down", 90, "Left", 210, "Down", 90, "Right", 180);
		Assert.True(SceneManager.Instance.resultPop.IsVisible);
		Assert.Equal(EXIT, Worm.CurrNodeId);

		// Within the perfect time: 500; every ball beyond the requirement: bonus 250; 750 gives two stars.
		Host.Frames(300);
		ResultPop result = SceneManager.Instance.resultPop;
		Assert.Equal(new[] { "500", "250", "750/1000" }, new[] { result.scoreValue.Text, result.bonusValue.Text, result.totalValue.Text });

		Host.Click(button);
		Host.Frames(240);
		Assert.Equal(scene, Application.loadedLevelName);
		// Saved before leaving, so the next scene reads them back: the stars, the shoe pickup and the
		// last ball's shoe, and level 5 unlocked for this first clear.
		LevelData level = GamePlayerPrefs.level[0];
		Assert.Equal(new[] { 2, 2, 500, 250 }, new[] { level.stars, level.shoes, level.score, level.bonus });
		Assert.Equal(new[] { 2, 2 }, new[] { GamePlayerPrefs.StarCount, GamePlayerPrefs.ShoeCount });
		Assert.True(level.isFinished && GamePlayerPrefs.level[4].isUnlocked);
		if (scene == "Level_1")
			Assert.Equal(START, Worm.CurrNodeId);
		if (scene == "MainMenu")
			Assert.Equal(Menu.MenuScreens.LevelMenu, ((Menu)Object.FindObjectOfType(typeof(Menu))).CurrentScreen);
	}
}
