/*
 * Top bar for the main game. It shows how many more balls are required, triggers the
 * level-complete effects once when that number reaches zero, and plays three fading sounds, each
 * of which stops the other two first. In the free version LateUpdate lowers the bar by 3.4 units
 * while its animation runs. LateUpdate reads anim, which Initialize assigns, so Initialize has to
 * run first.
 */
using UnityEngine;

public class TopGUIBar : TopGUIBarBase {

	public SpriteText ballCounter;
	
	/// <summary>
	/// Vertical offset subtracted in LateUpdate: 0 in the full version, 3.4 otherwise.
	/// </summary>
	protected float height = 0;
	
	protected bool isFull = false;
	protected Animation anim = null;
	
	public Camera cam;
	
	/// <summary>
	/// Set once the required count hits zero, so the completion effects fire once until the count
	/// becomes non-zero again.
	/// </summary>
	private bool countZero = false;
	
	SoundPlayer zeroBallSound;
	SoundPlayer reqBallSound;
	SoundPlayer scoreBallSound;
	
	public override void Initialize () {
		base.Initialize();
		
		bottomBar.Initialize();
		
		isFull = GamePlayerPrefs.IsFullVersion;
		
		if (isFull)
			height = 0;
		else
			height = 3.4f;
		
		anim = animation;
	}
	
	public override void ResetCounters ()
	{
		base.ResetCounters ();
		
		// Sampling counter_hide at time 0 puts the counter back into its starting pose.
		ballCounter.gameObject.SampleAnimation(ballCounter.animation["counter_hide"].clip, 0);
		
		ballCounter.Text = GameUI.Instance.sceneManager.RobalPath.ballReq.ToString();
		
		// This also forces topBarState back to Up without playing any animation.
		SamplePosition ();
		
		bottomBar.Reset();
	}
	
	public override void FallDown ()
	{
		base.FallDown ();
		
		bottomBar.FallDown ();			
	}
	
	public override void RiseUp ()
	{
		base.RiseUp ();
		
		bottomBar.RiseUp ();
	}
	
	void SamplePosition ()
	{
		gameObject.SampleAnimation(animation["topBarShow"].clip, 0);
		topBarState = TopBarState.Up;
	}
	
	public override void SetBallCounter (int count,bool playAnimation = false,int ballCount = 1)
	{
		// Turns balls scored into balls still required. With ballReq 10, count 3 gives 7, count 12
		// gives -2 clamped to 0, and count -1 gives 11 clamped to 10.
		count = Mathf.Clamp(GameUI.Instance.sceneManager.RobalPath.ballReq - count,0,GameUI.Instance.sceneManager.RobalPath.ballReq);
		
		if (count == 0 )
		{
			// level completed
			if ( ! countZero )
			{
				countZero = true;
					
				GameUI.Instance.gameCamera.cam.animation.Play();
				GameUI.Instance.sceneManager.TileShake();
				
				SceneManager.Instance.ChangeEndState( true );
				PlayBallReqSound();
				ballCounter.Text = count.ToString();
				
				// The hide animation is played only when the caller asks for animation.
				if (playAnimation)
				ballCounter.animation.Play("counter_hide");
			}
		}
		else
		{
			ballCounter.Text = count.ToString();			
			
			if (playAnimation)
			{
				// Returning from zero plays counter_show; otherwise counter_down_big plays when
				// more than one ball counted, else counter_down.
				if (countZero)
				ballCounter.animation.Play("counter_show");
				else
				{
					if (ballCount > 1)
					ballCounter.animation.Play ("counter_down_big");
					else
					ballCounter.animation.Play ("counter_down");
				}
			}				
				
			countZero = false;
		}
	}
	
	public override void FadeOutSounds (int exludeId)
	{
		// exludeId names the sound to keep: 1 for the required-ball sound, 2 for the zero sound, 3
		// for the score sound. Each other sound that is still playing is stopped.
		if ( reqBallSound != null && exludeId != 1 && reqBallSound.IsPlaying)
		{
			reqBallSound.Stop(true);
		}
		
		if (zeroBallSound != null && exludeId != 2 && zeroBallSound.IsPlaying)
		{
			zeroBallSound.Stop(true);
		}
		if (scoreBallSound != null && exludeId != 3 && scoreBallSound.IsPlaying)
		{
			scoreBallSound.Stop(true);
		}
	}

	public override void PlayBallReqSound ()
	{
		FadeOutSounds (1);
		// The fade time is set on the returned player right after the clip starts.
		reqBallSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.DontRelease, "3e-strzal");
		reqBallSound.fadeTime = 0.3f;
	}
	
	public override void PlayBallZeroSound ()
	{
		FadeOutSounds (2);
		zeroBallSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.DontRelease, "2c");
		zeroBallSound.fadeTime = 0.3f;
	}
	
	public override void PlayScoreSound (string name)
	{
		FadeOutSounds (3);
		// The clip name comes from the caller; the other two sounds use fixed names.
		scoreBallSound = SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.FadeOut | SoundSystem.SoundPlayFlags.Sfx | SoundSystem.SoundPlayFlags.DontRelease, name);
		scoreBallSound.fadeTime = 0.3f;
	}
	
	protected bool wasPlaying = false;
	protected override void LateUpdate ()
	{
		base.LateUpdate ();
		
		// The offset is also applied on the first frame after the animation stops, because
		// wasPlaying still holds the previous frame's state.
		if ((anim.isPlaying || wasPlaying) && !isFull)
		{
			Vector3 pos = this.transform.localPosition;
			pos.y -= height;
			this.transform.localPosition = pos;
		}
		wasPlaying = anim.isPlaying;
	}
}
