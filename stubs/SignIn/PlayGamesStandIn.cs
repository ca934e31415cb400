// Stand-in for a Google Play Games-like sign-in service, which can't be had here: nobody is ever signed in, and the leaderboard and achievement calls only log that they got here.
using System;
using UnityEngine;

public static class PlayGamesStandIn
{
	/// <summary>
	/// Fails at once: done (if given) is called with false.
	/// </summary>
	public static void Authenticate(Action<bool> done)
	{
		Debug.Log("[PlayGamesStandIn] Authenticate: no sign-in service here, failed");
		if (done != null)
			done(false);
	}

	public static void SignOut()
	{
		Debug.Log("[PlayGamesStandIn] SignOut");
	}

	/// <summary>
	/// Accepted and dropped: no player is signed in to own the score.
	/// </summary>
	public static void ReportScore(long score)
	{
		Debug.Log("[PlayGamesStandIn] ReportScore " + score + ": nothing recorded");
	}

	public static void ShowLeaderboardUI()
	{
		Debug.Log("[PlayGamesStandIn] ShowLeaderboardUI: nothing to show");
	}

	public static void ShowAchievementsUI()
	{
		Debug.Log("[PlayGamesStandIn] ShowAchievementsUI: nothing to show");
	}
}
