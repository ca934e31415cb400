/*
 * Keeps the player's progress in three in-memory blocks: a list of per-level records, a
 * GameOptions object and an ItemsData object. Each block is saved as a BinaryFormatter stream,
 * base64-encoded and passed through Encrypt, under its own PlayerPrefs key (Data1, Data2, Data3).
 * Each block has a Load method that falls back to LoadDefaults(id) when reading fails, and a
 * Commit method that writes it back; most mutators change memory and then call the matching
 * Commit. CheckVersion compares the stored Version key with the accepted range and either rebuilds
 * all defaults or hands off to UpdatePlayerPrefs. The accessors dereference the static blocks, so
 * a load or defaults call must run before any property or level method is used.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections.Generic;

public static class GamePlayerPrefs
{
	/// <summary>
	/// Oldest stored save version that CheckVersion accepts without a full reset; it is also the
	/// only version UpdatePlayerPrefs migrates from.
	/// </summary>
	public static readonly int RELEASE_VERSION = 125; //STEAM
	
    /// <summary>
    /// PlayerPrefs key that the IsFullVersion setter writes to.
    /// </summary>
    public const string FullVersionKey = "MillieNoAds";
    /// <summary>
    /// Stamped into GameOptions.version by LoadDefaults and again by every CommitGameData call.
    /// </summary>
    public static readonly int STEAM_VERSION = 3; //STEAM

    /// <summary>
    /// Value written to the Version key once defaults are built or a migration from RELEASE_VERSION
    /// finishes.
    /// </summary>
    public static readonly int VERSION_CURRENT = 126;

    /// <summary>
    /// Total level records; with 32 levels per chapter this gives chapters 0 to 2.
    /// </summary>
    public static readonly int LEVELS_COUNT = 96;
    /// <summary>
    /// Number of leading levels (indices 0 to 3) unlocked in a fresh save.
    /// </summary>
    public static readonly int START_LEVELS = 4;

    /// <summary>
    /// Rebuilds all three blocks from scratch and persists them, then stamps the current Version so
    /// the next CheckVersion passes.
    /// </summary>
    public static void LoadDefaults()
    {
        if (DebugType.PlayerPrefs)
            Debug.Log("[PlayerPrefs] Loading defaults data");

        //levels
        level = new List<LevelData>();
        for (int i = 0; i < LEVELS_COUNT; i++)
        {
            LevelData data = new LevelData(i);
            level.Add(data);
        }

        for (int i=0;i<START_LEVELS; i++)
        {
            level[i].isUnlocked = true;
        }
        // Every fourth level (indices 3, 7, ... 91) gets a rising unlock cost of 9 × (group number
        // + 1): 9, 18, 27 and so on, up to 207 at index 91. The loop stops before 95, so index 95
        // keeps whatever LevelData(95) set.
        int costStep = 3;
        for(int i=3; i<95; i+=4 ){
            level[i].unlockCost = costStep*3;
            costStep = costStep + 3;

        }

        //gamePrefs
        gameOptions = new GameOptions();
        gameOptions.version = STEAM_VERSION;

        CommitLevelData();
        CommitGameData();

        //ItemData
        itemData = new ItemsData();
        // The empty block is saved first. The Hourglass to Skates additions pass false and stay in
        // memory until the final Kogut call, which passes true and commits the whole block.
        CommitItemData();
        AddItem(InvSlotType.Hourglass, 20, false);
        AddItem(InvSlotType.Cutoff, 10, false);
        AddItem(InvSlotType.Hammer, 2, false);
        AddItem(InvSlotType.Skates, 2, false);
        AddItem(InvSlotType.Kogut, 2, true);

        PlayerPrefs.SetInt("Version", VERSION_CURRENT);
    }

    /// <summary>
    /// Load defaults val form dataId: 1->LevelDatas, 2->GameOptions, 3->ItemsData
    /// </summary>
    public static void LoadDefaults(int dataId)
    {
        // Each id rebuilds and commits only its own block, and any other id does nothing. The
        // level branch repeats the unlock and cost setup of the parameterless LoadDefaults.
        if (dataId == 1)
        {
            //levels
            level = new List<LevelData>();
            for (int i = 0; i < LEVELS_COUNT; i++)
            {
                LevelData data = new LevelData(i);
                level.Add(data);
            }
            
            for (int i=0;i<START_LEVELS; i++)
            {
                level[i].isUnlocked = true;
            }
            int costStep = 3;
            for(int i=3; i<95; i+=4 ){ 
                level[i].unlockCost = costStep*3;
                costStep = costStep + 3;

            }
            CommitLevelData();
        }

        if (dataId == 2)
        {
            //gamePrefs
            gameOptions = new GameOptions();
            gameOptions.version = STEAM_VERSION;
            CommitGameData();
        }

        if (dataId == 3)
        {
            //ItemsData
            itemData = new ItemsData();
            // Here all additions stay in memory, and the single CommitItemData below saves them
            // together.
            AddItem(InvSlotType.Hourglass, 20, false);
            AddItem(InvSlotType.Cutoff, 10, false);
            AddItem(InvSlotType.Hammer, 2, false);
            AddItem(InvSlotType.Skates, 2, false);
            AddItem(InvSlotType.Kogut, 2, false);
            CommitItemData();
        }
    }


    /// <summary>
    /// Only a save stamped exactly RELEASE_VERSION is migrated and restamped to VERSION_CURRENT;
    /// any other version passes through with its Version key left as is.
    /// </summary>
    public static void UpdatePlayerPrefs(int version)
    {
        if (version == RELEASE_VERSION)
        {
            Update_125();
            PlayerPrefs.SetInt("Version", VERSION_CURRENT);
            return;
        }
    }

    //aktualizacja całego gry na steam
    public static void Update_125()
    {
        
    }


    /// <summary>
    /// Check PlayerPrefs version amd load defaults if needed, return true if version is correct
    /// </summary>
    public static bool CheckVersion()
    {
        // Returns -1 when the key is missing, which is below RELEASE_VERSION and so treated like
        // an outdated save.
        int version = PlayerPrefs.GetInt("Version", -1);
        // Missing or too-old saves are reset to defaults and flagged as not having played before;
        // returning false tells the caller that defaults were loaded.
        if (version < RELEASE_VERSION)
        {
            PlayerPrefs.SetInt("HADGAMEBEFORE", 0);
            LoadDefaults();
            return false;
        }

        // At this point the version is at least RELEASE_VERSION, so a save lacking the flag is
        // marked as an earlier player; an existing flag is left untouched.
        if (!PlayerPrefs.HasKey("HADGAMEBEFORE"))
        {
            if (version >= 0)
                PlayerPrefs.SetInt("HADGAMEBEFORE", 1);
        }
		
        // Both branches return true; a mismatch only adds the migration step.
        if (version != VERSION_CURRENT)
        {
            UpdatePlayerPrefs(version);
            return true;
        }
		
        return true;
    }

    /// <summary>
    /// Loads saved level and game configuration
    /// </summary>
    public static void LoadGamePlayerPrefs()
    {
        // Game options load first. Each call recovers on its own, so one damaged block resets only
        // itself.
        LoadGameData();
        LoadLevelData();
        LoadItemData();
    }

    /// <summary>
    /// Indexed by level id (0 to LEVELS_COUNT - 1). Because it is public, it can be changed without
    /// going through CommitLevelData.
    /// </summary>
    public static List<LevelData> level;


    /// <summary>
    /// Set by AddTimerTaken, and cleared by CommitLevelData and by RemoveTimerTaken once the list
    /// empties; setting it does not trigger a commit in this class.
    /// </summary>
    public static bool commitLevelData = false;

    /// <summary>
    /// Records a timer node as collected in the level's timerTaken collection; nothing is committed
    /// here.
    /// </summary>
    public static void AddTimerTaken(int levelId, int nodeId)
    {
        level[levelId].timerTaken.Add(nodeId);
        commitLevelData = true;
    }

    /// <summary>
    /// The flag is cleared only once the level has no taken timers left.
    /// </summary>
    public static void RemoveTimerTaken(int levelId, int nodeId)
    {
        level[levelId].timerTaken.Remove(nodeId);
        if (level[levelId].timerTaken.Count == 0)
            commitLevelData = false;
    }

    /// <summary>
    /// Scans the whole list and counts the chapter's unfinished levels that are not the fourth of
    /// their group. The third such level is unlocked together with the fourth level of its group,
    /// then the scan stops. For chapter 0 with nothing finished, indices 0, 1 and 2 qualify, so
    /// index 2 and group end 3 are unlocked. Nothing is committed.
    /// </summary>
    public static void UnlockLevel(int chapterId)
    {
        int counter = 0;
        for (int i=0,l=level.Count; i<l;i++){
            if ( level[i].isFinished == false && ((i+1) % 4 != 0))
            {
                if ( ChapterId(i) == chapterId ){
                    counter++;
                    if (counter == 3){
                        level[i].isUnlocked = true;
                        Debug.Log("UNLOCK LEVEL: " + i);
                    
                        // Rounds up to the end of the four-level group: i = 5 gives ceil(6 / 4) ×
                        // 4 = 8, so index 7 is unlocked.
                        int next = System.Convert.ToInt32(Mathf.Ceil((float)(i+1) / 4)*4);
                        
                        level[next-1].isUnlocked = true;
                        break;
                    }
                }
            } 
        }
    }

    /// <summary>
    /// Uses the same group logic as UnlockLevel but is limited to the chapter's 32 indices, unlocks
    /// each of the first three qualifying levels, and commits. For chapter 1 the range is 32 to 63;
    /// if 32 is finished, then 33, 34 and 36 are unlocked, together with 35 and 39.
    /// </summary>
    public static void CheckUnlockedLeveles(int chapterId)
    {
        int counter = 0;
        for (int i = chapterId*32; i < chapterId*32+32; i++ )
        {
            if (level[i].isFinished || ((i + 1) % 4 == 0))
                continue;
            counter++;
            if (counter <= 3)
            {
                level[i].isUnlocked = true;
                int next = System.Convert.ToInt32(Mathf.Ceil((float)(i + 1) / 4) * 4);
                level[next - 1].isUnlocked = true;
            }
            else
            {
                break;
            }
        }
        CommitLevelData();
    }

    public static bool IsLevelFinished(int levelId)
    {
        return level[levelId].isFinished;
    }

    /// <summary>
    /// Chapters are blocks of 32 ids: 31 gives 0, 32 gives 1 and 95 gives 2.
    /// </summary>
    public static int ChapterId(int levelId)
    {
        return Mathf.FloorToInt(levelId / 32f);
    }


    /// <summary>
    /// Overwrites score, bonus and time unconditionally, so bonus and time become 0 when omitted.
    /// Ids at or past the list count are only logged, and nothing is committed.
    /// </summary>
    public static void SetLevelData(int id, int score, int bonus = 0, int time = 0)
    {
        if (level.Count > id)
        {
            level[id].score = score;
            level[id].bonus = bonus;
            level[id].time = time;
        }
        else
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] SetLevelData of level that not exist!");
        }
    }


    /// <summary>
    /// Raises stars and shoes only when the new value is higher, and credits the difference to the
    /// running totals: 1 stored star and a new 3 gives StarCount += 2. Returns true when either
    /// value improved.
    /// </summary>
    public static bool SetLevelScoreCount(int id, int stars, int shoes = 0)
    {
        bool res = false;
        if (level[id].stars < stars)
        {
            // The StarCount setter adds rather than assigns, so this passes the difference.
            StarCount = stars - level[id].stars;
            level[id].stars = stars;
            res = true;
        }

        if (level[id].shoes < shoes)
        {
            ShoeCount = shoes - level[id].shoes;
            level[id].shoes = shoes;
            res = true;
        }

        // Only the item block, where the totals live, is saved; the level's new stars and shoes
        // stay in memory until a later CommitLevelData.
        if (res)
            CommitItemData();

        return res;
    }


    public static void LoadLevelData()
    {
        try
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Loading LevelData");

            // Stored as a LevelData array; Decrypt returns its input, so the key holds plain
            // base64.
            byte[] b = Convert.FromBase64String(Decrypt(PlayerPrefs.GetString("Data1")));
            MemoryStream stream = new MemoryStream(b);
            BinaryFormatter formatter = new BinaryFormatter();
            // If the stream does not hold a LevelData[], the cast yields null and the List
            // constructor throws, which also lands in the fallback.
            level = new List<LevelData>(formatter.Deserialize(stream) as LevelData[]);

        }
        catch
        {
            // Any failure rebuilds and saves the default level data, replacing what was stored.
            LoadDefaults(1);
        }
    }


    public static void CommitLevelData()
    {
        // Cleared before serializing, whether or not the write then succeeds.
        commitLevelData = false;
        try
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Commiting LevelData");

            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();

            // Serialized as an array so that LoadLevelData can read it back with the matching
            // cast.
            formatter.Serialize(stream, level.ToArray());
            string s = Encrypt(System.Convert.ToBase64String(stream.ToArray()));
            PlayerPrefs.SetString("Data1", s);
        }
        catch (Exception ex)
        {
            // Exceptions are swallowed and at most logged when PlayerPrefs debugging is on.
            if (DebugType.PlayerPrefs) Debug.Log("[CommitLevelData] Ups, got exception: " + ex.Message);
        }
    }

    /// <summary>
    /// Stays null until LoadGameData or LoadDefaults runs; every option accessor below dereferences
    /// it.
    /// </summary>
    private static GameOptions gameOptions = null;


    /// <summary>
    /// Czy użytkownik jest zalogowany na FB? 0-nie 1-tak
    /// </summary>
    public static int IsLogIn{
        get{
            return gameOptions.logIn;
        }

        // Changing the login state is saved at once, unlike most option setters below.
        set{
            gameOptions.logIn = value;
            CommitGameData();
        }
    }


    /// <summary>
    /// The setters from FirstRun to LanguageID only change memory. They are saved on the next
    /// CommitGameData, for example through IsLogIn, ControlType, ChangeLanguage or UnlockChapter.
    /// </summary>
    public static bool FirstRun
    {
        get
        {
            return gameOptions.firstRun;
        }

        set
        {
            gameOptions.firstRun = value;
        }
    }

    public static bool LanguageForced
    {
        get
        {
            return gameOptions.forceLang;
        }

        set
        {
            gameOptions.forceLang = value;
        }
    }


    public static GameDifficulty Difficulty
    {
        get
        {
            return (GameDifficulty)(gameOptions.difficulty);
        }

        set
        {
            // Stored as a byte, so the enum value must fit in 0 to 255.
            gameOptions.difficulty = (byte)value;
        }
    }

    public static float MusicVolume
    {
        get
        {
            return gameOptions.musicVol;
        }
        set
        {
            gameOptions.musicVol = value;
        }
    }

    public static float SfxVolume
    {
        get
        {
            return gameOptions.sfxVol;
        }

        set
        {
            gameOptions.sfxVol = value;
        }
    }

    private static float musicVol;
    private static float sfxVol;

    /// <summary>
    /// Kept only in this static field, outside GameOptions, so it is not saved and starts false
    /// each session.
    /// </summary>
    private static bool padEnabled = false;
    public static bool PadEnabled
    {
        get
        {
            return padEnabled;
        }

        set
        {
            padEnabled = value;
        }
    }

    public static int ControlType
    {
        get
        {
            return gameOptions.controlType;
        }

        set
        {
            SetControlType(value);
        }
    }
	
	
	/// <summary>
	/// Saves immediately; the ControlType setter routes here.
	/// </summary>
	public static void SetControlType(int control)
	{
		gameOptions.controlType = control;
		CommitGameData();
	}


    public static int LanguageID
    {
        get
        {
            return gameOptions.languageId;
        }
        set
        {
            gameOptions.languageId = value;
        }
    }

    /// <summary>
    /// Unlike the LanguageID setter, this saves the choice immediately.
    /// </summary>
    public static void ChangeLanguage(int langId)
    {
        gameOptions.languageId = langId;
        CommitGameData();
    }

    /// <summary>
    /// Marks the chapter and unlocks its first four levels, so id 2 opens indices 64 to 67. Both
    /// the level and game blocks are saved.
    /// </summary>
    public static void UnlockChapter(int id)
    {
        gameOptions.chapterUnlocked[id] = true;
        int firstLevel = id * 32;
        for (int offset = 0; offset < 4; offset++)
        {
            level[firstLevel + offset].isUnlocked = true; 
        }
        CommitLevelData();
        CommitGameData();
    }

    public static bool IsChapterUnlocked(int id)
    {
        return gameOptions.chapterUnlocked[id];
    }

    /// <summary>
    /// Any read or cast failure replaces the options with defaults and saves them.
    /// </summary>
    public static void LoadGameData()
    {

        try
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Loading GameData");

            byte[] b = Convert.FromBase64String(Decrypt(PlayerPrefs.GetString("Data2")));
            MemoryStream stream = new MemoryStream(b);
            BinaryFormatter formatter = new BinaryFormatter();
            gameOptions = (GameOptions)formatter.Deserialize(stream);
        }
        catch (Exception)
        {
            LoadDefaults(2);
        }
    }


    public static void CommitGameData()
    {
        try
        {
			if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Commiting GameData");
			
            // Every save restamps the options with STEAM_VERSION.
            gameOptions.version = STEAM_VERSION;
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(stream, gameOptions);
            string s = Encrypt(Convert.ToBase64String(stream.ToArray()));
            PlayerPrefs.SetString("Data2", s);
        }
        catch (Exception ex)
        {
            if (DebugType.PlayerPrefs) Debug.Log("[CommitGameData] Ups, got exception: " + ex.Message);
        }
    }


    #region ItemData
    /// <summary>
    /// Stays null until LoadItemData or LoadDefaults runs.
    /// </summary>
    static ItemsData itemData = null;

    /// <summary>
    /// Trzeba ustawiac
    /// </summary>
    public static int StarCount
    {
        get
        {
            return itemData.starCount;
        }

        // Adds value to the total instead of assigning it, so setting StarCount = 2 raises it by
        // 2.
        set
        {
            itemData.starCount+=value;
        }
    }

    public static int ShoeCount
    {
        get
        {
            return itemData.shoeCount;
        }

        // Accumulates in the same way as StarCount.
        set
        {
            itemData.shoeCount += value;
        }
    }

    /// <summary>
    /// Returns -1 for any slot type that has no counter here.
    /// </summary>
    public static int GetItemCount(InvSlotType itemType)
    {
        switch (itemType)
        {
            case InvSlotType.Hourglass:
                return itemData.hourCount;
            case InvSlotType.Kogut:
                return itemData.kogutCount;
            case InvSlotType.Hammer:
                return itemData.hammerCount;
            case InvSlotType.Cutoff:
                return itemData.cutoffCount;
            case InvSlotType.Skates:
                return itemData.skatesCount;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Adds to the matching counter only; other types change nothing. Pass updateBalance false to
    /// batch several additions and commit once.
    /// </summary>
    public static void AddItem(InvSlotType itemType, int count = 1, bool updateBalance = true)
    {
        if (itemType == InvSlotType.Hourglass)
        {
            itemData.hourCount += count;
        }
        if (itemType == InvSlotType.Kogut)
        {
            itemData.kogutCount += count;
        }
        if (itemType == InvSlotType.Hammer)
        {
            itemData.hammerCount += count;
        }
        if (itemType == InvSlotType.Cutoff)
        {
            itemData.cutoffCount += count;
        }
        if (itemType == InvSlotType.Skates)
        {
            itemData.skatesCount += count;
        }

        if(updateBalance)
            CommitItemData();
    }

    /// <summary>
    /// Subtracts only while the counter is positive, so a counter at 0 stays there, but a count
    /// larger than the stock takes it below zero. Always commits, even when nothing changed.
    /// </summary>
    public static void RemoveItem(InvSlotType itemType, int count = 1)
    {
        if (itemType == InvSlotType.Hourglass && itemData.hourCount > 0)
        {
            itemData.hourCount -= count;
        }
        if (itemType == InvSlotType.Kogut && itemData.kogutCount > 0)
        {
            itemData.kogutCount -= count;
        }
        if (itemType == InvSlotType.Hammer && itemData.hammerCount > 0)
        {
            itemData.hammerCount -= count;
        }
        if (itemType == InvSlotType.Cutoff && itemData.cutoffCount > 0)
        {
            itemData.cutoffCount -= count;
        }
        if (itemType == InvSlotType.Skates && itemData.skatesCount > 0)
        {
            itemData.skatesCount -= count;
        }

        CommitItemData();
    }


    /// <summary>
    /// Falls back to the default items, which LoadDefaults(3) also saves.
    /// </summary>
    public static void LoadItemData()
    {

        try
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Loading ItemData");

            byte[] b = Convert.FromBase64String(Decrypt(PlayerPrefs.GetString("Data3")));
            MemoryStream stream = new MemoryStream(b);
            BinaryFormatter formatter = new BinaryFormatter();
            itemData = (ItemsData)formatter.Deserialize(stream);
        }
        catch (Exception)
        {
            LoadDefaults(3);
        }
    }


    public static void CommitItemData()
    {
        try
        {
            if (DebugType.PlayerPrefs)
                Debug.Log("[PlayerPrefs] Commiting ItemData");
			
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(stream, itemData);
            string s = Encrypt(Convert.ToBase64String(stream.ToArray()));
            PlayerPrefs.SetString("Data3", s);
        }
        catch (Exception ex)
        {
            if (DebugType.PlayerPrefs) Debug.Log("[CommitLevelData] Ups, got exception: " + ex.Message);
        }
    }
    #endregion ItemData

    /// <summary>
    /// Returns the input unchanged. Decrypt mirrors it, and the two must stay inverses for the Load
    /// methods to read what the Commit methods wrote.
    /// </summary>
    public static string Encrypt(string str)
    {
        return str;
    }

    public static string Decrypt(string str)
    {
        return str;
    }

    /// <summary>
    /// When the platform asks for it, the data goes to the temp path first and is then moved over
    /// the old file. An interrupted save leaves either the old file or the temp file, and
    /// LoadDataPrefs recovers the second case.
    /// </summary>
    public static void SaveDataPrefs(int dataId, byte[] data)
    {
        string dataPath =Platform.Current.GetDataPrefsPath(dataId);
        string tmpDataFilePath = Platform.Current.GetDataPrefsPath(dataId, true);

        if (Platform.Current.ShouldWriteTempFirst)
        {
            Platform.Current.WriteFile(tmpDataFilePath, data);

            if (Platform.Current.IsFileExists(dataPath))
            {
                Platform.Current.DeleteFile(dataPath);
            }

            Platform.Current.MoveFile(tmpDataFilePath, dataPath);
        }
        else
        {
            Platform.Current.WriteFile(dataPath, data);
        }
    }

    /// <summary>
    /// Gra powinna byc prawidłowo ustawiona w tym momencie
    /// Dataid: 1->LevelDatas, 2->GameOptions, 3->ItemsData
    /// </summary>
    public static void TryLoadGame()
    {
        string path;
        // A missing platform file loads and saves defaults for that block. An existing file
        // triggers the matching Load method, which reads the PlayerPrefs key rather than the file.
        for (int i = 1; i <= 3; i++)
        {
            path = Platform.Current.GetDataPrefsPath(i);
            if (!Platform.Current.IsFileExists(path))
            {
                LoadDefaults(i);
            }
            else
            {
                if (DebugType.PlayerPrefs)
                    Debug.Log("[TryLoadGame] " + path + " exist! Loading...");
                if (i == 1)
                    LoadLevelData();
                if (i == 2)
                    LoadGameData();
                if (i == 3)
                    LoadItemData();
            }
        }

        if (gameOptions.version < STEAM_VERSION)
        {

        }
    }

    /// <summary>
    /// Reverses an interrupted SaveDataPrefs by promoting the temp file when only it exists.
    /// Returns the file bytes, or null after loading defaults for that block when no file exists.
    /// </summary>
    public static byte[] LoadDataPrefs(int dataId)
    {
        string dataPath = Platform.Current.GetDataPrefsPath(dataId);
        string tmpDataFilePath = Platform.Current.GetDataPrefsPath(dataId, true);
        if (Platform.Current.ShouldWriteTempFirst && !Platform.Current.IsFileExists(dataPath) && Platform.Current.IsFileExists(tmpDataFilePath))
        {
            Platform.Current.MoveFile(tmpDataFilePath, dataPath);
        }

        byte[] data = null;
        if (!Platform.Current.IsFileExists(dataPath))
        {
            LoadDefaults(dataId);
            return null;
        }
        else
        {
            Platform.Current.ReadFile(dataPath, out data);
        }
        
        return data;
    }



    /// <summary>
    /// The getter returns true whatever the stored key holds; the setter only records the flag.
    /// </summary>
    public static bool IsFullVersion
    {
        get
        {
            return true;
        }
        set
        {
            PlayerPrefs.SetInt(FullVersionKey, value ? 1 : 0);
        }
    }
}
