using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PausePop : MonoBehaviour 
{
	private GameUIBase gameUI;

	public List<ButtonClass> button;
	public GameObject popup;
	public GameObject pauseMenu;
	public GameObject optionsMenu;

	private bool isVisible = false;
	public bool IsVisible{ get{ return isVisible; } }

	public PauseOptions pauseOptions;

	public enum Buttons
	{
		Resume,
		Restart,
		Levels,
		Options,
		Menu
	}
	
	private int buttonFocusIdx = 0;
	
	void OnApplicationPause( bool state ) 
	{
		CheckShow( state );
	}
	
	void CheckShow( bool state )
	{
		if( state && !isVisible && GameUIBase.Instance.CanShowPausePop() )
		{
			GameUIBase.Instance.ShowPausePop();
		}
	}

	public void Hidden()
	{
		popup.SetActive( false );
		isVisible = false;

		GameUIBase.Instance.keyManager.inputArrow = false;
	}
	
	public void Initialize()
	{
		gameUI = GameUIBase.Instance;
		
		ConnectButtons();

		Hidden();
	}

	public virtual void ConnectButtons()
	{
		for(int i=0; i<button.Count; i++)
			button[i].ButtonWasClicked += new ButtonClicked(ButtonClicked);

	}
	
	public virtual void ButtonClicked( ButtonClass buttonClicked )
	{
		gameUI.DisableInput();
		
		ChangeButtonIdx( button.IndexOf(buttonClicked) );

		StartCoroutine( "MakeActionAfter" , button.IndexOf(buttonClicked));
	}
	
	public void Show()
	{
		isVisible = true;
		
		popup.SetActive( true );
		
		optionsMenu.SetActive( false );
		pauseMenu.SetActive( true );
		
		SoundSystem.Instance.FadeMusicDown();
		gameUI.FadeColor( FadeType.FadeOut );
		SoundSystem.Instance.PauseSFX();
		

		// joystick 관연
		FocusOffButtons();
	}
	
	public void Hide()
	{
		Hidden();
	}
	
	public void Resume()
	{
		gameUI.ResumeGame();

		SoundSystem.Instance.FadeMusicUp();
		
		Hide();
	}
	
	void Restart()
	{
		gameUI.RestartGame();
	}
	
	void ReturnToMenu( Menu.MenuScreens menuScreen )
	{
		Loading.wantAdvert = true;

		if(menuScreen == Menu.MenuScreens.LevelMenu)
		{
		}
		else
		{
			gameUI.gameManager.ReturnToMenu( menuScreen );
		}
		gameUI.ChangeScene();
	}
	
	IEnumerator MakeActionAfter( int buttonId )
	{
		DateTime waitTime = DateTime.Now.AddSeconds( 0.2f );
		while(DateTime.Now < waitTime)
		{
			yield return null;
		}		

		switch( buttonId )
		{
        case (int)Buttons.Resume:
            Resume();
            break;
        case (int)Buttons.Restart:
            Restart();
            break;
        case (int)Buttons.Levels:
            SelectLevel();
            break;
        case (int)Buttons.Options:
            ShowOptions();
            break;
        case (int)Buttons.Menu:
            ReturnToMenu( Menu.MenuScreens.MainMenu );
            break;
		}

	}
	
	void ChangeButtonIdx( int id )
	{
		// joystick 관연
		if(!GameUIBase.Instance.keyManager.JoyPadEnabled)
			return;

		button[buttonFocusIdx].FocusOff();
		buttonFocusIdx = id;
		button[buttonFocusIdx].FocusOn();

	}

	void SelectLevel()
	{
		int lvlId = 0;
		int chapterId = 0;
		if(SceneManager.Instance != null)
		{
			lvlId = ( SceneManager.Instance.LevelId - ( ( SceneManager.Instance.chapterId - 1 ) * 32 ) );
			chapterId = SceneManager.Instance.chapterId - 1;
		}
		if( MiniSceneManager.Instance != null )
		{
			lvlId = ( MiniSceneManager.Instance.LevelId - ( ( MiniSceneManager.Instance.chapterId - 1 ) * 32 ) );
			chapterId = MiniSceneManager.Instance.chapterId - 1;
		}

		GameManager.Instance.ReturnToLevelSelection( lvlId , chapterId);
		GameUIBase.Instance.ChangeScene();
	}

	public void ShowOptions()
	{
		gameUI.EnableInput();
		
		optionsMenu.SetActive( true );
		pauseMenu.SetActive( false );
		
		pauseOptions.Initialize();
	}
	
	public void ShowMenu()
	{
		gameUI.EnableInput();
		
		optionsMenu.SetActive( false );
		pauseMenu.SetActive( true );
		
		// joystick 관연
#if UNITY_IPHONE || ANDROID || UNITY_ANDROID
		if(GameUIBase.Instance.keyManager.JoyPadEnabled)
		{
			FocusOffButtons();
			FocusOnButton();
		}
#endif
		
	}
	
	public void Update()
	{	
		if( gameUI.keyManager.GetBackDown() )
		{
			if( !isVisible  )
			{
				CheckShow( true );
			}
			else
			{
				if(optionsMenu.activeSelf)
					pauseOptions.MenuBack();
		
			}
		}
		
	}
	
	// joystick 관연
	public void FocusOffButtons()
	{
		for ( int i=0; i< button.Count; i++ ) 
		{
			button[i].FocusOffState();
		}
	}
	
	public void FocusOnButton()
	{
		buttonFocusIdx = 0;
		button[buttonFocusIdx].FocusOnState();
	}
	
	public void JoyPadAttached( bool state )
	{
		if(!state)
		{
			FocusOffButtons();
			pauseOptions.FocusOffButtons();
		}
		else
		{
			gameUI.keyManager.inputArrow = true;
			
			if(pauseMenu.activeSelf)
				FocusOnButton();
			else
				pauseOptions.FocusOnButton();
		}

	}
	
	
	
	
	// joystick 관연
	protected bool isDelayed = false;
	
	IEnumerator InputDelay()
	{
		isDelayed = true;

		DateTime waitTime = DateTime.Now.AddSeconds( 0.3f );
		while(DateTime.Now < waitTime)
		{
			yield return null;
		}

		isDelayed = false;
	}
	
	// 조이스틱 동작
	public void MenuLeft()
	{
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{

		}
		else
		{
			pauseOptions.MenuLeft();
		}
	}
	
	public void MenuRight()
	{
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{

		}
		else
		{
			pauseOptions.MenuRight();
		}
	}
	
	public void MenuDown()
	{	
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{
			button[buttonFocusIdx].FocusOff();
			buttonFocusIdx++;
			if(buttonFocusIdx > (button.Count -1))
				buttonFocusIdx = 0;
			button[buttonFocusIdx].FocusOn();
		}
		else
		{
			pauseOptions.MenuDown();
		}
	}
	
	public void MenuUp()
	{
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{
			button[buttonFocusIdx].FocusOff();
			buttonFocusIdx--;
			if(buttonFocusIdx == -1)
				buttonFocusIdx = (button.Count -1);
			button[buttonFocusIdx].FocusOn();
		}
		else
		{
			pauseOptions.MenuUp();
		}
		
	}
	
	public void MenuSelect()
	{
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{
			button[buttonFocusIdx].Click();
		}
		else
		{
			pauseOptions.MenuSelect();
		}
		
	}
	
	public void MenuBack()
	{
		StartCoroutine( "InputDelay" );

		if(pauseMenu.activeSelf)
		{
		}
		else
		{
			pauseOptions.MenuBack();
		}
	}


}
