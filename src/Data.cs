/*
 * Holds the save-game records for level progress, the item inventory and player options. Each
 * class implements ISerializable for use with the imported BinaryFormatter. A parameterless or id
 * constructor builds fresh defaults. The deserialization constructor reads named entries, and
 * GetObjectData writes the same names, with lists stored as arrays and rebuilt into lists on load.
 * Some keys are read inside try blocks, so saves that lack them still load with defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class LevelData : ISerializable
{
		public int id;
		public bool isUnlocked;
		public bool isFinished;
		public int time;
		public int score;
		public int bonus;
		public int stars;
		public int shoes;
		public int unlockCost;
		public int tutorialId;
		public List<int> timerTaken;
		public bool noTimer;
		public bool maxTime;
	
		/// <summary>
		/// Tutorial ids come from a fixed table keyed by level id, and any level not listed keeps
		/// -1.
		/// </summary>
		public LevelData (int i)
		{
				id = i;
				isUnlocked = false;
				isFinished = false;
				time = 0;
				score = 0;
				bonus = 0;
				stars = 0;
				shoes = 0;
				unlockCost = 0;
				tutorialId = -1;
				if (id == 0) {
						tutorialId = 12;
				}
				if (id == 1) {
						tutorialId = 2;
				}
				if (id == 2) {
						tutorialId = 9;
				}
				if (id == 3) {
						tutorialId = 13;
				}
				if (id == 5) {
						tutorialId = 4;
				}
				if (id == 6) {
						tutorialId = 11;
				}
				if (id == 7) {
						tutorialId = 14;
				}
				if (id == 9) {
						tutorialId = 10;
				}
				if (id == 11) {
						tutorialId = 15;
				}
				if (id == 13) {
						tutorialId = 6;
				}
				if (id == 14) {
						tutorialId = 5;
				}
				if (id == 34) {
						tutorialId = 7;
				}
				if (id == 65) {
						tutorialId = 8;
				}
				noTimer = false;
				maxTime = false;
				timerTaken = new List<int> ();
		}
	
		/// <summary>
		/// The formatter calls this constructor, and every key read here has to match a name
		/// written in GetObjectData.
		/// </summary>
		public LevelData (SerializationInfo info, StreamingContext ctxt)
		{
				id = (int)info.GetValue ("LevelId", typeof(int));
				isUnlocked = (bool)info.GetValue ("IsUnlocked", typeof(bool));
				isFinished = (bool)info.GetValue ("IsFinished", typeof(bool));
				time = (int)info.GetValue ("LevelTime", typeof(int));
				score = (int)info.GetValue ("LevelScore", typeof(int));
				bonus = (int)info.GetValue ("BonusScore", typeof(int));
				stars = (int)info.GetValue ("StarScore", typeof(int));
				shoes = (int)info.GetValue ("ShoeScore", typeof(int));
				unlockCost = (int)info.GetValue ("UnlockCost", typeof(int));
				tutorialId = (int)info.GetValue ("TutorialId", typeof(int));
		
				// Timer is read as an int array and rebuilt as a list.
				timerTaken = new List<int> ((info.GetValue ("Timer", typeof(int[])) as int[]));
				// NoTimer and MaxTime may be absent from a save; GetValue then throws
				// SerializationException and the field falls back to false.
				try {
						noTimer = (bool)info.GetValue ("NoTimer", typeof(bool));
				} catch (SerializationException e) {
						noTimer = false;
				}
				try {
						maxTime = (bool)info.GetValue ("MaxTime", typeof(bool));
				} catch (SerializationException e) {
						maxTime = false;
				}
		}
	
		public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
		{
				
				info.AddValue ("LevelId", id);
				info.AddValue ("IsUnlocked", isUnlocked);
				info.AddValue ("IsFinished", isFinished);
				info.AddValue ("LevelTime", time);
				info.AddValue ("LevelScore", score);
				info.AddValue ("BonusScore", bonus);
				info.AddValue ("StarScore", stars);
				info.AddValue ("ShoeScore", shoes);
				info.AddValue ("UnlockCost", unlockCost);
				info.AddValue ("TutorialId", tutorialId);
				info.AddValue ("NoTimer", noTimer);
				info.AddValue ("MaxTime", maxTime);
		
				info.AddValue ("Timer", timerTaken.ToArray ());
		}
}

[Serializable]
public class ItemsData : ISerializable
{
		public int starCount;
		public int shoeCount;
		public int hourCount;
		public int kogutCount;
		public int cutoffCount;
		public int hammerCount;
		public int skatesCount;
	
		public ItemsData ()
		{
				starCount = 0;
				shoeCount = 0;
				hourCount = 0;
				kogutCount = 0;
				cutoffCount = 0;
				hammerCount = 0;
				skatesCount = 0;
		}
	
		/// <summary>
		/// Unlike LevelData, no key here is optional, so a save lacking any of them does not load.
		/// </summary>
		public ItemsData (SerializationInfo info, StreamingContext ctxt)
		{
				starCount = (int)info.GetValue ("StarCount", typeof(int));
				shoeCount = (int)info.GetValue ("ShoeCount", typeof(int));
				hourCount = (int)info.GetValue ("HourCount", typeof(int));
				kogutCount = (int)info.GetValue ("KogutCount", typeof(int));
				cutoffCount = (int)info.GetValue ("CutoffCount", typeof(int));
				hammerCount = (int)info.GetValue ("HammerCount", typeof(int));
				skatesCount = (int)info.GetValue ("SkatesCount", typeof(int));
				
				
		}
	
		public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
		{
				info.AddValue ("StarCount", starCount);
				info.AddValue ("ShoeCount", shoeCount);
				info.AddValue ("HourCount", hourCount);
				info.AddValue ("KogutCount", kogutCount);
				info.AddValue ("CutoffCount", cutoffCount);
				info.AddValue ("HammerCount", hammerCount);
				info.AddValue ("SkatesCount", skatesCount);
				
				
		}
}


[Serializable]
public class GameOptions : ISerializable
{
		public float musicVol;
		public float sfxVol;
		/// <summary>
		/// 0 - Multitouch, 1 - Singletouch, 2 - Gyroscope, 3- Best
		/// </summary>
		public int controlType;
		public int languageId;
		public List<bool> chapterUnlocked;
	public bool firstRun;
		public bool easyMode;
		public byte difficulty;
	public bool forceLang;
		public int version;
		public int logIn;
	/// <summary>
	/// Defaults for a first run: chapter 0 unlocked and chapters 1 and 2 locked, control type 3,
	/// difficulty 1, and logIn -1.
	/// </summary>
	public GameOptions ()
		{
				musicVol = 0.5f;
				sfxVol = 1.0f;
				controlType = 3;
				languageId = 0;
				firstRun = true;
				forceLang = true;
				easyMode = false;
				difficulty = 1;
				logIn = -1;
				version = GamePlayerPrefs.STEAM_VERSION;
				chapterUnlocked = new List<bool> ();
				chapterUnlocked.Add (true);
				chapterUnlocked.Add (false);
				chapterUnlocked.Add (false);
		}
	
		public GameOptions (SerializationInfo info, StreamingContext ctxt)
		{
				musicVol = (float)info.GetValue ("MusicVolume", typeof(float));
				sfxVol = (float)info.GetValue ("SfxVolume", typeof(float));
				controlType = (int)info.GetValue ("ControlType", typeof(int));
				languageId = (int)info.GetValue ("Language", typeof(int));
				firstRun = (bool)info.GetValue ("FirstRun", typeof(bool));
				// EasyMode is read before Difficulty because the Difficulty fallback uses it: a
				// save with EasyMode true but no Difficulty gets 0, and any other save gets 1.
				try {
						easyMode = (bool)info.GetValue ("EasyMode", typeof(bool));
				} catch (SerializationException e) {
						easyMode = false;
				}
				try {
						difficulty = (byte)info.GetValue ("Difficulty", typeof(byte));
				} catch (SerializationException e) {
						difficulty = easyMode ? (byte)0 : (byte)1;
				}
				try {
						forceLang = (bool)info.GetValue ("ForceLang", typeof(bool));
				} catch (SerializationException e) {
						forceLang = true;
				}
				try {
						version = (int)info.GetValue ("Version", typeof(int));
				} catch (SerializationException e) {
						version = GamePlayerPrefs.STEAM_VERSION;
				}
				try {
						logIn = (int)info.GetValue ("LogIn", typeof(int));
				} catch (SerializationException e) {
						logIn = -1;
				}
				// Unlocked has no fallback, so it must be present, and its array length sets how
				// many chapters are tracked.
				chapterUnlocked = new List<bool> ((info.GetValue ("Unlocked", typeof(bool[])) as bool[]));
		}
	
		/// <summary>
		/// Writes every field, the optional ones included, so data saved here loads without needing
		/// any fallback.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
		{
				info.AddValue ("MusicVolume", musicVol);
				info.AddValue ("SfxVolume", sfxVol);
				info.AddValue ("ControlType", controlType);
				info.AddValue ("Language", languageId);
				info.AddValue ("FirstRun", firstRun);
				info.AddValue ("EasyMode", easyMode);
				info.AddValue ("Difficulty", difficulty);
				info.AddValue ("ForceLang", forceLang);
				info.AddValue ("Version", version);
				info.AddValue ("LogIn", logIn);
				info.AddValue ("Unlocked", chapterUnlocked.ToArray ());
		}
}
