/*
 * Desktop implementation of IPlatform, created on first read of Current and kept for the process.
 * It reports Windows as PC, macOS as Mac and every other system as Linux. Save data lives in files
 * under Application.persistentDataPath and goes straight through System.IO. Every achievement and
 * sign-in request calls back false at once.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The desktop platform the game runs on: saves are files under Application.persistentDataPath;
/// there is no achievement or sign-in service, so those calls report failure.
/// </summary>
public class Platform : IPlatform
{
	private static IPlatform current;

	/// <summary>
	/// Created on first use.
	/// </summary>
	public static IPlatform Current
	{
		get
		{
			if (current == null)
				current = new Platform();
			return current;
		}
	}

	public event GameShutdownEventHandler GameShutdown;

	GamePlatform IPlatform.Platform
	{
		get
		{
			if (OperatingSystem.IsWindows())
				return GamePlatform.PC;
			if (OperatingSystem.IsMacOS())
				return GamePlatform.Mac;
			return GamePlatform.Linux;
		}
	}

	public bool IsPlatform(GamePlatform platform)
	{
		// True only when every flag set in platform is also set in this machine's value, so a
		// combined value needs all of its flags to match.
		return (((IPlatform)this).Platform & platform) == platform;
	}

	public PlatformStatus Status { get; private set; }

	public void Initialize(Action<bool> initComplete = null)
	{
		// Nothing is set up here, so the status changes and the callback gets true within this
		// call.
		Status = PlatformStatus.Initalized;
		if (initComplete != null)
			initComplete(true);
	}

	public void Shutdown()
	{
	}

	public void Authenticate(Action<bool> authComplete = null)
	{
		if (authComplete != null)
			authComplete(false);
	}

	public void ReadAchievements(Action<bool> achieviementsRead = null)
	{
		if (achieviementsRead != null)
			achieviementsRead(false);
	}

	public void SetAchievement(AchievementType achievement, Action<bool> achievementSendComplete = null, bool state = true)
	{
		if (achievementSendComplete != null)
			achievementSendComplete(false);
	}

	public void ResetAchievements(Action<bool> resetComplete = null)
	{
		if (resetComplete != null)
			resetComplete(false);
	}

	public ISteamAchievement[] GetAchievements()
	{
		// A new empty array on each call, which agrees with GetAchivementsCount returning 0.
		return new ISteamAchievement[0];
	}

	public int GetAchivementsCount()
	{
		return 0;
	}

	/// <summary>
	/// dataId: 1->LevelDatas, 2->GameOptions, 3->ItemsData; temp gives the file written before the
	/// final one.
	/// </summary>
	public string GetDataPrefsPath(int dataId, bool temp = false)
	{
		// For example, dataId 2 gives Data2.dat under persistentDataPath, or Data2.tmp when temp
		// is true.
		return Path.Combine(Application.persistentDataPath, "Data" + dataId + (temp ? ".tmp" : ".dat"));
	}

	public bool IsFileExists(string filePath)
	{
		return File.Exists(filePath);
	}

	public bool ReadFile(string filePath, out byte[] data)
	{
		data = File.ReadAllBytes(filePath);
		return true;
	}

	public bool WriteFile(string filePath, byte[] data)
	{
		// Makes the parent folder first so the first save on a new install can be written; a
		// folder that already exists is left as it is.
		Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		File.WriteAllBytes(filePath, data);
		return true;
	}

	public void DeleteFile(string filePath)
	{
		File.Delete(filePath);
	}

	public void MoveFile(string srcFilePath, string dstFilePath)
	{
		File.Move(srcFilePath, dstFilePath);
	}

	public void CopyFile(string srcFilePath, string dstFilePath)
	{
		// Passing true lets the copy replace a file already at the destination.
		File.Copy(srcFilePath, dstFilePath, true);
	}

	public bool ShouldWriteTempFirst
	{
		get { return true; }
	}

	public bool EnableTheadedSave
	{
		get { return false; }
	}

	public MovieQuality MovieQuality
	{
		get { return MovieQuality.High; }
	}

	/// <summary>
	/// No browser is started here.
	/// </summary>
	public bool OpenURL(string url)
	{
		return false;
	}

	public int Language
	{
		get { return Localization.LanguageID.English; }
	}
}
