/*
 * Plays the intro: input is disabled, a fade-in starts and a skip is scheduled for 5 seconds.
 * Skipping works only after the fade-in finishes and only once, by any key, SkipClick or the
 * timer; the fade-out then starts the game, hides the scene objects and enables input.
 */
using UnityEngine;

public class MiniMovieScene : MonoBehaviour {
	
	public  Fade  fade ;
	public  CameraData[]  gameCameraData ;
	public GameObject  parent;
	public Transform ramkaObj ;
	bool skiping = false ;
	bool canskip = false ;
	CameraData[]  detachedCameraData = TraceCollider.NullCameraData ;

	void Start ()
	{
		// Width follows the aspect ratio, capped at 53.334: at 16:9, 30*1.778 is about 53.3,
		// giving a scale of about 1.33.
		float ramkaWidth = 30f*Camera.main.aspect;
		ramkaWidth = Mathf.Clamp(ramkaWidth,0,53.334f);
		ramkaObj.transform.localScale = new Vector3(ramkaWidth/40,1,1);
		fade.FadeIn(1);
		fade.FadeFinished+=FadeFinished;
		Invoke("SkipMovie",5);
		MiniSceneManager.Instance.inputManager.DisableInput();
	}

	void FadeFinished( FadeType fadeType )
	{
		if(fadeType == FadeType.FadeOut)
		{
			GameUIBase.Instance.whatNext = GameUIBase.WhatNext.ShowControls;
	    	//StartGame
			MiniSceneManager.Instance.InitGame();
			parent.SetActive(false) ;
			ramkaObj.gameObject.SetActive(false);
			MiniSceneManager.Instance.inputManager.EnableInput();
		}
		
		if( fadeType == FadeType.FadeIn ) {
			canskip = true ;			
		}
	}

	void Update()
	{
		if( Input.anyKeyDown ) SkipMovie();
	}

	void SkipClick( InputPhase inputPhase, BroadcastCollider b ) {
		if (inputPhase == InputPhase.Pressing)
        {
            SkipMovie();
        }
	}
	
	void SkipMovie()
	{
		// skiping stops a second press from restarting the fade-out.
		if (!skiping && canskip )
        {
            skiping = true;
            fade.FadeOut( 1 );
        }
		
	}
}
