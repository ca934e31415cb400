/*
 * Drives a scene-wide brightness fade between two glow levels: fadeInColor is the bright end and
 * fadeOutColor the dim end. Fade starts or reverses a transition, and Update advances it each
 * frame on real time. Update eases the value and pushes it through SetFadeColor, which writes it
 * into the material sets, the tagged light, the background and scene-manager materials and the
 * ambient light. Initialize should run before fading so the light is found and the bright level
 * applied. isFadeIn records which end the last finished fade reached.
 */
using UnityEngine;

public class ColorFade : MonoBehaviour
{
		private float timeNow;
		private float lastTime;
	private float DeltaTime {
		get {
			return timeNow - lastTime;
		}
	}
		
		private FadeType fadeType;
	
		public float fadeOutColor = 0.25f;
		public float fadeInColor = 0.75f;
		
		public Material[] mats;
		public Material matsBall;
		public Material[] matsOne;
		public Material[] matsOneGlow;
		
	    private Light robalLight;
		
		private float fadeColor;
		private float fadeTime;
		public GameUI gameUI;
	
		private bool isFadeIn;
	public bool IsFadeIn {
		get {
			return isFadeIn;
		}
	}

		void Start ()
		{
				fadeType = FadeType.None;
				isFadeIn = true;
		}
	
		public void Initialize ()
		{
				GameObject findRobalLight = GameObject.FindGameObjectWithTag ("RobalLight");
				if (findRobalLight != null) {
						robalLight = findRobalLight.GetComponent<Light> ();
				} else {
						if (DebugType.Instantiate) {
								Debug.Log ("[ColorFade] Dont found RobalLight!");
						}
				}
				SetFadeColor (fadeInColor);
				fadeType = FadeType.None;
		}
	
		public void SetFadeColor (float fade)
		{
				fadeColor = fade;
				// Every entry but the last gets the plain value, and the last is set brighter
				// further down, so mats must hold at least one material.
				for (int i = 0; i < mats.Length - 1; i++) {
						mats [i].SetFloat ("_glow", fade);
				}
		
				// Maps the range 0.25..0.75 onto 0..1: at 0.75 fadeBall is 1.0, giving light
				// intensity 1.0; at 0.25 it is 0, giving intensity 0.2.
				float fadeBall = (fade - 0.25f) * 2.0f;
		
				for (int i = 0; i < matsOneGlow.Length; i++) {
						matsOneGlow [i].SetFloat ("_glow", fade + 0.25f);
				}
				for (int i = 0; i < matsOne.Length; i++) {
						matsOne [i].color = new Color (fade + 0.25f, fade + 0.25f, fade + 0.25f, 1.0f);
				}
		
				matsBall.SetFloat ("_glow", fade + 0.25f + fadeBall * 0.2f);
				mats [mats.Length - 1].SetFloat ("_glow", fade + 0.5f);
				float intensity = 0.2f + fadeBall * 0.8f;
				if (robalLight != null)
						robalLight.intensity = intensity;
		
				for (int i = 0; i < gameUI.gameCamera.Background.mats.Length; i++) {
						gameUI.gameCamera.Background.mats [i].SetFloat ("_glow", fade + 0.25f);
				}
		
				for (int i = 0; i < gameUI.sceneManager.fadeMaterials.Count; i++) {
						gameUI.sceneManager.fadeMaterials [i].SetFloat ("_glow", fade);
				}
		
				// Ambient follows light intensity: intensity 0.2 gives SmoothStep of 0.4, about
				// 0.35, while intensity 1.0 clamps to full white.
				float ambient = Mathf.SmoothStep (0.0f, 1.0f, (intensity - 0.12f) / 0.2f);
				RenderSettings.ambientLight = new Color (ambient, ambient, ambient, 1.0f);
	
		}
	
		public void SetFadeColorTime (float time)
		{
				SetFadeColor (Mathf.SmoothStep (fadeInColor, fadeOutColor, time));
		}
	
		void Update ()
		{
		
				if (fadeType != FadeType.None) {
			
						CalculateDeltaTime ();
			
						// Based on realtimeSinceStartup, so the transition ignores Time.timeScale
						// and lasts about a third of a second.
						fadeTime += DeltaTime * 3.0f;
			
						if (fadeType == FadeType.FadeIn)
								fadeColor = Mathf.SmoothStep (fadeOutColor, fadeInColor, fadeTime);
			
						if (fadeType == FadeType.FadeOut)
								fadeColor = Mathf.SmoothStep (fadeInColor, fadeOutColor, fadeTime);
			
						SetFadeColor (fadeColor);
			
						if (fadeTime >= 1.0f) {
				
								if (fadeType == FadeType.FadeIn)
										isFadeIn = true;
								else
										isFadeIn = false;
				
								fadeTime = 1.0f;
								fadeType = FadeType.None;
						}
				}
		}
	
		private void CalculateDeltaTime ()
		{
				lastTime = timeNow;
				timeNow = Time.realtimeSinceStartup;
		}	
	
		public void Fade (FadeType type)
		{
				if (fadeType != FadeType.None) {
						if (fadeType != type) {
								// Reversing mid-fade mirrors the progress, so 0.3 becomes 0.7;
								// because SmoothStep is symmetric, the colour carries on from its
								// current value instead of jumping.
								fadeTime = (1.0f - fadeTime);
						}
				} else {
						// When idle and already at the requested end, the request turns into None
						// and nothing happens.
						if ((type == FadeType.FadeIn && isFadeIn) || (type == FadeType.FadeOut && !isFadeIn))
								type = FadeType.None;
						else
								fadeTime = 0;
				}
				fadeType = type;
		
				timeNow = Time.realtimeSinceStartup;
				lastTime = Time.realtimeSinceStartup;
		}
}
