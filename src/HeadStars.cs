/*
 * Shows and hides a star effect through the legacy Animation component, and keeps the rotating
 * stars active only while they are shown.
 */
using UnityEngine;

public class HeadStars : MonoBehaviour 
{
	public Animation rotatingStars;
	
	public void Show()
	{
		animation.Play("starsShow");
		rotatingStars.gameObject.SetActive(true);
		rotatingStars.Play();
		animation.Sample();
	}
	
	public void Hide()
	{
		// starsHide resumes from starsShow's normalized time when that clip is still playing,
		// otherwise from 1.
		var normalizedTime = 1f;
		if (animation.IsPlaying("starsShow"))
		{
			normalizedTime = animation["starsShow"].normalizedTime;
		}
		animation.Stop();
		animation.Play("starsHide");
		animation["starsHide"].normalizedTime = normalizedTime;
		animation.Sample();
	}
	
	public void OnHideEnded()
	{
		rotatingStars.Stop();
		rotatingStars.gameObject.SetActive(false);
	}
	
	public void Reset()
	{
		animation.Stop();
		rotatingStars.Stop();
		rotatingStars.gameObject.SetActive(false);
	}
}
