/*
 * Runs a pop-up that lists purchasable cash slots. Awake collects each slot's collider into
 * slotCollider and subscribes to it, so a touch on a slot resolves back to that slot's index
 * through IndexOf. Show moves the back button onto the PopUp layer and forward to z -8, and Hiden
 * puts it back on Default at z 3, so the two must stay paired. Selecting a slot plays its
 * animation, disables menu input, waits 0.2 seconds, then passes the slot to buyPopUp and shows
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CashShopMenu : PopUp
{
	public Transform backButton;
	public bool isBuying = false;
	public BroadcastCollider backCollider;
	
	public ShopBuyCashPopUp buyPopUp;
	
	public ItemsShopMenu itemShopMenu;
	
	public List<CashSlot> cashSlot;
	public List<BroadcastCollider> slotCollider;
	
	public override void Show()
	{
		base.Show();
		ChangeLayer.ChangeLayerRecursivity(backButton, LayerMask.NameToLayer("PopUp"));
		backButton.position = new Vector3(backButton.position.x, backButton.position.y, -8f);
		
		Initialize();
	}
	
	public override void Hide()
	{
		base.Hide();
	}

	protected override void Hiden()
	{
		ChangeLayer.ChangeLayerRecursivity(backButton, LayerMask.NameToLayer("Default"));
		backButton.position = new Vector3(backButton.position.x, backButton.position.y, 3f);
		base.Hiden();
	}

	public override void Awake()
	{
		// slotCollider is rebuilt in cashSlot order, so index i in both lists names the same slot;
		// CashSlotInput relies on that pairing.
		slotCollider = new List<BroadcastCollider>();
		
		for(int i=0; i<cashSlot.Count; i++)
		{
			slotCollider.Add(cashSlot[i].broadcastCollider);
			slotCollider[i].Input += new BroadcastCollider.InputEventHandler(CashSlotInput);
		}
		
		backCollider.Input += new BroadcastCollider.InputEventHandler(HidePop);
	}
	
	void HidePop( InputPhase inputPhase, BroadcastCollider broadcastCollider )
	{
		if(inputPhase == InputPhase.InputRunning)
		{
			Hide();
		}
	}
	
	void Initialize()
	{
		// Each showing starts with the buy pop-up's object inactive, so it stays hidden until a
		// slot is chosen.
		buyPopUp.popObj.SetActive(false);
	}
	
	void CashSlotInput(InputPhase inputPhase ,BroadcastCollider broadcastCollider)
	{
		if(inputPhase == InputPhase.InputRunning)
		{
			ItemSelected(slotCollider.IndexOf(broadcastCollider));
		}
	}
	
	public void ItemSelected( int id )
	{
		StartCoroutine("WaitForShow", id);
	}
	
	/// <summary>
	/// The id must be a valid cashSlot index, as produced by IndexOf in CashSlotInput.
	/// </summary>
	IEnumerator WaitForShow( int id )
	{
		cashSlot[id].animation.Play();
		menu.DisableInput();
			
		yield return new WaitForSeconds(0.2f);
			
		buyPopUp.PrepareItem(cashSlot[id]);
		buyPopUp.Show();
		
	}
}
