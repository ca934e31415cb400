/*
 * Plays the game's music and sound effects through pooled SoundPlayer objects and drives volume
 * fades. OnInitialize must run before the other members are used. It creates the free and working
 * player lists, the preallocated players and the preloaded clip cache, then starts the ambient
 * players and the level music. GetPlayer moves a player from freePlayers, or a newly instantiated
 * one, into workingPlayers. ReleasePlayer takes it out again and returns it to the pool unless it
 * is flagged DontRelease or belongs to the ambient or dynamic arrays. The volume setters push new
 * levels to every working player, and Update advances the fades started by the Fade methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class SoundSystem : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, set in Awake, looked up lazily by Instance and cleared by LeaveLocation.
	/// </summary>
	private static SoundSystem instance;
	private GameObject SoundPlayerPrefab;
	
	/// <summary>
	/// Started in OnInitialize and kept in workingPlayers; ReleasePlayer never puts them back in
	/// the pool.
	/// </summary>
	public SoundPlayer[] ambientSounds;
	
	/// <summary>
	/// Configured but not started in OnInitialize; the sfx fade, SfxAndMusicOne and the stop and
	/// pause methods all act on this array.
	/// </summary>
	public SoundPlayer[] dynamicSounds;
	
	/// <summary>
	/// Loaded from the SFX folder at initialization. A name with no clip is logged and skipped. A
	/// repeated name makes Dictionary.Add throw, because its second lookup finds the first entry in
	/// the cache.
	/// </summary>
	public string[] preloadedClips;
	
	private SoundPlayer musicPlayer;
	
	protected List<SoundPlayer> freePlayers;
	/// <summary>
	/// Handed-out players plus the ambient and dynamic ones; volume changes, pause, resume and
	/// stop-by-name all walk this list.
	/// </summary>
	protected List<SoundPlayer> workingPlayers;
	
	public static readonly int PreallocatedPlayers = 10;
	public static readonly string SoundPlayerResourcePath = "Prefabs/SoundPlayer";
	
	private Dictionary<string, AudioClip> preloadedClipsDict;
	public string musicClipName;
	
	public static readonly string MUSIC_PATH = "Music/{0}";
	public static readonly string SFX_PATH = "SFX/{0}";
	
	/// <summary>
	/// Searches the scene only when nothing is cached, and throws UnityException if no SoundSystem
	/// exists.
	/// </summary>
	public static SoundSystem Instance
	{
		get{
			if (instance == null) 
			{
				instance = FindObjectOfType(typeof(SoundSystem)) as SoundSystem;
				if (instance == null) 
				{
					throw new UnityException("SoundSystem monobeh not found");
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The next Instance access searches the scene again instead of using the old object.
	/// </summary>
	public static void LeaveLocation()
	{
		instance = null;
	}
	
	private static string[] musicClips = new string[]
	{
		"01_kanaly",
		"02_podziemny",
		"03_ogrod",
		"menu"
	};
	
	
	/// <summary>
	/// Kept in 0..1 by its setter; every volume setter calls AdjustPlayerVolumes, so none may be
	/// used before OnInitialize has created workingPlayers.
	/// </summary>
	private float masterVolume;
	
	void SetMasterVolume(float volume)
	{
		masterVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}
	
	public float MasterVolume {
		get{return masterVolume;}
		set{SetMasterVolume(value);}
	}
	
	/// <summary>
	/// These start values are overwritten with 0 in Awake and later set from GamePlayerPrefs in
	/// OnInitialize.
	/// </summary>
	private float musicVolume = 0.9f;
	private float sfxVolume = 0.9f;
	
	void SetMusicVolume(float volume)
	{
		musicVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}
	
	public float MusicVolume {
		get{return musicVolume;}
		set{
			if (DebugType.Sound) Debug.Log("[SoundSystem] Set MusicVolume " + value);
			SetMusicVolume(value);
		}
	}
	
	void SetSfxVolume(float volume)
	{
		sfxVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}
	
	public float SfxVolume {
		get{return sfxVolume;}
		set{
			if (DebugType.Sound) Debug.Log("[SoundSystem] Set SfxVolume " + value);
			SetSfxVolume(value);
		}
	}

	void Awake()
	{
		// Assigning the fields directly bypasses the setters, which would call AdjustPlayerVolumes
		// while workingPlayers is still null.
		instance = this;
		
		musicVolume = 0;
		sfxVolume = 0;
		
		masterVolume = 0;
	}
	
	public void OnInitialize()
	{
		freePlayers = new List<SoundPlayer>();
		workingPlayers = new List<SoundPlayer>();
		
		SoundPlayerPrefab = Resources.Load(SoundPlayerResourcePath, typeof(GameObject)) as GameObject;
		if (SoundPlayerPrefab == null)
			throw new UnityException("SoundPlayerPrefab not found!");
		
		// Fills the pool up front; GetPlayer still instantiates more when the pool is empty, so
		// this count is not a cap.
		for (int i = 0; i < PreallocatedPlayers; ++i)
		{
			freePlayers.Add(CreateSoundPlayer());
		}
		
		preloadedClipsDict = new Dictionary<string, AudioClip>();
		for (int i = 0; i < preloadedClips.Length; ++i)
		{
			AudioClip clip = LoadAudioClip(SoundPlayFlags.Sfx, preloadedClips[i]);
			if (clip == null)
			{
				if (DebugType.Sound) Debug.Log(String.Format("Preloading clip \"{0}\". File not found", preloadedClips[i]));
				continue;
			}
			preloadedClipsDict.Add(preloadedClips[i], clip);
		}
		
		for (int i = 0; i < ambientSounds.Length; ++i)
		{
			ambientSounds[i].SetPlayerParams();
			ambientSounds[i].Play();
			workingPlayers.Add(ambientSounds[i]);
		}
		
		for (int i = 0; i < dynamicSounds.Length; ++i)
		{
			dynamicSounds[i].SetPlayerParams();
			workingPlayers.Add(dynamicSounds[i]);
		}
		
		if (String.IsNullOrEmpty(musicClipName)) musicClipName = DetectMusicClipName();
		// The music flags add up to 2 + 16 + 64 + 128 = 210: repeating, loaded from the Music
		// folder and never returned to the pool.
		if (!String.IsNullOrEmpty(musicClipName)) SetMusic(
			SoundPlayFlags.Repeat | SoundPlayFlags.Music | SoundPlayFlags.Custom | SoundPlayFlags.DontRelease, musicClipName);
				
		musicPlayer.customVolume = 1f;
		
		MusicVolume = GamePlayerPrefs.MusicVolume;
		// Sets the field without clamping or adjusting players; the MasterVolume assignment that
		// follows calls AdjustPlayerVolumes for every working player.
		sfxVolume = GamePlayerPrefs.SfxVolume;
		MasterVolume = 0;
	}
	
	/// <summary>
	/// Flags are combined with | and tested with (flags &amp; X) == X, so one value can carry
	/// several; LoadAudioClip prefers Music when both Music and Sfx are set.
	/// </summary>
	[Serializable]
	[Flags] public enum SoundPlayFlags
	{
		Random = 1 << 0,
		Repeat = 1 << 1,
		FadeOut = 1 << 2,
		FadeIn = 1 << 3,
		Music = 1 << 4,
		Sfx = 1 << 5,
		Custom = 1 << 6,
		DontRelease = 1 << 7,
		
	}

	/// <summary>
	/// Real-time samples shared by both fades. Because they come from realtimeSinceStartup, fades
	/// keep running when timeScale is 0.
	/// </summary>
	private float timeNow;
	private float lastTime;
	
	private bool isMusicFade;
	private float musicFade;
	private float musicFadeTime;
	private float musicStartFade;
	private float musicEndFade;
	
	private bool isSfxFade;
	private float sfxFade;
	private float sfxFadeTime;
	private float sfxStartFade;
	private float sfxEndFade;

	float MyDelta
	{
		get
		{
			return timeNow - lastTime;
		}
	}
	
	/// <summary>
	/// Fades toward 0.3. If a fade is already running, it starts from the current level and mirrors
	/// the progress. For example, progress 0.4 becomes 0.6, which leaves 0.4 of progress, about
	/// 0.16 s, for the reversed fade.
	/// </summary>
	public void FadeMusicDown()
	{
		if (isMusicFade)
		{
			musicStartFade = musicFade;
			musicFadeTime = 1f - musicFadeTime;
		}
		else
		{
			musicStartFade = 1f;
			musicFadeTime = 0f;
		}
		// Resetting both samples makes the next Update measure its step from this call.
		timeNow = Time.realtimeSinceStartup;
		lastTime = timeNow;
		musicEndFade = 0.3f;
		isMusicFade = true;
	}
	
	/// <summary>
	/// Like FadeMusicDown but toward 1; a fresh fade starts from 0.2, not from the current volume.
	/// </summary>
	public void FadeMusicUp()
	{
		if (isMusicFade)
		{
			musicStartFade = musicFade;
			musicFadeTime = 1f - musicFadeTime;
		}
		else
		{
			musicStartFade = 0.2f;
			musicFadeTime = 0f;
		}
		timeNow = Time.realtimeSinceStartup;
		lastTime = timeNow;
		musicEndFade = 1f;
		isMusicFade = true;
	}
	
	/// <summary>
	/// The sfx fades mirror the music ones but act only on the dynamic players.
	/// </summary>
	public void FadeSfxDown()
	{
		if (isSfxFade)
		{
			sfxStartFade = sfxFade;
			sfxFadeTime = 1f - sfxFadeTime;
		}
		else
		{
			sfxStartFade = 1f;
			sfxFadeTime = 0f;
		}
		timeNow = Time.realtimeSinceStartup;
		lastTime = timeNow;
		sfxEndFade = 0.3f;
		isSfxFade = true;
	}
	
	public void FadeSfxUp()
	{
		if (isSfxFade)
		{
			sfxStartFade = sfxFade;
			sfxFadeTime = 1f - sfxFadeTime;
		}
		else
		{
			sfxStartFade = 0.2f;
			sfxFadeTime = 0f;
		}
		timeNow = Time.realtimeSinceStartup;
		lastTime = timeNow;
		sfxEndFade = 1f;
		isSfxFade = true;
	}
	
	/// <summary>
	/// Does not clear isMusicFade or isSfxFade, so a running fade keeps overwriting these values on
	/// the next frames.
	/// </summary>
	public void SfxAndMusicOne()
	{
		musicPlayer.customVolume = 1f;
		musicPlayer.AdjustCustomVolume(1f);
		for (int i = 0; i < dynamicSounds.Length; ++i)
		{
			dynamicSounds[i].customVolume = 1f;
			dynamicSounds[i].AdjustCustomVolume(1f);
		}
	}
	
	/// <summary>
	/// Cancels only the music fade and rewinds the track; customVolume is set here without calling
	/// AdjustCustomVolume.
	/// </summary>
	public void Restart()
	{
		isMusicFade = false;
		musicPlayer.customVolume = 1f;
		musicPlayer.audioSource.time = 0f;
	}
	
	/// <summary>
	/// Progress advances at 2.5 per real second, so a full fade lasts about 0.4 s. Both fades share
	/// timeNow/lastTime, stepped once a frame.
	/// </summary>
	void Update()
	{
		lastTime = timeNow;
		timeNow = Time.realtimeSinceStartup;
		if (isMusicFade)
		{
			// SmoothStep clamps its progress argument to 0..1, so the step that passes 1 lands
			// exactly on the end level before the fade stops.
			musicFadeTime += MyDelta * 2.5f;
			musicFade = Mathf.SmoothStep(musicStartFade, musicEndFade, musicFadeTime);
			musicPlayer.customVolume = musicFade;
			musicPlayer.AdjustCustomVolume(1f);
			if (musicFadeTime > 1f)
				isMusicFade = false;
		}
		
		if (isSfxFade)
		{
			sfxFadeTime += MyDelta * 2.5f;
			sfxFade = Mathf.SmoothStep(sfxStartFade, sfxEndFade, sfxFadeTime);
			for (int i = 0; i < dynamicSounds.Length; ++i)
			{
				dynamicSounds[i].customVolume = sfxFade;
				dynamicSounds[i].AdjustCustomVolume(1f);
			}
			if (sfxFadeTime > 1f)
				isSfxFade = false;
		}
	}
	
	/// <summary>
	/// Levels cycle through three tracks: levelId 1 and 4 give index 0, and 2 and 5 give index 1.
	/// Without a SceneManager instance the last entry is used.
	/// </summary>
	string DetectMusicClipName()
	{
		if (SceneManager.Instance != null)
		{
			int clipIdx = (SceneManager.Instance.RobalPath.levelId - 1) % 3;
			return musicClips[clipIdx];
		}
		return musicClips[3];
	}
	
	/// <summary>
	/// Checks the preloaded cache first, then Resources: Music loads from Music/name, otherwise Sfx
	/// loads from SFX/name. With neither flag, or no such resource, it returns null.
	/// </summary>
	public AudioClip LoadAudioClip(SoundPlayFlags flags, string clipName)
	{
		AudioClip clip = null;
		if (!preloadedClipsDict.TryGetValue(clipName, out clip))
		{
			if ((flags & SoundPlayFlags.Music) == SoundPlayFlags.Music)
				clip = Resources.Load(String.Format(MUSIC_PATH, clipName)) as AudioClip;
			else if ((flags & SoundPlayFlags.Sfx) == SoundPlayFlags.Sfx)
				clip = Resources.Load(String.Format(SFX_PATH, clipName)) as AudioClip;
		}
		return clip;
	}
	
	public SoundPlayer MusicPlayer
	{
		get{return musicPlayer;}
	}
	
	public void SetMusic(SoundPlayFlags flags, string clip)
	{
		if (DebugType.Sound) Debug.Log(String.Format("SetMusic {0} flags {1}", clip, flags));
		
		// One music player is reused for every track: the first call takes it from the pool, and
		// later calls stop the current track first. It plays only if SetPlayerParams accepts the
		// flags and clip.
		if (musicPlayer == null)
			musicPlayer = GetPlayer();
		else if (musicPlayer.IsPlaying)
			musicPlayer.Stop(true);
		
		if (musicPlayer.SetPlayerParams(flags, clip))
			musicPlayer.Play();
	}
	
	/// <summary>
	/// Returns the started player, or null when SetPlayerParams rejects the request.
	/// </summary>
	public SoundPlayer PlayAudioClip(SoundPlayFlags flags, string clip)
	{
		if (DebugType.Sound) Debug.Log("[SoundSystem] Play AudioClip: " + clip);
		
		SoundPlayer player = GetPlayer();
		if (player.SetPlayerParams(flags, clip))
		{
			player.Play();
			return player;
		}
		return null;
	}
	
	/// <summary>
	/// Stops only the first working player whose ClipName matches, and reports whether one was
	/// found.
	/// </summary>
	public bool StopAudioClip(string clipName)
	{
		for (int i = 0; i < workingPlayers.Count; ++i)
		{
			if (workingPlayers[i].ClipName == clipName)
			{
				workingPlayers[i].Stop(true);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Does nothing while a MiniSceneManager instance exists.
	/// </summary>
	public void StopAllSfx()
	{
		if (MiniSceneManager.Instance != null)
			return;
		
		// Walking from the end keeps the loop valid if a stopped player leaves workingPlayers
		// during ForceStop.
		for (int i = workingPlayers.Count - 1; i >= 0; --i)
		{
			if (workingPlayers[i] != musicPlayer)
				workingPlayers[i].ForceStop(true);
		}
		
		for (int i = dynamicSounds.Length - 1; i >= 0; --i)
		{
			if (dynamicSounds[i].IsPlaying)
				dynamicSounds[i].ForceStop(true);
		}
		
		for (int i = ambientSounds.Length - 1; i >= 0; --i)
		{
			if (ambientSounds[i].IsPlaying)
				ambientSounds[i].ForceStop(true);
		}
	}
	
	/// <summary>
	/// Working players that are not music are paused whatever their state; the dynamic and ambient
	/// players are paused only while playing.
	/// </summary>
	public void PauseSFX()
	{
		foreach (SoundPlayer player in workingPlayers)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music)
				player.Pause();
		}
		
		foreach (SoundPlayer player in dynamicSounds)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music && player.IsPlaying)
				player.Pause();
		}
		
		foreach (SoundPlayer player in ambientSounds)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music && player.IsPlaying)
				player.Pause();
		}
	}
	
	public void PauseAll()
	{
		if (DebugType.Sound) Debug.Log("[SoundSystem] PauseAll");
		
		foreach (SoundPlayer player in workingPlayers)
		{
			player.Pause();
		}
		
		foreach (SoundPlayer player in dynamicSounds)
		{
			if (player.IsPlaying)
				player.Pause();
		}
		
		foreach (SoundPlayer player in ambientSounds)
		{
			if (player.IsPlaying)
				player.Pause();
		}
	}
	
	/// <summary>
	/// Working players are resumed unconditionally, the dynamic and ambient ones only where
	/// IsPlaying is true.
	/// </summary>
	public void Resume()
	{
		if (DebugType.Sound) Debug.Log("[SoundSystem] Resume");
		
		foreach (SoundPlayer player in workingPlayers)
		{
			player.Resume();
		}
		
		foreach (SoundPlayer player in dynamicSounds)
		{
			if (player.IsPlaying)
				player.Resume();
		}
		
		foreach (SoundPlayer player in ambientSounds)
		{
			if (player.IsPlaying)
				player.Resume();
		}
	}
	
	/// <summary>
	/// Players waiting in freePlayers are not touched.
	/// </summary>
	public void AdjustPlayerVolumes()
	{
		for (int i = 0; i < workingPlayers.Count; ++i)
		{
			workingPlayers[i].AdjustVolume(1f);
		}
	}
	
	/// <summary>
	/// Matches on the AudioSource clip name rather than ClipName, and changes only the first match.
	/// </summary>
	public void SetCustomVolume(string clipName, float volume)
	{
		foreach (SoundPlayer player in workingPlayers)
		{
			if (player.audioSource.clip.name.Equals(clipName))
			{
				player.Volume = volume;
				player.AdjustCustomVolume(1f);
				break;
			}
		}
	}
	
	/// <summary>
	/// New players sit at this object's position as its children; the prefab must carry a
	/// SoundPlayer component.
	/// </summary>
	protected SoundPlayer CreateSoundPlayer()
	{
		GameObject go = Instantiate(SoundPlayerPrefab, transform.position, transform.rotation) as GameObject;
		go.transform.parent = transform;
		return go.GetComponent<SoundPlayer>();
	}
	
	/// <summary>
	/// Only temporary players are returned for reuse: those flagged DontRelease or listed in
	/// dynamicSounds or ambientSounds just leave the working list.
	/// </summary>
	public void ReleasePlayer(SoundPlayer player)
	{
		workingPlayers.Remove(player);
		
		if ((player.flags & SoundPlayFlags.DontRelease) == SoundPlayFlags.DontRelease
			|| Array.IndexOf(dynamicSounds, player) >= 0
			|| Array.IndexOf(ambientSounds, player) >= 0)
			return;
		
		freePlayers.Add(player);
	}
	
	public void Stop(SoundPlayer player)
	{
		player.Stop(true);
	}
	
	/// <summary>
	/// Takes the front free player, or instantiates one when none is left, and records it as
	/// working in both cases.
	/// </summary>
	public SoundPlayer GetPlayer()
	{
		SoundPlayer player = null;
		if (freePlayers.Count == 0)
		{
			player = CreateSoundPlayer();
		}
		else
		{
			player = freePlayers[0];
			freePlayers.RemoveAt(0);
		}
		workingPlayers.Add(player);
		return player;
	}
	
	/// <summary>
	/// Unloads only Sfx-flagged clips that are not in the preloaded cache, so cached clips stay
	/// loaded.
	/// </summary>
	public void UnloadClip(AudioClip clip, SoundPlayFlags flags)
	{
		if ((flags & SoundPlayFlags.Sfx) == 0)
			return;
		
		foreach (KeyValuePair<string, AudioClip> pair in preloadedClipsDict)
		{
			if (pair.Value == clip)
				return;
		}
		
		Resources.UnloadAsset(clip);
	}
}
