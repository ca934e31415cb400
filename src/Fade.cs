/*
 * Shows a full-screen quad on a fade camera and plays a fadeIn or fadeOut animation on it, keeping
 * master volume in step with the quad's alpha. StartFade picks a playback path by whether time is
 * paused. OnFinished closes the fade: it sets the final volume, hides the quad and may turn off
 * the camera after fade-in, and raises FadeFinished.
 */
using UnityEngine;

public class Fade : MonoBehaviour
{
		public MeshRenderer meshRenderer;
		private AnimationState animationState;
		private float masterVolume;
		
		
		public Camera fadeCam;
		
		public AnimationPlayer animPlayer;
		
		public event FadeFinishedEventHandler FadeFinished;

		/// <summary>
		/// Indexed by (int)FadeType, so FadeIn and FadeOut must cast to 0 and 1 in this order;
		/// preFadeColor uses the same index, starting a fade-in opaque and a fade-out transparent.
		/// </summary>
		private static string[] animationNames = {"fadeIn", "fadeOut"};
		public static readonly Color[] preFadeColor = {new Color (0, 0, 0, 1), new Color (0, 0, 0, 0)};
		public bool setVolumeWithFade = true;
		private bool isFading;
		public bool turnOffCamAfterFinished = true;
		
		private void Awake ()
		{
				if (fadeCam == null) {
						GameObject g = GameObject.Find ("FADE_CAMERA");
						if (g != null) {
								fadeCam = g.camera;
						}
						if (fadeCam == null) {
								fadeCam = Camera.main;
						}
				}
				HideFade ();
		}
		
		
		bool isGamePaused {
				get {
						return Time.timeScale <= 0;
				}
		}
	
		public void FadeIn (float fadeSpeed)
		{
				StartFade (FadeType.FadeIn, fadeSpeed);
		}
	
		public void FadeOut (float fadeSpeed)
		{
				StartFade (FadeType.FadeOut, fadeSpeed);
		}
		
		public bool IsFading {
				get { return isFading; }
		}
	
		public void StartFade (FadeType fadeType, float fadeSpeed)
		{
				if (DebugType.Other) {
						Debug.Log ("[Fade] " + fadeType.ToString ());
				}
				PrepareToFade ((int)fadeType);
				if (animationState != null) {
						isFading = true;
						// While timeScale is zero or below, playback goes to animPlayer, which
						// reports the end by animation name through OnFinishedStr.
						if (isGamePaused) {
				
				
								if (animPlayer != null) {
										animPlayer.Play (animationState.name, 0.0f, fadeSpeed, -1);
										animPlayer.onAnimationEnded += OnFinishedStr;
								}
						} else {
								animationState.speed = fadeSpeed;
								animation.Stop ();
								animation.Play (animationNames [(int)fadeType]);
								animation.Sample ();
						}
				} else {
						if (DebugType.Other) {
								Debug.Log ("[Fade] No AnimationState!");
						}
				}
		}
	
		private void PrepareToFade (int fadeType)
		{
						
				fadeCam.enabled = true;
				meshRenderer.material.color = preFadeColor [fadeType];
				meshRenderer.enabled = true;
				masterVolume = .95f;
				animationState = null;
				animationState = animation [animationNames [fadeType]];
		}
		
		public void HideFade ()
		{
				if (!animation.isPlaying)
						meshRenderer.enabled = false;		
		}
		
		private void HideFadeNow ()
		{
				meshRenderer.enabled = false;		
		}
		
		public void OnFinished (int fadeType)
		{
				if (DebugType.Other) {
						Debug.Log ("[Fade] Finished " + ((FadeType)fadeType).ToString ());
				}
				if (fadeType == (int)FadeType.FadeIn) {
						HideFadeNow ();
						if (setVolumeWithFade) {
								AdjustVolume (1);
						}
				} else {
						if (setVolumeWithFade) {
								AdjustVolume (0);
						}
						if (SoundSystem.Instance != null) {
								SoundSystem.Instance.StopAllSfx ();
						}
				}
				
		
				if (turnOffCamAfterFinished && fadeType == (int)FadeType.FadeIn) {
						fadeCam.enabled = false;
				}
		
				if (FadeFinished != null) {
						FadeFinished ((FadeType)fadeType);
				}
		
				isFading = false;
				animationState = null;
		}
		
		public void OnFinishedStr (string fadeType)
		{
				if (fadeType == animationNames [0]) {
						OnFinished (0);
				} else {
						OnFinished (1);
				}
				// Unsubscribing here keeps repeated paused fades from stacking handlers on the
				// player.
				animPlayer.onAnimationEnded -= OnFinishedStr;
		}
			
		void Update ()
		{
				if (setVolumeWithFade) {
				
						// Volume follows the quad's transparency: an alpha of 0.4 gives 0.6 × 0.95
						// = 0.57.
						AdjustVolume (1 - meshRenderer.material.color.a);
				}
		}
	
		private void AdjustVolume (float t)
		{
	
	
				float volume = t * masterVolume;
				
				if (SoundSystem.Instance != null) {
						SoundSystem.Instance.MasterVolume = volume;
				}
		}
}
