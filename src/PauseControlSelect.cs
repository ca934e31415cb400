/*
 * Cycles optionsMenu.controlType, held here by a PauseOptions, through 0 to 3 with wraparound, and
 * keeps only the matching controlSprite entry active. Start wires the arrow buttons to the
 * ButtonClass overloads of Right and Left. Initialize must run first: it seeds the value from
 * GameManager and leaves exactly one sprite active for SwitchControl to hide. The parameterless
 * Left, Right and Click move a joystick focus over the two entries of buttonsList.
 */
using UnityEngine;


public class PauseControlSelect : MonoBehaviour 
{
	public ButtonClass rightButton;
	public ButtonClass leftButton;
	public GameObject[] controlSprite;
	
	public PauseOptions optionsMenu;
	
	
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
	
	void SwitchControl( int controlId )
	{
		// The current sprite is hidden before controlType changes, so the old index is still
		// available when it is read.
		controlSprite[optionsMenu.controlType].SetActive(false);
		
		optionsMenu.controlType = controlId;
		
		controlSprite[controlId].SetActive(true);
	}
	
	// joystick 관연
	public void FocusOnButton( int id )
	{
		idx = id;
		buttonsList[id].FocusOn();
	}
		
	public void FocusOffButtons()
	{
		// Only entries 0 and 1 are reset here; the focus navigation below also assumes exactly two
		// buttons.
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
		// Moving right from index 1 wraps back to 0.
		if( idx == 2 )
			idx = 0;
		buttonsList[idx].FocusOn();
	}
	
	public void Click()
	{
		buttonsList[idx].Click();
	}
}
