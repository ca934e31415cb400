/*
 * Displays one HUD slot for an item type: an icon plus an "Nx" counter, placed at x = 5 × position
 * and sliding when moved left. Add, Increase, Decrease and Remove set the count and play the
 * matching clip. OnRemove hides the slot and passes its position to Inventory.RemoveFinished.
 */
using UnityEngine;

public class InventorySlot : MonoBehaviour 
{
	public Inventory inventory;
	
	public GameObject slotObj;
	public SpriteText counterText;
	
	protected int count;
	protected int slotId;

	protected bool timerOn;
	public bool TimerOn{ get { return timerOn;}}
	
	protected bool isMoving;
	public bool IsMoving{ get { return isMoving;}}
	
	protected Vector3 targetPos;
	
	public int SlotId{ get { return slotId;}}
	public int Count{ get { return count;}}
	
	protected virtual void Start () 
	{
		animation.Stop();
		counterText.Text = "0x";
		counterText.gameObject.SetActive(false);
		slotObj.SetActive(false);
		
		count = 0;
		// A position of -1 marks the slot as not placed. Reset runs this same code.
		slotId = -1;
	}
	
	public virtual void Reset()
	{
		Start();
	}
	
	protected virtual void Update()
	{
		if(isMoving){
			// Eases toward the target by deltaTime × 8 each frame and snaps into place once x is
			// within 0.01.
			transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, Time.deltaTime * 8f);
			if(Mathf.Abs(transform.localPosition.x - targetPos.x) <= 0.01f){
				transform.localPosition = targetPos;
				isMoving = false;
			}
		}
	}
	
	public virtual void Add(int slotId)
	{
		slotObj.SetActive(true);
		
		animation.Play("add");
		// Sample applies the clip's first frame right away.
		animation.Sample();
		count = 1;
		// Each position is 5 units wide, so position 2 sits at x = 10.
		transform.localPosition = new Vector3(5f * slotId, 0f, 0f);
		this.slotId = slotId;
	}
	
	public virtual void Remove()
	{
		count = 0;
		animation.Play("remove");
	}
	
	public virtual void OnRemove()
	{
		slotObj.SetActive(false);
		inventory.RemoveFinished(slotId);
	}
	
	public virtual void Increase()
	{
		count++;
		// The counter appears only from two items upward; a single item shows no number.
		if(count == 2){
			counterText.gameObject.SetActive(true);
		}
		counterText.Text = string.Format("{0}x", count);
		animation.Play("addOne");
	}
	
	public virtual void Decrease()
	{
		count--;
		animation.Play("removeOne");
		// Example: going from 3 to 2 shows "2x", and going from 2 to 1 hides the counter.
		if(count > 1){
			counterText.Text = string.Format("{0}x", count);
		} else {
			counterText.gameObject.SetActive(false);
		}	
	}
	
	public void MoveLeft()
	{
		isMoving = true;
		// The slot's stored position also drops by one, so OnRemove later reports the shifted
		// index.
		slotId--;
		targetPos = new Vector3(5f * slotId, 0f, 0f);
	}
}
