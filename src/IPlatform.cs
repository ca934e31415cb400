/*
 * Abstracts platform services such as lifecycle, authentication, achievements, file storage, URLs
 * and language, and reports asynchronous results through optional bool callbacks.
 */
using UnityEngine;

public interface IPlatform
{
	event GameShutdownEventHandler GameShutdown;
	
	GamePlatform Platform { get; }
    bool IsPlatform(GamePlatform platform);

	PlatformStatus Status { get; }

	/// <summary>
	/// Callbacks default to null, so callers may omit them; each one carries a true or false
	/// result.
	/// </summary>
	void Initialize(System.Action<bool> initComplete = null);
	void Shutdown();
	
	void Authenticate(System.Action<bool> authComplete = null);
	
	void ReadAchievements(System.Action<bool> achieviementsRead = null);
	void SetAchievement(AchievementType achievement, System.Action<bool> achievementSendComplete = null, bool state = true);
    void ResetAchievements(System.Action<bool> resetComplete = null);

    ISteamAchievement[] GetAchievements();
    int GetAchivementsCount();

	/// <summary>
	/// The temp flag requests a separate path for the same data id, which pairs with
	/// ShouldWriteTempFirst.
	/// </summary>
	string GetDataPrefsPath(int dataId, bool temp = false);
	bool IsFileExists(string filePath);
	bool ReadFile(string filePath, out byte[] data);
	bool WriteFile(string filePath, byte[] data);
	void DeleteFile(string filePath);
	void MoveFile(string srcFilePath, string dstFilePath);
	void CopyFile(string srcFilePath, string dstFilePath);

    bool ShouldWriteTempFirst { get; }
    bool EnableTheadedSave { get; }

    MovieQuality MovieQuality { get; }

    bool OpenURL(string url);
    int Language { get; }
}
