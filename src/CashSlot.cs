/*
 * Holds one cash shop entry's data and, on Start, shows its price in priceText using the float's
 * default text form.
 */
using UnityEngine;

public class CashSlot : MonoBehaviour 
{
	public CashType itemType;

	public BroadcastCollider broadcastCollider;
	public SpriteText priceText;
	
	public string id;
	
	public string itemName;
	
	public float price;
	
	public string itemSKU;
	
	// Use this for initialization
	void Start () 
	{
		priceText.Text = string.Format("{0}", price);
	}
}
