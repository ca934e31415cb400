using UnityEngine;

/// <summary>
/// Plays one clip on its AudioSource for SoundSystem, either from the pool (prefab
/// Prefabs/SoundPlayer) or placed in a scene. Volume is the system's master volume times its music
/// or sfx volume times customVolume; Repeat loops the clip; FadeOut makes Stop(true) fade over
/// fadeTime. Time is kept on Time.realtimeSinceStartup, so fades and clip ends go on while the game
/// is paused by timeScale 0. When the clip ends or a stop completes, it raises SoundPlayerFinished
/// and hands itself back to SoundSystem.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
	public AudioSource audioSource;
	
	public SoundSystem.SoundPlayFlags flags;
	
	// Counts for every player; 1 unless a caller sets it (pooled players get 1 with each new clip).
	public float customVolume = 1f;
	
	// Seconds of the fade out; callers set it after PlayAudioClip.
	public float fadeTime;
	
	public event SoundPlayerFinishedEventHandler SoundPlayerFinished;
	
	// Playing from Play until the clip ends or a stop completes; true also while paused and fading.
	private bool isPlaying;
	private bool isPaused;
	private bool isFading;
	private float fadeStart;
	private float pauseStart;
	private float fadeVolume = 1f;
	
	public SoundSystem.SoundPlayFlags Flags
	{
		get{return flags;}
		set{flags = value;}
	}
	
	/// <summary>
	/// Another name for customVolume (SoundSystem.SetCustomVolume sets it, then applies it with
	/// AdjustCustomVolume).
	/// </summary>
	public float Volume
	{
		get{return customVolume;}
		set{customVolume = value;}
	}
	
	public bool IsPlaying
	{
		get{return isPlaying;}
	}
	
	public string ClipName
	{
		get{return audioSource.clip != null ? audioSource.clip.name : null;}
	}
	
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	bool HasFlag(SoundSystem.SoundPlayFlags flag)
	{
		return (flags & flag) == flag;
	}
	
	/// <summary>
	/// Applies the flags to the clip already on the AudioSource (inspector-assigned players): loop
	/// for Repeat, and the volume.
	/// </summary>
	public void SetPlayerParams()
	{
		audioSource.loop = HasFlag(SoundSystem.SoundPlayFlags.Repeat);
		AdjustVolume(1f);
	}
	
	/// <summary>
	/// Loads the clip through SoundSystem.LoadAudioClip and prepares a pooled player for it, with
	/// customVolume and fadeTime back to their defaults. Returns false, changing nothing, when the
	/// clip is not found.
	/// </summary>
	public bool SetPlayerParams(SoundSystem.SoundPlayFlags flags, string clip)
	{
		AudioClip audioClip = SoundSystem.Instance.LoadAudioClip(flags, clip);
		if (audioClip == null)
		{
			if (DebugType.Sound) Debug.Log("[SoundPlayer] Clip not found: " + clip);
			return false;
		}
		
		this.flags = flags;
		customVolume = 1f;
		fadeTime = 0f;
		audioSource.clip = audioClip;
		SetPlayerParams();
		return true;
	}
	
	/// <summary>
	/// Starts the clip from the beginning, also when it is playing, paused or fading out.
	/// </summary>
	public void Play()
	{
		if (audioSource.clip == null)
		{
			if (DebugType.Sound) Debug.Log("[SoundPlayer] Play without a clip: " + name);
			return;
		}
		
		isPaused = false;
		isFading = false;
		fadeVolume = 1f;
		SetPlayerParams();
		isPlaying = true;
		audioSource.Stop();
		audioSource.Play();
	}
	
	public void Pause()
	{
		if (!isPlaying || isPaused)
			return;
		
		isPaused = true;
		pauseStart = Time.realtimeSinceStartup;
		audioSource.Pause();
	}
	
	/// <summary>
	/// Continues where Pause left off; a fade out in progress does not count the paused time.
	/// </summary>
	public void Resume()
	{
		if (!isPaused)
			return;
		
		isPaused = false;
		fadeStart += Time.realtimeSinceStartup - pauseStart;
		audioSource.Play();
	}
	
	/// <summary>
	/// Fades out over fadeTime when fadeout is true and the player has the FadeOut flag, otherwise
	/// stops now. Does nothing when not playing.
	/// </summary>
	public void Stop(bool fadeout)
	{
		StopPlayer(fadeout && HasFlag(SoundSystem.SoundPlayFlags.FadeOut));
	}
	
	/// <summary>
	/// Like Stop, but fadeout alone decides, whatever the flags: true fades over fadeTime, false
	/// stops now (also cutting a fade already running).
	/// </summary>
	public void ForceStop(bool fadeout)
	{
		StopPlayer(fadeout);
	}
	
	/// <summary>
	/// A paused player, or one with no fadeTime, stops at once.
	/// </summary>
	void StopPlayer(bool fade)
	{
		if (!isPlaying)
			return;
		
		if (fade && fadeTime > 0f && !isPaused)
		{
			if (!isFading)
			{
				isFading = true;
				fadeStart = Time.realtimeSinceStartup;
			}
			return;
		}
		Finish();
	}
	
	/// <summary>
	/// Sets the AudioSource volume: master × music (Music flag) or sfx volume × customVolume × the
	/// fade level × scale.
	/// </summary>
	public void AdjustVolume(float scale)
	{
		SoundSystem soundSystem = SoundSystem.Instance;
		float volume = HasFlag(SoundSystem.SoundPlayFlags.Music) ? soundSystem.MusicVolume : soundSystem.SfxVolume;
		audioSource.volume = soundSystem.MasterVolume * volume * customVolume * fadeVolume * scale;
	}
	
	/// <summary>
	/// Applies a changed customVolume; the same sum as AdjustVolume.
	/// </summary>
	public void AdjustCustomVolume(float scale)
	{
		AdjustVolume(scale);
	}
	
	void Update()
	{
		if (!isPlaying || isPaused)
			return;
		
		if (isFading)
		{
			float t = (Time.realtimeSinceStartup - fadeStart) / fadeTime;
			if (t >= 1f)
			{
				Finish();
				return;
			}
			fadeVolume = 1f - t;
			AdjustVolume(1f);
		}
		
		// A clip that does not repeat has ended.
		if (!audioSource.isPlaying)
			Finish();
	}
	
	/// <summary>
	/// Marks the player stopped before raising SoundPlayerFinished, so a handler may stop or reuse it.
	/// </summary>
	void Finish()
	{
		if (DebugType.Sound) Debug.Log("[SoundPlayer] Finished: " + ClipName);
		
		isPlaying = false;
		isPaused = false;
		isFading = false;
		fadeVolume = 1f;
		audioSource.Stop();
		
		if (SoundPlayerFinished != null)
			SoundPlayerFinished(this);
		
		SoundSystem.Instance.ReleasePlayer(this);
	}
}
