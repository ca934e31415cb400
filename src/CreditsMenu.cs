/*
 * Scrolls a credits plane upward each frame between startPosition and endPosition, wrapping to the
 * opposite end when it passes either bound, and lets the player drag it. HandlePlaneDrag tracks
 * the touch offset and keeps a smoothed per-event velocity in inertia. When the collider reports
 * InputEnded, HandlePlaneClick turns that inertia into speed, which Update then eases back toward
 * creditsSpeed. Skip, select and back all return to the main menu.
 */
using UnityEngine;

public class CreditsMenu : MenuScreen
{
	public enum Buttons
	{
		Skip
	}
	Menu.MenuScreens switchScreen = Menu.MenuScreens.None; 

	private float delta = 0f;
	private float lastDelta = 0f;
	private float inertia = 0f;
	private float speed = 0f;

	public float startCreditsSpeed = 2.5f;
	private float creditsSpeed = 2f;
	public Transform creditsPlane;
	public BroadcastCollider colliderPlane;
	private Vector3 startPosition = new Vector3(0f, -12f, 0f);
	private Vector3 endPosition = new Vector3(0f, 64f, 0f);
	private bool dragging = false;
	
	private float startY = 0f;
	private float startTouch = 0f;
	private float touchPosition;

	public override void OnEnter( Menu menu, Fade fade, bool fading )
	{
		base.OnEnter( menu, fade, fading );
		
		// Handlers are added on every OnEnter and removed on OnExit.
		colliderPlane.DragInput += new BroadcastCollider.DragInputEventHandler(HandlePlaneDrag);
		colliderPlane.Input += new BroadcastCollider.InputEventHandler(HandlePlaneClick);

		creditsSpeed = startCreditsSpeed;
		speed = creditsSpeed;
		ResetCredits();
	}

	public override void ButtonClicked( ButtonClass buttonClicked )
	{
		switch(buttonsList.IndexOf(buttonClicked))
		{
			case (int) Buttons.Skip:
				Back();
			break;

			default:
			break;
		}
	}

	public override void OnExit() 
	{
		colliderPlane.DragInput -= new BroadcastCollider.DragInputEventHandler(HandlePlaneDrag);
		colliderPlane.Input -= new BroadcastCollider.InputEventHandler(HandlePlaneClick);
		base.OnExit();
	}

	public override void Back()
	{
		menu.SwitchToAfter( Menu.MenuScreens.MainMenu, 0.2f);
	}
	
	public override void Update()
	{
		base.Update();
		
		if(!dragging)
		{
			// Passing the top wraps to the bottom start, and dropping below the start jumps to
			// just under the top.
			if(creditsPlane.transform.localPosition.y >= endPosition.y)
			{
				ResetCredits();
			}
			else if(creditsPlane.transform.localPosition.y < startPosition.y)
			{
				ResetCredits(false);
			}
			else
			{
				// Not reach top not reach end
				if(speed < 0)
					speed = Mathf.Lerp(speed, creditsSpeed, Time.deltaTime * 6f);
				else
					speed = Mathf.Lerp(speed, creditsSpeed, Time.deltaTime * 3f);
				
				float newY = creditsPlane.transform.localPosition.y + (Time.deltaTime * speed);
				creditsPlane.transform.localPosition = new Vector3(0f, newY, 0f);
			}
		}
		else
		{
			// While dragging, the plane eases toward startY + delta, closing about a sixth of the
			// gap per frame at 60 fps.
			float newY = Mathf.Lerp(creditsPlane.transform.localPosition.y, startY + delta, Time.deltaTime *10);
			creditsPlane.transform.localPosition = new Vector3(0f, newY, 0f);
			if(creditsPlane.transform.localPosition.y >= endPosition.y)
			{
				ResetCredits();
			}
			else if(creditsPlane.transform.localPosition.y < startPosition.y)
			{
				ResetCredits(false);
			}
		}
	}
	
	/// <summary>
	/// With onBottom the plane goes to startPosition; otherwise it goes 0.1 below endPosition (y
	/// 63.9), so Update's check against endPosition does not fire on the next frame. startY and
	/// startTouch are rebased here, so a drag in progress continues from the new position instead
	/// of pulling back.
	/// </summary>
	void ResetCredits(bool onBottom = true)
	{
		if(onBottom)
			creditsPlane.transform.localPosition = startPosition;
		else
			creditsPlane.transform.localPosition = endPosition- new Vector3(0f, 0.1f, 0f);
		startY = creditsPlane.transform.localPosition.y;
		startTouch = touchPosition;
	}
	
	public void HandlePlaneDrag(Vector3 position)
	{
		// The first drag event only records the anchor and stops scrolling; the plane starts
		// following from the next event.
		if(!dragging)
		{
			startY = creditsPlane.transform.localPosition.y;
			startTouch = position.y;
			delta = 0f;
			lastDelta = 0f;
			inertia = 0f;
			speed = 0f;
			dragging = true;
		}
		else
		{
			touchPosition = position.y;
			delta = touchPosition - startTouch;
			
			// inertia smooths the change in delta between drag events, so it is measured per
			// event, not per second.
			inertia = Mathf.Lerp(inertia, delta - lastDelta, Time.deltaTime * 5f);
			
			lastDelta = delta;
		}
	}
	
	void HandlePlaneClick(InputPhase inputPhase, BroadcastCollider bcCollider)
	{
		if(inputPhase == InputPhase.InputEnded)
		{
			if(dragging)
			{
				dragging = false;
				// Dividing by smoothDeltaTime turns per-frame inertia into a per-second speed
				// scaled by 0.8. For example, inertia 0.5 at 1/60 gives a speed of 24.
				speed = inertia * (0.8f / Time.smoothDeltaTime);
			}
		}
	}

	protected override void FocusOnButton()
	{
		base.FocusOnButton();
		buttonFocusIdx = 0;
		buttonsList [buttonFocusIdx].FocusOnState();	  
	}
	
	protected override void FocusOffButtons()
	{
		base.FocusOffButtons();
		// Losing joypad focus restores the default scroll speed.
		creditsSpeed = startCreditsSpeed;
	}
	
	protected override void MenuBack()
	{
		buttonsList[buttonFocusIdx].Click();
	}
	
	protected override void MenuSelect()
	{
		buttonsList[buttonFocusIdx].Click();
	}
	
	private void UpdateAnalogScroll ()
	{
		creditsSpeed = -(Input.GetAxis("Vertical") * 16) + startCreditsSpeed;
	}
}
