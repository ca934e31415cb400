/*
 * Shows an hourglass prompt with a countdown. Pressing it before the countdown ends uses one
 * hourglass and replays the level; if the countdown ends first, the game restarts. Show starts the
 * TimeCounter coroutine, and UseTimer, Hide and HideNow stop it, so only one outcome runs.
 */
using UnityEngine;
using System.Collections;

public class TimeBack : MonoBehaviour {

	public GameObject timeBack;
	public BroadcastCollider broadcastCollider;
	public GameObject backCollider;
	
	private bool isVisible = false;
	public bool Visible {
		get {
            return this.isVisible;
        }
	}
	
	void Start () {
		broadcastCollider.Input += new BroadcastCollider.InputEventHandler(this.HandleInput);
		
		this.HideNow();
	}
	
	void HandleInput (InputPhase inputPhase, BroadcastCollider broadcastCollider)
	{
		if(inputPhase == InputPhase.Pressed) {
			this.UseTimer();
		}
	}
	
	void UseTimer()
	{
		StopCoroutine("TimeCounter");
		
		// Removes the hourglass from both the UI inventory and the saved preferences before the
		// replay.
		GameUI.Instance.inventory.RemoveItem(InvSlotType.Hourglass);
		GamePlayerPrefs.RemoveItem(InvSlotType.Hourglass, 1);
		
		this.Hide();
		SceneManager.Instance.RobalMain.ReplayAfterDie();
	}
	
	public void Show()
	{
		isVisible = true;
		
		broadcastCollider.enabled = true;
		
		backCollider.SetActive(true);
		
		StopCoroutine("TimeCounter");
		StartCoroutine("TimeCounter");
		
		timeBack.SetActive(true);
		
		// Samples frame 0 first so the show animation starts from its first pose.
		timeBack.SampleAnimation(timeBack.animation["timeBackShow"].clip, 0);
		
		timeBack.animation.Play("timeBackShow");
	}
	
	IEnumerator TimeCounter()
	{
		yield return new WaitForSeconds(GameUI.HOURGLASS_TIME);
		
		GameUI.Instance.RestartGame();
		
		this.Hide();
	}
	
	public void Hide()
	{
		isVisible = false;
		
		StopCoroutine("TimeCounter");
		
		broadcastCollider.enabled = false;
		
		backCollider.SetActive(false);
		
		timeBack.animation.Play("timeBackHide");
	}
	
	/// <summary>
	/// Unlike Hide, this deactivates timeBack at once with no hide animation and leaves
	/// broadcastCollider's enabled state unchanged.
	/// </summary>
	public void HideNow()
	{
		isVisible = false;
		
		timeBack.SetActive(false);
		
		StopCoroutine("TimeCounter");
		
		backCollider.SetActive(false);
	}
}
