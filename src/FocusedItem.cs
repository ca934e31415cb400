using UnityEngine;

/// <summary>
/// Item picked by the keyboard or pad: focus scales it up to 1.05 of its own scale over about
/// 1/8 s. ItemSlot scales its scaleObj instead.
/// </summary>
public class FocusedItem : MonoBehaviour
{
	private bool isFocused = false;
	private float lerpTime = 0f;
	private Vector3 initScale;

	void Awake()
	{
		initScale = transform.localScale;
	}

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
		if (isFocused)
		{
			if (lerpTime < 1f)
			{
				lerpTime += Time.deltaTime * 8f;
			}
			else lerpTime = 1f;
		}
		else
		{
			if (lerpTime > 0f)
			{
				lerpTime -= Time.deltaTime * 8f;
			}
			else lerpTime = 0f;
		}

		// lerpTime can overshoot by one frame; SmoothStep clamps it to the range 0 to 1.
		SetScale(Mathf.SmoothStep(1f, 1.05f, lerpTime));
	}

	protected virtual void SetScale(float scale)
	{
		transform.localScale = initScale * scale;
	}
}
