/*
 * Turns touch drags on item slots and background colliders into horizontal movement of the shop
 * slider, and into item taps or page flicks. HandleInput and HandleDrag share the drag state: a
 * press arms startDragging, the first drag event records the start positions, and later drags
 * update delta and a four-sample speed buffer. While dragging is true, LateUpdate eases the slider
 * toward the finger and toggles the arrows. On release, a tap selects an item, and a drag snaps to
 * a page or scrolls pages through ItemsShopMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSlotSlider : MonoBehaviour
{
	public List<ItemSlot>				itemSlot;
	public List<BroadcastCollider>		broadcastCollider;
	public ItemsShopMenu				shopMenu;
	public Transform					sliderTransform;	
	public BroadcastCollider[]			backCollider;
	bool								startDragging = false;
	public bool							dragging = false;
	bool								buttonDown = false;
	float								delta;
	float								lastDelta;
	float								inertia;
	bool								moved = false;
	float								startPosition;
	float								startTouch;
	float 								sliderMin = -21;
	float 								sliderMax = -7;

	int									slideCountMax = 0;
	int									slideCount = 0;
	/// <summary>
	/// Ring buffer of the last four per-event drag speeds; slideCountMax becomes 4 once it has
	/// wrapped.
	/// </summary>
	float[]								slideSpeed = new float[4];

	float								leftMargin;
	float								rightMargin;

	float								avgSpeed;

	void Start()
	{
		Initialize();
	}
	
	/// <summary>
	/// Item slot colliders are added first and back colliders after them, so a collider's list
	/// index equals its item slot index, and any index at or past itemSlot.Count belongs to the
	/// background.
	/// </summary>
	public void Initialize()
	{
		broadcastCollider = new List<BroadcastCollider>();
		for( int i=0; i<itemSlot.Count; i++)
		{
			broadcastCollider.Add( itemSlot[i].broadcastCollider);
			broadcastCollider[i].Input += new BroadcastCollider.InputEventHandler( HandleInput);
			broadcastCollider[i].DragInput += new BroadcastCollider.DragInputEventHandler( HandleDrag);
		}

		for( int i=0; i<backCollider.Length; i++)
		{
			backCollider[i].Input += new BroadcastCollider.InputEventHandler( HandleInput);
			backCollider[i].DragInput += new BroadcastCollider.DragInputEventHandler( HandleDrag);
			broadcastCollider.Add( backCollider[i]);
		}

		// These limits match ItemsShopMenu's rest positions -9-9*page: page 0 sits at -9
		// (sliderMax) and page 7 at -72 (sliderMin).
		sliderMin = -2*9 - 54;
		sliderMax = -1*9;

		// The margins sit half a page inside the limits, at -13.5 and -67.5.
		leftMargin = sliderMax-(9 / 2f);
		rightMargin = sliderMin+(9 / 2f);
	}

	void HandleInput( InputPhase inputPhase, BroadcastCollider broadcastCollider)
	{
		if( inputPhase == InputPhase.InputBegan)
		{
			startDragging = true;
			dragging = false;
			buttonDown = true;
		}
		
		// Only a release that follows a press on one of these colliders counts; a release without
		// a matching InputBegan is ignored.
		if( inputPhase == InputPhase.InputEnded && buttonDown)
		{
			int id = this.broadcastCollider.IndexOf( broadcastCollider);

			buttonDown = false;
			if( !moved)
			{
				// Back colliders sit at the end of the list, so only indices below that tail are
				// item slots, and a tap on the background selects nothing.
				if( id < this.broadcastCollider.Count-backCollider.Length)
				{
					shopMenu.ItemSelected( this.broadcastCollider.IndexOf( broadcastCollider));
				}
			}
			else
			{
				// A drag either snaps to the nearest page or, on a flick, scrolls by avgSpeed/40
				// pages rounded. For example, an average of 130 gives 3.25, which rounds to 3.
				Direction direction = SlideDirection();
				if( direction == Direction.None)
				{
					shopMenu.SetDestinationPosition();
				}
				else
				{
					shopMenu.SetPageId();
					if( direction == Direction.Left)
					{
						shopMenu.ScrollLeft( Mathf.RoundToInt( avgSpeed/40f));
					}
					if( direction == Direction.Right)
					{
						shopMenu.ScrollRight( Mathf.RoundToInt( avgSpeed/40f));
					}
				}
			}
			dragging = false;
		}
	}

	void HandleDrag( Vector3 position)
	{
		// The first drag event after a press captures the slider and touch start points and clears
		// the speed history, so each gesture is measured from zero.
		if( startDragging)
		{
			startPosition = sliderTransform.localPosition.x;
			startTouch = position.x;
			delta  = 0;
			lastDelta = 0;
			inertia = 0;
			moved = false;
			dragging = true;

			slideCount = 0;
			slideCountMax = 0;

			avgSpeed = 0;

			for( int i=0; i<4; i++)
			{
				slideSpeed[i] = 0;
			}

			startDragging = false;
		}
		if( dragging)
		{
			float touchX = position.x;
			delta = touchX-startTouch;
			inertia = Mathf.Lerp( inertia, delta-lastDelta, Time.deltaTime*100);
			
			// Speed is the change in offset since the last event divided by frame time; the index
			// wraps after four samples.
			slideSpeed[slideCount] = (delta-lastDelta)/Time.deltaTime;
			slideCount ++;
			if( slideCount == 4)
			{
				slideCount = 0;
				slideCountMax = 4;
			}
			lastDelta = delta;

			// moved depends on the slider actually having shifted, which LateUpdate does, so a
			// touch that moves the slider less than 0.1 units still counts as a tap.
			if( Mathf.Abs( (startPosition) - sliderTransform.localPosition.x) > 0.1f)
			{
				moved = true;
			}
		}
	}

	void LateUpdate()
	{
		if( dragging)
		{
			// Each frame this covers deltaTime*12 of the gap toward the start position plus the
			// finger offset, then clamps to the page range. ItemsShopMenu's own easing runs only
			// while dragging is false, so the two never move the slider in the same frame.
			float sliderX = Mathf.Lerp(sliderTransform.localPosition.x, startPosition+delta, Time.deltaTime*12);
			sliderX = Mathf.Clamp( sliderX, sliderMin, sliderMax);
			sliderTransform.localPosition = new Vector3( sliderX, 0, 0);

			// The left arrow appears once the slider is more than half a page past the first page,
			// and the right arrow stays until the slider is within half a page of the last page.
			if( sliderTransform.localPosition.x < leftMargin)
			{
				shopMenu.ArrowVisible( ItemsShopMenu.Buttons.Left, true);
			}
			else
			{
				shopMenu.ArrowVisible( ItemsShopMenu.Buttons.Left, false);
			}
			if( sliderTransform.localPosition.x > rightMargin)
			{
				shopMenu.ArrowVisible( ItemsShopMenu.Buttons.Right, true);
			}
			else
			{
				shopMenu.ArrowVisible( ItemsShopMenu.Buttons.Right, false);
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// If the buffer never wrapped, only the slideCount samples taken are averaged. An average
	/// under 20, or a net movement under 0.05, yields None, and the caller then snaps back to a
	/// page. A leftward drag (end below start) gives Right, toward later pages, and a rightward
	/// drag gives Left, as far as PageId allows.
	/// </summary>
	Direction SlideDirection()
	{
		float end = startPosition+delta;

		if( slideCountMax == 0)
		{
			slideCountMax = slideCount;
		}
		for( int i=0; i<slideCountMax; i++)
		{
			avgSpeed += Mathf.Abs(slideSpeed[i]);
		}
		avgSpeed /= slideCountMax;

		if( avgSpeed < 20 || Mathf.Abs(startPosition - end) < 0.05f)
		{
			return Direction.None;
		}

		if( startPosition > end && shopMenu.PageId < shopMenu.ItemsCount)
		{
			return Direction.Right;
		}
		else if( startPosition < end && shopMenu.PageId > 0)
		{
			return Direction.Left;
		}
		return Direction.None;
	}
}
