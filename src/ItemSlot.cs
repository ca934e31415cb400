using UnityEngine;

/// <summary>
/// Shop item whose focus scales it up to 1.05 over about 1/8 s.
/// </summary>
public class ItemSlot : MonoBehaviour 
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
    
	private bool isFocused = false;
	private float lerpTime = 0f;
	
	public void FocusOn()
	{
		isFocused = true;
	}
	
	public void FocusOff()
	{
		isFocused = false;
	}

	public void FocusOffState()
	{
		FocusOff();
		lerpTime = 0f;
		SetScale(1f);
	}
	
	public void FocusOnState()
	{
		FocusOn();
		lerpTime = 1f;
		SetScale(1.05f);
	}

	void Update()
	{
		if(isFocused)
		{
			if(lerpTime < 1f)
			{
				lerpTime += Time.deltaTime * 8f;
			}
			else lerpTime = 1f;
		}
		else
		{
			if(lerpTime > 0f)
			{
				lerpTime -= Time.deltaTime * 8f;
			}
			else lerpTime = 0f;
		}

		// lerpTime can overshoot by one frame; SmoothStep clamps it to the range 0 to 1.
		SetScale(Mathf.SmoothStep(1f, 1.05f, lerpTime));
	}
	
	void SetScale(float scale)
	{
		scaleObj.localScale = new Vector3(scale, scale, scale);
	}
}
