using UnityEngine;

/// <summary>
/// A button: a touch released over one of its colliders, or Click() from the keyboard or pad,
/// raises ButtonWasClicked. The focus methods do nothing here; MenuButton gives them their look.
/// </summary>
public class ButtonClass : MonoBehaviour
{
	public event ButtonClicked ButtonWasClicked;

	public BroadcastCollider[] broadcastCollider;

	/// <summary>
	/// Played by the screens that wait for the press animation before acting (ResultPop).
	/// </summary>
	public AnimationPlayer animationPlayer;

	private bool isEnabled = true;

	void Start()
	{
		for (int i = 0; i < broadcastCollider.Length; i++)
		{
			broadcastCollider[i].Input += HandleInput;
		}
	}

	void HandleInput(InputPhase inputPhase, BroadcastCollider collider)
	{
		// Released over the collider it was pressed on.
		if (inputPhase == InputPhase.InputEnded)
		{
			Click();
		}
	}

	public void Click()
	{
		if (!isEnabled)
			return;

		if (DebugType.Input) Debug.Log("[ButtonClass] Click " + name);

		if (ButtonWasClicked != null)
			ButtonWasClicked(this);
	}

	/// <summary>
	/// A disabled button ignores touches and Click().
	/// </summary>
	public void SetEnabled(bool state)
	{
		isEnabled = state;
	}

	public virtual void FocusOn()
	{
	}

	public virtual void FocusOff()
	{
	}

	public virtual void FocusOnState()
	{
	}

	public virtual void FocusOffState()
	{
	}
}
