/*
 * Reads input through one BaseControl chosen from the control array by the integer value of
 * controlType. Enabling, disabling, resetting, showing and hiding go to that entry alone, while
 * DisableAllInputs and InputHiden loop over the first four entries. isEnabled gates
 * InputDirection.
 */
using UnityEngine;
 
public class InputManager : MonoBehaviour {
	
		public BaseControl[] control;
		ControlType controlType = ControlType.Pad;
		Direction currDirection;
		bool isEnabled;
		public SpriteText controlText;
		
		void Start () {
				// All controls are switched off before only the default Pad entry is enabled,
				// leaving one scheme active.
				DisableAllInputs();
				EnableInput();
				currDirection = Direction.None;
		}
		
		private void Update () {
		}
		
		public Direction InputDirection()
		{
				// While disabled, None is returned without reading the control, and currDirection
				// keeps its last value.
				if(!isEnabled) 
						return Direction.None;
				currDirection = control[(int)controlType].InputDirection;
				return currDirection;
		}
		
		public void DisableAllInputs()
		{		
				isEnabled = false;
				// Indices 0 to 3 are read, so the array needs at least four entries.
				for(int i=0;i<4;i++)
						control[i].DisableInput();
		}
		
		public void DisableInput()
		{
				isEnabled = false;
				control[(int)controlType].DisableInput();
		}
		
		public void EnableInput()
		{
				isEnabled = true;
				control[(int)controlType].EnableInput();
		}
				
		public bool ResetBuffor()
		{
				return control[(int)controlType].ResetBuffor();
		}
		
		public void ResetControl()
		{
				currDirection = Direction.None;
				control[(int)controlType].ResetControl();
		}
		
		public void ChangeControl(ControlType controlType)
		{
				// Disabling under the old index before reassigning turns off the outgoing scheme.
				DisableInput();
				this.controlType = controlType;
				EnableInput();
		}

		public void SwitchControl()
		{
				// Cycles through the schemes by enum value and wraps to 0 after Pad, so Pad must
				// stay the last of the four values and the values must run 0 to 3 in step with the
				// control array.
				int type = (int)controlType;
				if(type==(int)ControlType.Pad)
						type =0;
				else 
						type ++;
				ChangeControl((ControlType)type);
		}
		
		public ControlType ControlType
		{
				get{return controlType;}
		}
		
		public BaseControl currentControl
		{
				get{return control[(int)controlType];}
		}
		
		public void ShowInput()
		{
				control[(int)controlType].InputShow();
		}
		public void HideInput()
		{
				control[(int)controlType].InputHide();
		}
		public void InputHiden()
		{
				for(int i=0;i<4;i++)
						control[i].InputHiden();
		}					
}
