/*
 * Runs a cutscene scene: it fades in with input off and enables input when the fade-in ends. Any
 * key, a press on backCollider or the animation end event starts a fade-out, which sends
 * GameManager to the main menu or to the level kept in sceneDetails and changes scene.
 */
using UnityEngine;

public class MovieScene : MonoBehaviour
{
		public InputKeyManager keyManager;
		public Fade fade;
		public BroadcastCollider backCollider;
		public CameraData[] gameCameraData;
		public GameObject ramkaObj;
		
		private CameraData[] detachedCameraData = TraceCollider.NullCameraData;
		public bool setAchievment=false;
		public bool returnToMenu;
	
		public OnAnimationEvent onEvent;
	
	
		void Start() 
		{
			
			

			SoundSystem.Instance.OnInitialize();
			
			DisableInput();
			
			fade.FadeIn(1f);
			
			fade.FadeFinished += FadeFinished;
			backCollider.Input += SkipClick;
			
			float ramkaWPometach = 30f;
			float rozmiarOknaWPometach = ramkaWPometach * Camera.main.aspect;
			rozmiarOknaWPometach = Mathf.Clamp(rozmiarOknaWPometach, 0f, 53.334f);
			
			// Width follows aspect: 30 × 4/3 = 40 gives 1.0, 30 × 16/9 ≈ 53.33 gives about 1.33,
			// and wider screens clamp at 53.334.
			ramkaObj.transform.localScale = new Vector3(rozmiarOknaWPometach / 40f, 0.75f, 1f);
			
			isPlaying = true;
			
			onEvent.SendEvent += OnMovieEnd;
		}
		
	
		void OnMovieEnd(int id) 
		{
			if (isPlaying)
				SkipMovie();	
		}
	
		// ------------
	
		void FadeFinished(FadeType fadeType)
		{
			if (fadeType == FadeType.FadeOut)
			{
				if (returnToMenu)
				{
					GameManager.Instance.ReturnToMenu(Menu.MenuScreens.MainMenu);
				} else {
					// LevelId here is the raw id given to LoadMovieScene, which LoadLevel turns
					// into Level_(id + 1).
					GameManager.Instance.LoadLevel(GameManager.Instance.sceneDetails.LevelId);
				}
				GameManager.Instance.ChangeSceneNow();
			}
			
			if (fadeType == FadeType.FadeIn)
			{
				EnableInput();
			}
		}
		
	
		void Update()
		{
			if (Input.anyKeyDown && isPlaying)
				SkipMovie();
		}
	 
		void SkipClick(InputPhase inputPhase, BroadcastCollider b) 
		{
			if (inputPhase == InputPhase.Press)
				SkipMovie();
		}
	
		bool isPlaying;
	
		void SkipMovie()
		{
			// Clearing isPlaying makes Update and the end event ignore later triggers.
			isPlaying = false;
			DisableInput();
			
			fade.FadeOut(1f);
		}

		public virtual void DisableInput()
		{
			// Swapping in the detached camera set stops TraceCollider input along with key input.
			TraceCollider.Instance.cameras = detachedCameraData;
			
			keyManager.InputState(false);
		}
		

		public virtual void EnableInput()
		{
			TraceCollider.Instance.cameras = gameCameraData;
			
			keyManager.InputState(true);
		}
	
}
