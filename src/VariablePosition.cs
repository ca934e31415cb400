/*
 * Shows main-menu button 10 only when GamePlayerPrefs reports no full version.
 */
using UnityEngine;

public class VariablePosition: FullVersionVariablePosition {

    public GameObject button;

    public MainMenu mainMenu;

    protected override void Awake() {
  
    }


    public override void AdjustPosition() { 

        mainMenu.buttonsList[10].gameObject.SetActive(!GamePlayerPrefs.IsFullVersion);
        

    }
}
