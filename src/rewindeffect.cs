/*
 * Draws a rewind effect from streak lines cloned from a template under this transform, and fades
 * the alpha of a shared material. Enable(true) restarts spawning, adds twenty pre-aged lines and
 * fades in. Enable(false) fades out from the current alpha and stops spawning when the fade ends.
 * Enable and the fade coroutine share fadeIn and alphaStart.
 */
using UnityEngine;
using System.Collections;

public class RewindEffect : MonoBehaviour
{
	public GameObject original;
	public GameObject lineRenderer;
	
	private bool fadeIn;
	private float alphaStart;
	
	void Start()
	{
		// Setting the shared material's color affects every renderer that uses that material.
		lineRenderer.renderer.sharedMaterial.color = new Color(1f, 1f, 1f, 0.3f);
	}
	
	IEnumerator Play ()
	{
		while(true) {
			// Waits this short mostly end within one frame, so about one line spawns per frame.
			yield return new WaitForSeconds(Random.Range(0.001f, 0.005f));
			
			GameObject line = Instantiate(original) as GameObject;
			
			line.transform.parent = this.transform;
			line.transform.localPosition = new Vector3(60, Random.Range(-14f, 14f), 0);
			
			line.transform.GetChild(0).transform.localScale = new Vector3(Random.Range(60f, 80f), 0.8f, 1);
			
			line.animation.Play();
		}
	}
	
	public void Enable (bool start)
	{
		if(start) {
			fadeIn = true;
			
			alphaStart = 0;
			
			StopCoroutine("Play");
			StartCoroutine("Play");
			
			PreWarmLines();
			
			StopCoroutine("FadeIn");
			StartCoroutine("FadeIn", 1f);
			
			return;
		} 
		
		alphaStart = lineRenderer.renderer.sharedMaterial.color.a;
		
		fadeIn = false;
		
		StopCoroutine("FadeIn");
		StartCoroutine("FadeIn", 1f);
	}
	
	IEnumerator FadeIn (float duration)
	{
		float time = 0;
		float alpha;
		
		while(time <= 1)
		{
			time += Time.deltaTime / duration;
			
			if(fadeIn) {
				// For example, fading in from 0 over 1 second reaches alpha 0.25 after 0.5
				// seconds; the target is 0.5, not the 0.3 set in Start.
				alpha = Mathf.Lerp(alphaStart, 0.5f, time);
			} else {
				alpha = Mathf.Lerp(alphaStart, 0f, time);
				// Snaps to zero below 0.05 so the lines are fully invisible before spawning stops.
				if(alpha < 0.05f) alpha = 0;
			}
			
			lineRenderer.renderer.sharedMaterial.color = new Color(1f, 1f, 1f, alpha);
			
			yield return null;
		}
		
		if(!fadeIn) StopCoroutine("Play");
	}
	
	void PreWarmLines ()
	{
		for(int i = 0; i < 20; i++) {
			GameObject line = Instantiate(original) as GameObject;
			
			line.transform.parent = this.transform;
			line.transform.localPosition = new Vector3(60, Random.Range(-14f, 14f), 0);
			
			line.transform.GetChild(0).transform.localScale = new Vector3(Random.Range(60f, 80f), 0.8f, 1);
			
			AnimationState animState = line.animation["rewind_effect"];
			
			line.animation.Play();
			
			// Line i starts at normalized time 0.04 × i, so the twenty lines span 0 to 0.76 of the
			// clip; Sample applies that pose at once.
			animState.normalizedTime = 0.04f * i;
			line.animation.Sample();
		}
	}
}
