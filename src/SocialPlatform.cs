using UnityEngine;

/// <summary>
/// The game's door to the social service (sign-in, leaderboard, achievements), behind the Google
/// services panel and the result pops. The sign-in state is kept in GamePlayerPrefs.IsLogIn: 1
/// signed in, 0 signed out or failed, -1 never tried.
/// </summary>
public static class SocialPlatform
{
	/// <summary>
	/// onAuthenticated (may be null) gets whether the player is now signed in.
	/// </summary>
	public static void AuthenticateUser(System.Action<bool> onAuthenticated)
	{
		PlayGamesStandIn.Authenticate(delegate(bool success)
		{
			if (DebugType.Other) Debug.Log("[SocialPlatform] Sign in: " + success);
			
			GamePlayerPrefs.IsLogIn = success ? 1 : 0;
			
			if (onAuthenticated != null)
			{
				onAuthenticated(success);
			}
		});
	}
	
	public static void SignOut()
	{
		PlayGamesStandIn.SignOut();
		GamePlayerPrefs.IsLogIn = 0;
	}
	
	public static void ShowLeaderboards()
	{
		PlayGamesStandIn.ShowLeaderboardUI();
	}
	
	public static void ShowAchievments()
	{
		PlayGamesStandIn.ShowAchievementsUI();
	}
	
	/// <summary>
	/// Sends the player's total: the saved score and bonus of every level.
	/// </summary>
	public static void ReportCurrentScore()
	{
		long total = 0;
		for (int i = 0; i < GamePlayerPrefs.level.Count; i++)
		{
			total += GamePlayerPrefs.level[i].score + GamePlayerPrefs.level[i].bonus;
		}
		
		if (DebugType.Other) Debug.Log("[SocialPlatform] Report score " + total);
		
		PlayGamesStandIn.ReportScore(total);
	}
}
