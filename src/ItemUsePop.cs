/*
 * Runs the item-use pop-up. Show disables game input, fades, raises the top bar, initializes every
 * slot and focuses the first enabled one, then plays "show". When that clip ends, UI input comes
 * back but the game input manager stays off. A tap on the back collider plays "hide", and when
 * that ends the pop applies the used item and resumes the game unless replaying. Slots write
 * usedItem, itemWasUsed and cutOffCount into this pop. MoveLeft and MoveRight cycle the focus with
 * wrap-around, skipping disabled slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemUsePop : MonoBehaviour {
	
	public List<ItemUseSlot> item;
	public AnimationPlayer animationPlayer;
	
	public GameObject visibleObj;
	private bool isFading;
	public bool IsFading{ get { return isFading;}}
	private bool isVisible;
	public bool IsVisible{ get { return isVisible;}}
	
	public BroadcastCollider backCollider;
	
	public InvSlotType usedItem;
	public bool itemWasUsed;
	public int cutOffCount;
	
	private void Start()
	{
		backCollider.Input += HandleInput;
	}
	
	private void HandleInput(InputPhase inputPhase, BroadcastCollider broadcastCollider)
	{
		if(inputPhase == InputPhase.InputBegan){
			Hide();
		}
	}

	public void Show()
	{
		// Reset on each opening, because the cut-off check in ItemUseSlot.Initialize reads it.
		cutOffCount = 0;
		GameUI.Instance.DisableInput();
		GameUI.Instance.FadeColor(FadeType.FadeOut);
		GameUI.Instance.topBar.RiseUp();
		
		isVisible = true;
		isFading = true;
		
		for(int i = 0; i < item.Count; i++){
			item[i].Initialize();
		}
		
		// Stays -1 when no slot is enabled, and then nothing gets focus.
		selectedId = -1;
		for(int i = 0; i < item.Count; i++){
			if(item[i].IsEnabled){
				selectedId = i;
				break;
			}
		}
		
		if(selectedId != -1) {
			item[selectedId].Focus(true);
		}
		
		visibleObj.SetActive(true);
		animationPlayer.Play("show");
		
		isDelayed = false;
		itemWasUsed = false;
		// The handler is subscribed for a single clip end, and OnAnimationFinished removes it.
		animationPlayer.onAnimationEnded += OnAnimationFinished;
	}
	
	private void OnAnimationFinished(string name)
	{
		animationPlayer.onAnimationEnded -= OnAnimationFinished;
		isFading = false;
		if(name.Equals("show")){
			Shown();
		}
		if(name.Equals("hide")){
			Hiden();
		}
	}
	
	private void Shown()
	{
		GameUI.Instance.EnableInput();
		// EnableInput restores TraceCollider cameras and keys, and then the input manager is
		// turned off again.
		GameUI.Instance.inputManager.DisableInput();
	}
	
	public void Hide()
	{
		isFading = true;
		animationPlayer.Play("hide");
		// A second tap while the clip plays must not subscribe the handler twice.
		animationPlayer.onAnimationEnded -= OnAnimationFinished;
		animationPlayer.onAnimationEnded += OnAnimationFinished;
	}
	
	public void Hiden()
	{
		visibleObj.SetActive(false);
		isVisible = false;
		
		if(itemWasUsed){
			MakeUseAction();
		}
		
		// In Replay the game is not resumed.
		if(GameUI.Instance.GameState != GameState.Replay){
			GameUI.Instance.ResumeGame();
		}
	}
	
	private void MakeUseAction()
	{
		itemWasUsed = false;
		// Stacked cut-offs are applied also when another item used after them closed the pop.
		// Each stacked cut-off removes 4 nodes. Example: 2 uses cut 8.
		if(cutOffCount > 0){
			SceneManager.Instance.RobalMain.CutOff(cutOffCount * 4);
			SceneManager.Instance.UseCutOff(cutOffCount);
			GameUI.Instance.playCutOffSound = true;
		}
		// Only the last item used in this opening is applied. Hourglass also calls BackInTime and
		// takes one hourglass out of the HUD inventory.
		switch(usedItem){
		case InvSlotType.Hammer:
			GameUI.Instance.inventory.AddItem(InvSlotType.Hammer);
			break;
		case InvSlotType.Kogut:
			GameUI.Instance.inventory.AddItem(InvSlotType.Kogut);
			break;
		case InvSlotType.Cutoff:
			// Applied above, with the count stacked in this pop.
			break;
		case InvSlotType.Hourglass:
			GameUI.Instance.BackInTime(true);
			GameUI.Instance.inventory.RemoveItem(InvSlotType.Hourglass);
			break;
		case InvSlotType.Skates:
			GameUI.Instance.inventory.AddItem(InvSlotType.Skates);
			break;
		default:
			break;
		}		
	}
	
	private bool isDelayed;
	public bool IsDelayed{ get { return isDelayed;}}

	private IEnumerator InputDelay()
	{
		isDelayed = true;
		// Uses wall-clock time, so the delay still runs when timeScale is 0.
		System.DateTime timeToShowNextElement = System.DateTime.Now.AddSeconds(0.3f);
   		while(System.DateTime.Now < timeToShowNextElement){
      		yield return null;
		}	
		isDelayed = false;
	}
	
	private int selectedId;
	private void MoveLeft()
	{
		int nextId = selectedId;
		
		// Checks every other slot once and stops back at the start if none of them is enabled.
		// Example: with 4 slots, selected 0 and only slot 3 enabled, moving left wraps to 3.
		while(true){
			
			nextId--;
			if(nextId < 0){
				nextId = item.Count - 1;
			}
			
			if(item[nextId].IsEnabled){
				ChangeFocusedItem(nextId);
				break;
			}
			if(nextId == selectedId){
				break;
			}
		}
	}
	
	private void MoveRight()
	{
		int nextId = selectedId;
		while(true){
			
			nextId++;
			if(nextId == item.Count){
				nextId = 0;
			}
			if(item[nextId].IsEnabled){
				ChangeFocusedItem(nextId);
				break;
			}
			if(nextId == selectedId){
				break;
			}
		}
	}
	
	private void ChangeFocusedItem(int id)
	{
		if(selectedId != id){
			// Requires selectedId to be a valid index.
			item[selectedId].Focus(false);
			selectedId = id;
			item[selectedId].Focus(true);
			
			// Each focus change blocks input for 0.3 s through IsDelayed.
			StartCoroutine("InputDelay");
		}
	}
}
