/// <summary>
/// One achievement as a platform's service reports it (IPlatform.GetAchievements); the game reads
/// nothing from it yet.
/// </summary>
public interface ISteamAchievement
{
}
