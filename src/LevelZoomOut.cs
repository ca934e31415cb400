/*
 * Handles the zoom-out button. A press from the mobile collider or the zoom-out key pauses game
 * time and zooms the camera out to 72 at speed 2. Release only lets the button grow back. The
 * camera zooms in once more than 2 seconds of real time have passed with the button up. Real time
 * is used because timeScale is 0 while zoomed out. Input is ignored during Pause, ItemSelect,
 * Crash and Init.
 */
using UnityEngine;

public class LevelZoomOut : MonoBehaviour {
	
	public BroadcastCollider mobile_collider;
	public BroadcastCollider pc_collider;
	
	public Transform buttonObj;
	public GameObject pc_Icon;
	public GameObject mobile_Icon;
	
	private void Start()
	{
		// Only the mobile collider is subscribed here, and the mobile icon is the one shown.
		mobile_collider.Input += HandleInput;
		pc_Icon.SetActive(false);
		mobile_Icon.SetActive(true);
	}
	
	public void HandleInput(InputPhase inputPhase, BroadcastCollider broadcastCollider)
	{
		if(GameUI.Instance.GameState == GameState.Pause || 
			GameUI.Instance.GameState == GameState.ItemSelect || 
			GameUI.Instance.GameState == GameState.Crash || 
			GameUI.Instance.GameState == GameState.Init){
			return;
		}
		if(inputPhase == InputPhase.InputBegan){
			InputBegan(broadcastCollider);
		}
		if(inputPhase == InputPhase.InputFocusOn){
			InputBegan(broadcastCollider);
		}
		if(inputPhase == InputPhase.InputFocusOff){
			InputEnded(broadcastCollider);
		}
		if(inputPhase == InputPhase.InputEnded){
			InputEnded(broadcastCollider);
		}
	}
	
	/// <summary>
	/// Gives the real time between this Update and the previous one.
	/// </summary>
	private float myDelta { get { return timeNow - lastTime;}}
	
	#region Events
	public void InputBegan(BroadcastCollider broadcastCollider)
	{
		ButtonDown();
	}
	
	private void ButtonDown()
	{
		// Presses while already zoomed out do not restart the zoom or the wait.
		if(!isZoomingOut){
			GameUI.Instance.PauseTime();
			
			timeNow = Time.realtimeSinceStartup;
			lastTime = timeNow;
			
			keyDown = true;
			isZoomingOut = true;
			
			waitTime = 0f;
			GameUI.Instance.gameCamera.orthoZoomSpeed = 2f;
			GameUI.Instance.gameCamera.pauseZooming = true;
			GameUI.Instance.gameCamera.ZoomOut(72f);
		}
	}
	
	public void ButtonUp()
	{
		keyDown = false;
	}
	
	public void InputEnded(BroadcastCollider broadcastCollider)
	{
		ButtonUp();
	}
	#endregion
	
	#region PlayPhase
	private float timeNow;
	private float lastTime;
	
	private bool isZoomingOut;
	private bool keyDown;
	private float waitTime = 0f;
	
	private void Update () 
	{
		// Refreshed before anything else, so myDelta is this frame's real time.
		lastTime = timeNow;
		timeNow = Time.realtimeSinceStartup;
		
		CheckForKeyInput();
		// In Pause and ItemSelect, the button scale and the zoom timer both freeze.
		if(GameUI.Instance.GameState == GameState.Pause || GameUI.Instance.GameState == GameState.ItemSelect){
			return;
		}
		
		if(keyDown) {
			// Eases toward 0.6 while held and 0.8 otherwise. Example: a 0.05 s frame closes half
			// the remaining gap.
			buttonObj.localScale = Vector3.Lerp(buttonObj.localScale, new Vector3(0.6f, 0.6f, 0.6f), myDelta * 10f);
		} else {
			buttonObj.localScale = Vector3.Lerp(buttonObj.localScale, new Vector3(0.8f, 0.8f, 0.8f), myDelta * 10f);
		}
		
		if(isZoomingOut){
			waitTime += myDelta;
			// Example: held for 5 s, the camera zooms in on release. A 0.1 s tap keeps it zoomed
			// out until 2 s have passed.
			if(waitTime > 2f && !keyDown){
				isZoomingOut = false;
				GameUI.Instance.gameCamera.pauseZooming = true;
				GameUI.Instance.gameCamera.ZoomIn();
			}
		}
	}
	
	private void CheckForKeyInput()
	{
		if(GameUI.Instance.GameState == GameState.Pause 
		|| GameUI.Instance.GameState == GameState.ItemSelect 
		|| GameUI.Instance.GameState == GameState.Crash
		|| GameUI.Instance.GameState == GameState.Init){
			return;
		}
		
		if(GameUI.Instance.keyManager.GetZoomOutDown()){
			ButtonDown();
		}
		
		if(GameUI.Instance.keyManager.GetZoomOutUp()) {
			ButtonUp();
		}
	}
	#endregion
}
