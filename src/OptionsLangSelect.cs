/*
 * Picks a language by cycling optionsMenu.languageId through Localization.Instance.languages,
 * wrapping at both ends. An arrow click only plays the currentLangText animation and records the
 * direction. The actual change happens later in ChangeLanguage, which Start subscribes to that
 * object's OnAnimationEvent, so the new language is applied partway through the animation.
 * UpdateLanguage stores the id and sets the frames of both sprites. The parameterless Left, Right
 * and Click move a joystick focus index over two buttons.
 */
using UnityEngine;

public class OptionsLangSelect : MonoBehaviour 
{
	public ButtonClass rightButton;
	public ButtonClass leftButton;

	public SpriteTex flagSprite;
	public SpriteTex langSprite;
	public GameObject currentLangText;
		
	public OptionsMenu optionsMenu;
	/// <summary>
	/// The arrow click sets this value and ChangeLanguage reads it when the animation event fires;
	/// a second click before that event replaces the direction.
	/// </summary>
	Direction changeDir;

	
	// joystick 관연
	public ButtonClass[] buttonsList;
	public int idx = 0;
	
	
	void Start()
	{	
		rightButton.ButtonWasClicked += new ButtonClicked(Right);
		leftButton.ButtonWasClicked += new ButtonClicked(Left);
		
		currentLangText.GetComponent<OnAnimationEvent>().SendEvent += new OnEvent(ChangeLanguage);
		
	}

	public void Initialize()
	{
		optionsMenu.languageId = GamePlayerPrefs.LanguageID;
		UpdateLanguage( GamePlayerPrefs.LanguageID );
	}
	
	
	public void Right( ButtonClass buttonClicked )
	{
		currentLangText.animation.Play();
		changeDir = Direction.Right;
		// Right moves the options menu focus to index 3, and Left moves it to 2.
		optionsMenu.ChangeButtonIdx(3);
	}
	
	void Left( ButtonClass buttonClicked )
	{
		currentLangText.animation.Play();
		changeDir = Direction.Left;
		optionsMenu.ChangeButtonIdx(2);
	}
	
	void ChangeButtonIdx( int id )
	{
		optionsMenu.ChangeButtonIdx( id );
	}
	
	/// <summary>
	/// The event's id is ignored and the direction comes from changeDir. For example, with 5
	/// languages, 0 going Left becomes 4 and 4 going Right becomes 0.
	/// </summary>
	void ChangeLanguage( int id )
	{
		int curLang = optionsMenu.languageId;
		
		if(changeDir == Direction.Left)
		{
			if(curLang == 0)
			{
				UpdateLanguage( Localization.Instance.languages.Length - 1 );
			}
			else
			{
				UpdateLanguage( curLang - 1 );
			}
		}

		// changeDir holds only one value, so at most one of the two branches runs even though they
		// are separate ifs.
		if(changeDir == Direction.Right)
		{
			if(curLang == ( Localization.Instance.languages.Length -1 ))
			{
				UpdateLanguage( 0 );
			}
			else
			{
				UpdateLanguage( curLang + 1 );
			}
		}
	}
	
	void UpdateLanguage( int langId )
	{
		optionsMenu.languageId = langId;
		// Language frames are offset by 9 and flag frames by 1, so langId 2 shows language frame
		// 11 and flag frame 3.
		langSprite.ChangeFrame( langId + 9, true );
		flagSprite.ChangeFrame( langId + 1, true );
	}
	
	
	public void FocusOnButton( int id )
	{
		idx = id;
		buttonsList[id].FocusOn();
	}

	// joystick 관연	
	public void FocusOffButtons()
	{
		buttonsList[0].FocusOffState();
		buttonsList[1].FocusOffState();
	}
		
	public void Left()
	{
		buttonsList[idx].FocusOff();
		idx--;
		if( idx == -1 )
			idx = 1;
		buttonsList[idx].FocusOn();
	}
	
	public void Right()
	{
		buttonsList[idx].FocusOff();
		idx++;
		if( idx == 2 )
			idx = 0;
		buttonsList[idx].FocusOn();
	}
	
	public void Click()
	{
		buttonsList[idx].Click();
	}
}
