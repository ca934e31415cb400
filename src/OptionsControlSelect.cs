/*
 * Cycles a control type through the values 0 to 3, wrapping at both ends, and keeps only the
 * matching controlSprite entry active. Start wires the two arrow buttons to the ButtonClass
 * overloads of Right and Left, and those overloads go through SwitchControl. The chosen value
 * lives in optionsMenu.controlType, which Initialize seeds from GameManager. The parameterless
 * Left, Right and Click move a joystick focus index over the two entries of buttonsList.
 */
using UnityEngine;

public class OptionsControlSelect : MonoBehaviour 
{
	public ButtonClass rightButton;
	public ButtonClass leftButton;
	public GameObject[] controlSprite;
	
	public OptionsMenu optionsMenu;


	// joystick 관연
	public ButtonClass[] buttonsList;
	public int idx = 0;
	

	void Start()
	{	
		rightButton.ButtonWasClicked += new ButtonClicked(Right);
		leftButton.ButtonWasClicked += new ButtonClicked(Left);
	}

	public void Initialize()
	{
		optionsMenu.controlType = GameManager.Instance.ControlType;
		
		for ( int i=0; i < controlSprite.Length; i++ )
		{
			controlSprite[i].SetActive( false );
		}
		// Initialize must run before any switch, because SwitchControl hides the sprite at the
		// current controlType and so relies on exactly that one being active.
		controlSprite[optionsMenu.controlType].SetActive( true );
		
	}
	
	
	public void Right( ButtonClass buttonClicked )
	{
		// 3 wraps to 0 here and 0 wraps to 3 in Left, so controlSprite needs at least four
		// entries.
		if(optionsMenu.controlType == 3)
		{
			SwitchControl( 0 );
		}
		else
		{
			SwitchControl( optionsMenu.controlType + 1 );
		}
	}
	
	void Left( ButtonClass buttonClicked )
	{
		if(optionsMenu.controlType == 0)
		{
			SwitchControl( 3 );
		}
		else
		{
			SwitchControl( optionsMenu.controlType - 1 );
		}
	}
	
	void ChangeButtonIdx( int id )
	{
		optionsMenu.ChangeButtonIdx( id );
	}
	
	void SwitchControl( int controlId )
	{
		// The old sprite is hidden before controlType is overwritten; in the other order the new
		// sprite would be hidden instead.
		controlSprite[optionsMenu.controlType].SetActive(false);
		
		optionsMenu.controlType = controlId;
		
		controlSprite[controlId].SetActive(true);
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
		// Focus wraps over exactly two buttons, so index 0 moves to -1 and then becomes 1.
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
