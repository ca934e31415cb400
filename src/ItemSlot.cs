/*
 * Describes a shop item as a package of item types with counts, plus a name and price. Focus
 * scaling is applied to scaleObj instead of the slot's own transform.
 */
using UnityEngine;

public class ItemSlot : FocusedItem 
{
	[System.Serializable]
	public class ItemsInPackage
	{
		public InvSlotType itemType;
		public int itemCount;
	}

	public ItemsInPackage[] itemsInPackage;

	public string itemName;
	
	public int price;

	public BroadcastCollider broadcastCollider;
	
	public Transform scaleObj;
    
	protected override void SetScale(float scale)
	{
		scaleObj.localScale = new Vector3(scale, scale, scale);
	}
}
