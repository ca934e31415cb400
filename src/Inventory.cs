/*
 * Keeps track of which item types are shown in the HUD and in what order. The slot list holds item
 * type ids from left to right, and invSlot is indexed by type id. AddItem either opens a slot at
 * the next position or raises its count. RemoveItem lowers the count or starts the slot's removal.
 * The slot then calls RemoveFinished, which shifts later slots left and drops the entry. A Kogut
 * item switches the head light on and off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour 
{
	public InventorySlot[] invSlot;
	/// <summary>
	/// A type id's index in this list is its slot's position on screen.
	/// </summary>
	private List<int> slot;
	
	private void Start()
	{
		slot = new List<int>();
		AddStartItems();
	}
	
	private void AddStartItems()
	{
		// The first hourglass opens the slot and each further one raises its count. Example: 3
		// stored hourglasses give one slot with count 3.
		for(int i = 0; i < GamePlayerPrefs.GetItemCount(InvSlotType.Hourglass); i++){
			AddItem(InvSlotType.Hourglass);
		}
	}
	
	public void Reset()
	{
		// Resets every listed slot before the list is cleared.
		for(int i = 0; i < slot.Count; i++){
			invSlot[slot[i]].Reset();
		}
		slot.Clear();
		AddStartItems();
	}
	
	public void AddItem(InvSlotType slotType)
	{	
		int id = (int)slotType;
		if(!slot.Contains(id)){
			slot.Add(id);
			// The new slot takes the last position, which is Count - 1 after the Add.
			invSlot[id].Add(slot.Count - 1);
			
			if(slotType == InvSlotType.Kogut){
				GameUI.Instance.sceneManager.RobalMain.Head.HeadLight(true);
			}
		} else if(invSlot[id].Count == 0){
			// The slot is still playing its remove clip: it is added again in its place, which
			// stops the clip before its end drops the slot.
			invSlot[id].Add(invSlot[id].SlotId);
		} else {
			invSlot[id].Increase();
		}
	}
	
	public void RemoveItem(InvSlotType slotType) 
	{
		int id = (int)slotType;
		
		// At count 1, Remove starts the removal. The list entry stays until RemoveFinished runs.
		if(invSlot[id].Count > 1){
			invSlot[id].Decrease();
		} else {
			invSlot[id].Remove();
		}
	}
	
	public void RemoveFinished(int id)
	{
		if(id < slot.Count){
			// Shifts every later slot one position left. Example: with [2,0,4] and id 1 removed,
			// type 4 moves to position 1 and the list becomes [2,4].
			for(int i = id + 1; i < slot.Count; i++){
				invSlot[slot[i]].MoveLeft();
			}
		}
		if(slot[id] == (int)InvSlotType.Kogut){
			GameUI.Instance.sceneManager.RobalMain.Head.HeadLight(false);
		}
		slot.RemoveAt(id);
	}
	
	#region InventoryActions
	public bool CheckItem(InvSlotType slotType)
	{
		int id = (int)slotType;
		// Still true while a slot is playing its remove clip, because the entry has not yet been
		// removed.
		return slot.Contains(id);
	}
	
	public int ItemCount(InvSlotType slotType)
	{
		int id = (int)slotType;
		return invSlot[id].Count;
	}
	
	#endregion
}
