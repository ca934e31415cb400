/*
 * Shows one entry in the item pop. It reads the item count from GamePlayerPrefs and enables its
 * button only when the count is above zero and the item applies to the current scene. Use spends
 * one item from prefs, records the use on the pop, and plays "itemUse". When that clip ends, the
 * slot checks again and either keeps input open for another cut-off or closes the selection
 * through GameUI.
 */
using UnityEngine;

public class ItemUseSlot : MonoBehaviour 
{
	public ItemUsePop itemUsePop;
	
	public Material mat;
	
	public InvSlotType itemType;
	public SpriteText counterText;
	public GameObject focusSprite;
	
	private ButtonClass itemButton;
	public AnimationPlayer animationPlayer;

	private bool isEnabled;
	public bool IsEnabled{ get { return isEnabled;}}
	private bool isFocused;
	public bool IsFocused{ get { return isFocused;}}
		
	private int itemCount;
	
	private void Awake()
	{
		// Takes the button from the same object and routes its clicks to Use.
		itemButton = transform.GetComponent<ButtonClass>();
		
		if(itemButton != null){
			itemButton.ButtonWasClicked += UseClick;
		} else if(DebugType.GameUI){
			UnityEngine.Debug.LogWarning(string.Format("[ItemUseSlot] Button for item {0} not found!", itemType));
		}
	}
	
	public void Initialize()
	{
		itemCount = GamePlayerPrefs.GetItemCount(itemType);
		if(itemCount > 0){
			SetEnabled(CheckUsePosibility());
		} else {
			SetEnabled(false);
		}
		
		counterText.Text = string.Format("x{0}", itemCount);
		Focus(false);
	}
	
	private bool CheckUsePosibility()
	{
		switch(itemType){
		case InvSlotType.Hammer:
			return SceneManager.Instance.RobalPath.wallNode.Count > 0;
		case InvSlotType.Kogut:
			return SceneManager.Instance.RobalPath.hasOneDirectionPath;
		case InvSlotType.Cutoff:
			// At least 5 nodes must remain after earlier cut-offs and the 4 per cut-off stacked in
			// this pop. Example: 14 nodes, 2 cut and 1 stacked give 8, which passes; with 2
			// stacked the result is 4, which fails.
			return SceneManager.Instance.RobalMain.NodeCount - SceneManager.Instance.RobalMain.CutOffCount - itemUsePop.cutOffCount * 4 > 4;
		case InvSlotType.Hourglass:
			// Usable only once the move count exceeds the scene's startLength.
			return SceneManager.Instance.moveManager.MoveCount > SceneManager.Instance.startLength;
		case InvSlotType.Skates:
			return SceneManager.Instance.RobalPath.hasIce;
		default:
			return false;
		}
	}
	
	private void SetEnabled(bool state)
	{
		isEnabled = state;
		
		// Hiding the button object also stops its clicks.
		itemButton.gameObject.SetActive(state);
		if(isEnabled){
			counterText.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		}
		if(!isEnabled) {
			counterText.renderer.material.color = new Color(0.55f, 0.43f, 0.235f, 1f);
		}
	}
	
	public void Focus(bool state)
	{
		focusSprite.SetActive(state);
		isFocused = state;
	}
	
	private void UseClick(ButtonClass button)
	{
		Use();
	}
	
	public void Use()
	{
		GameUI.Instance.DisableInput();
		animationPlayer.Play("itemUse");
		animationPlayer.onAnimationEnded += UseAnimationFinished;

		itemCount--;
		GamePlayerPrefs.RemoveItem(itemType, 1);

		if(itemType == InvSlotType.Cutoff){
			// Counted before the clip runs, so the check at clip end already includes this use.
			itemUsePop.cutOffCount++;
		}
		
		itemUsePop.usedItem = itemType;
		itemUsePop.itemWasUsed = true;

		counterText.Text = string.Format("x{0}", itemCount);
	}
	
	private void UseAnimationFinished(string name)
	{
		if(itemCount <= 0){
			SetEnabled(false);
		}
		
		animationPlayer.onAnimationEnded -= UseAnimationFinished;
		
		if(!CheckUsePosibility()){
			SetEnabled(false);
		}
		
		// Another possible cut-off keeps the pop open and turns input back on. Any other item, or
		// a cut-off that can't repeat, closes the selection.
		if(itemUsePop.usedItem == InvSlotType.Cutoff && isEnabled){
			GameUI.Instance.EnableInput();

		} else {
			Focus(false);			
			GameUI.Instance.HideItemSelection();
		}
	}
}
