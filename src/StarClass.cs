/*
 * Drives the reveal of one star. Awake records the star's resting local position, and Initialize
 * puts it back to hidden: animation stopped, particles cleared, sprite at the origin with zero
 * scale. Show plays the pop-in animation and particles. ShowNow jumps straight to the animation's
 * final pose. Hide sets the sprite shader's _gray value to 1.
 */
using UnityEngine;

public class StarClass : MonoBehaviour {

	public ParticleSystem particle1;
	public ParticleSystem particle2;
	public Transform star_sprite;
	public int star_id;	
	
	private Vector3 startPosition;
	
	// Use this for initialization
	void Awake () {
		startPosition = transform.localPosition;
	}
	
	public void Initialize()
	{
		animation.Stop();
		
		// Only stars 2 and 3 have their gray value reset here.
		if (star_id == 2 || star_id == 3)
			star_sprite.renderer.material.SetFloat("_gray",0.0f);
		
		particle1.Clear();
		particle2.Clear();
		// The sprite's local position is reset below because Show and ShowNow add to it instead of
		// setting it; Initialize must come before each new Show.
		star_sprite.localScale = Vector3.zero;
		
		star_sprite.localPosition = Vector3.zero;
	}
	
	public void ShowNow()
	{
		animation.Stop();
		
		// Sampling the clip at its own length applies the last frame at once, with no playback.
		gameObject.SampleAnimation(animation.clip, animation.clip.length);
		
		// The z offset grows with star_id: star_id 3 gives startPosition plus (0, 0, -6).
		transform.localPosition = startPosition + new Vector3(0,0,-2*star_id);
		star_sprite.localPosition += new Vector3(0,0,-2);
		
		star_sprite.localScale = Vector3.one;
	}
	
	public void Show()
	{
		transform.localPosition = startPosition + new Vector3(0,0,-2*star_id);
		star_sprite.localPosition += new Vector3(0,0,-2);
		
		// The sprite starts at zero scale and is left for the animation to grow.
		star_sprite.localScale = Vector3.zero;
		
		animation.Stop();
		animation.Play();
		
		particle1.Play ();
		particle2.Play ();
	}
	
	public void Hide()
	{
		star_sprite.renderer.material.SetFloat("_gray",1.0f);
	}
}
