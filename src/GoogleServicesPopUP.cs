/*
 * Controls a sliding panel with sign-in, achievements and leaderboard buttons. Awake caches the
 * object's default animation state, subscribes to every button and snaps the panel to the hidden
 * pose; SlideIn and SlideOut play that animation forward or backward. Each click disables menu
 * input for 0.2 seconds, then calls SocialPlatform. Sign-in toggles between signing in and signing
 * out based on GamePlayerPrefs.IsLogIn, which Update also reads every frame to swap the two
 * logObjs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GoogleServicesPopUP : MonoBehaviour {
	public enum Buttons
	{
		SignIn,
		Achievments,
		Leaderborads
	}
	
	private bool isVisible = false;
	
	private AnimationState animState;
	
	public List<ButtonClass> buttonsList;
	public GameObject[] logObjs;
	
	public Menu menu;
	
	// Use this for initialization
	void Awake () 
	{
		animState = animation[animation.clip.name];
		
		ConnectButtons();
		Hide();
	}
	
	public void Hide()
	{
		isVisible = false;
		// Sampling at time 0 puts the panel in the animation's first pose, the same point SlideIn
		// plays forward from.
		gameObject.SampleAnimation(animState.clip, 0.0f);
	}
	
	public void ConnectButtons()
	{
		for(int i=0; i<buttonsList.Count; i++)
		{
			buttonsList[i].ButtonWasClicked += new ButtonClicked(ButtonClicked);
		}
	}

	public void ButtonClicked( ButtonClass buttonClicked )
	{
		// The button index follows buttonsList order, so the list must be arranged SignIn,
		// Achievments, Leaderborads.
		switch(buttonsList.IndexOf(buttonClicked))
		{
			case (int) Buttons.SignIn:	
				StartCoroutine("WaitForAction", Buttons.SignIn);
			break;

			case (int) Buttons.Achievments:
				StartCoroutine("WaitForAction", Buttons.Achievments);
			break;

			case (int) Buttons.Leaderborads:
				StartCoroutine("WaitForAction", Buttons.Leaderborads);
			break;
		}
	}

	void SignIn()
	{
		SocialPlatform.AuthenticateUser(null);
	}

	void SignOut()
	{
		SocialPlatform.SignOut();
		SlideOut();
	}

	void SetLogObjs()
	{
		// Only the value 1 counts as logged in; in that case logObjs[1] shows, and otherwise
		// logObjs[0].
		if(GamePlayerPrefs.IsLogIn != 1)
		{
			logObjs[0].SetActive(true);
			logObjs[1].SetActive(false);
		}
		else
		{
			logObjs[0].SetActive(false);
			logObjs[1].SetActive(true);
		}
	}
	
	IEnumerator WaitForAction(Buttons button)
	{
		menu.DisableInput();
		
		yield return new WaitForSeconds(0.2f);
		
		menu.EnableInput();
		
		if(button == Buttons.SignIn)
		{
			if(GamePlayerPrefs.IsLogIn != 1)
			{
				SignIn();
			}
			else
			{
				SignOut();
			}
		}
		
		if(button == Buttons.Leaderborads)
		{
			SocialPlatform.ShowLeaderboards();
		}

		if(button == Buttons.Achievments)
		{
			SocialPlatform.ShowAchievments();
		}
	}

	public void ChangeState()
	{
		if(!isVisible)
		{
			//slide in
			SlideIn();
		}
		else
		{
			//slide out
			SlideOut();
		}
	}

	public void SlideIn()
	{
		PlaySlideAnimation(1.0f, 0.0f);
		isVisible = true;
	}

	public void SlideOut()
	{
		PlaySlideAnimation(-1.0f, 1.0f);
		isVisible = false;
	}

	void PlaySlideAnimation(float speed, float time)
	{
		float startTime = time;
		// If a slide is still running, the new slide starts from its current normalized time. For
		// example, reversing at 0.4 plays backward from 0.4 instead of jumping to 1.
		if(animation.isPlaying)
			startTime = animState.normalizedTime;
		animation.Stop ();
		animation.Play();
		animState.speed = speed;
		animState.normalizedTime = startTime;
		// Sampling applies the new pose in the same frame, not on the next animation update.
		animation.Sample();
	}
	// Update is called once per frame
	void Update () 
	{
		SetLogObjs();
	}
}
