/*
 * Drives a renderer used as a darkening overlay, blending its material colour between transparent
 * black and 55% black. FadeOut and FadeIn reset the clock and set the state, and Update advances
 * the blend using Time.realtimeSinceStartup, so fades continue when the time scale is zero.
 * FadeOut ends dark with the renderer shown, while FadeIn ends transparent and hides it.
 */
using UnityEngine;

public class HalfFade : MonoBehaviour 
{
	public static readonly Color faded = new Color(0f,0f,0f,0.55f);
	public static readonly Color notFaded = new Color(0f,0f,0f,0f);
	
	public enum HalfFadeState
	{
		fadingIn,
		fadingOut,
		idle
	}


	public float fadeTime;
	/// <summary>
	/// Real time between the previous two fading frames; timeNow and lastTime shift at the end of
	/// each.
	/// </summary>
	float myDelta
	{
		get
		{
			return timeNow - lastTime;
		}
	}
		
	private float duration;
	
	private float timeNow;
	private float lastTime;
	public HalfFadeState halfFadeState;
	
	
	// Use this for initialization
	void Start () 
	{
		halfFadeState = HalfFadeState.idle;
		renderer.material.color = notFaded;
		renderer.enabled = false;
	}

	/// <summary>
	/// Only sets the starting colour for the given fade; it neither changes halfFadeState nor
	/// starts the fade.
	/// </summary>
	public void SetState(HalfFadeState state)
	{
		if (state == HalfFadeState.fadingIn)
		{
			renderer.material.color = notFaded;
		}
		
		if( state == HalfFadeState.fadingOut )
		{
			renderer.material.color = faded;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch( halfFadeState )
		{
		case HalfFadeState.fadingIn:
			// Color.Lerp clamps its factor, so a duration past fadeTime still gives the end
			// colour.
			renderer.material.color = Color.Lerp(faded, notFaded, duration / fadeTime );
			
			duration += myDelta;
			
			if( duration > fadeTime )
			{
				renderer.material.color = notFaded;
				renderer.enabled = false;
				duration = 0;
				halfFadeState = HalfFadeState.idle;
			}
			
			lastTime = timeNow; timeNow = Time.realtimeSinceStartup;
			break;
		case HalfFadeState.fadingOut:
			renderer.material.color = Color.Lerp(notFaded, faded, duration / fadeTime ); 
					
			duration += myDelta;
			
			if( duration > fadeTime )
			{
				renderer.material.color = faded;
				duration = 0;
				halfFadeState = HalfFadeState.idle;
			}
			
			lastTime = timeNow; timeNow = Time.realtimeSinceStartup;
			break;
		default:
			break;
		}
	
	}
	
	public void FadeOut()
	{
		renderer.enabled = true;
		timeNow = Time.realtimeSinceStartup;
		lastTime = Time.realtimeSinceStartup;
		duration = 0;
		
		halfFadeState = HalfFadeState.fadingOut;
	}

	public void FadeIn()
	{
		renderer.enabled = true;
		timeNow = Time.realtimeSinceStartup;
		lastTime = Time.realtimeSinceStartup;
		duration = 0;
		
		halfFadeState = HalfFadeState.fadingIn;
	}
	
	public void Enabled(bool on)
	{
		renderer.enabled = on;
	}
	
}
