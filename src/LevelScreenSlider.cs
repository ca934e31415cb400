using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drags LevelMenu's page of level slots up and down; ItemSlotSlider is the same thing turned
/// sideways for the shop. A tap on a slot selects that level, a slow or short drag snaps back to
/// the nearest page, and a fling scrolls by as many pages as its speed gives.
/// </summary>
public class LevelScreenSlider : MonoBehaviour
{
	/// <summary>
	/// Pages sit 16 units apart in levelScroll's local y; a page holds 8 slots.
	/// </summary>
	public static readonly float PAGE_HEIGHT = 16f;
	public static readonly int SLOTS_ON_PAGE = 8;
	
	public List<BroadcastCollider>		broadcastCollider;
	public LevelMenu					levelMenu;
	public BroadcastCollider[]			backCollider;
	bool								startDragging = false;
	public bool							dragging = false;
	bool								buttonDown = false;
	float								delta;
	float								lastDelta;
	bool								moved = false;
	float								startPosition;
	float								startTouch;
	float								sliderMin;
	float								sliderMax;
	int									pageLimit;
	
	int									slideCountMax = 0;
	int									slideCount = 0;
	float[]								slideSpeed = new float[4];
	
	float								topMargin;
	float								bottomMargin;
	
	float								avgSpeed;
	
	/// <summary>
	/// Called by LevelMenu each time it has made a new set of slots.
	/// </summary>
	public void Initialize()
	{
		broadcastCollider = new List<BroadcastCollider>();
		for( int i=0; i<levelMenu.levelList.Count; i++)
		{
			broadcastCollider.Add( levelMenu.levelList[i].broadcastCollider);
			broadcastCollider[i].Input += new BroadcastCollider.InputEventHandler( HandleInput);
			broadcastCollider[i].DragInput += new BroadcastCollider.DragInputEventHandler( HandleDrag);
		}
		
		// The back colliders outlive the slots, so their old handlers are taken off first.
		for( int i=0; i<backCollider.Length; i++)
		{
			backCollider[i].Input -= new BroadcastCollider.InputEventHandler( HandleInput);
			backCollider[i].DragInput -= new BroadcastCollider.DragInputEventHandler( HandleDrag);
			backCollider[i].Input += new BroadcastCollider.InputEventHandler( HandleInput);
			backCollider[i].DragInput += new BroadcastCollider.DragInputEventHandler( HandleDrag);
			broadcastCollider.Add( backCollider[i]);
		}
		
		// Page 0 rests at y 0 and the last page at 16 per page further up.
		pageLimit = levelMenu.levelsLimit/SLOTS_ON_PAGE - 1;
		sliderMin = 0;
		sliderMax = PAGE_HEIGHT*pageLimit;
		
		// An arrow shows once the slider is half a page away from that end.
		topMargin = sliderMin+(PAGE_HEIGHT / 2f);
		bottomMargin = sliderMax-(PAGE_HEIGHT / 2f);
		
		startDragging = false;
		dragging = false;
		buttonDown = false;
	}
	
	void HandleInput( InputPhase inputPhase, BroadcastCollider broadcastCollider)
	{
		if( inputPhase == InputPhase.InputBegan)
		{
			startDragging = true;
			dragging = false;
			buttonDown = true;
		}
		
		if( inputPhase == InputPhase.InputEnded && buttonDown)
		{
			// Slot colliders come first and back colliders after them, so an index below the slot
			// count is the slot's index.
			int id = this.broadcastCollider.IndexOf( broadcastCollider);
			
			buttonDown = false;
			if( !moved)
			{
				if( id < this.broadcastCollider.Count-backCollider.Length)
				{
					levelMenu.LevelSelected( id);
				}
			}
			else
			{
				Direction direction = SlideDirection();
				if( direction == Direction.None)
				{
					levelMenu.SetDestinationPosition();
				}
				else
				{
					levelMenu.SetPageId();
					// The average speed divided by 40 gives the pages to jump; the scroll clamps it
					// to at least 1.
					if( direction == Direction.Up)
					{
						levelMenu.ScrollUp( Mathf.RoundToInt( avgSpeed/40f));
					}
					if( direction == Direction.Down)
					{
						levelMenu.ScrollDown( Mathf.RoundToInt( avgSpeed/40f));
					}
				}
			}
			dragging = false;
		}
	}
	
	void HandleDrag( Vector3 position)
	{
		if( startDragging)
		{
			// The first drag event after InputBegan marks where this touch started.
			startPosition = levelMenu.levelScroll.localPosition.y;
			startTouch = position.y;
			delta = 0;
			lastDelta = 0;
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
			delta = position.y-startTouch;
			
			// Ring buffer of the last 4 frame speeds; slideCountMax becomes 4 once it wraps.
			slideSpeed[slideCount] = (delta-lastDelta)/Time.deltaTime;
			slideCount ++;
			if( slideCount == 4)
			{
				slideCount = 0;
				slideCountMax = 4;
			}
			lastDelta = delta;
			
			// Small finger jitter still counts as a tap.
			if( Mathf.Abs( startPosition - levelMenu.levelScroll.localPosition.y) > 0.1f)
			{
				moved = true;
			}
		}
	}
	
	void LateUpdate()
	{
		if( dragging)
		{
			Transform levelScroll = levelMenu.levelScroll;
			
			// Eases toward the finger, kept inside the page range.
			float slider = Mathf.Lerp( levelScroll.localPosition.y, startPosition+delta, Time.deltaTime*12);
			slider = Mathf.Clamp( slider, sliderMin, sliderMax);
			levelScroll.localPosition = new Vector3( levelScroll.localPosition.x, slider, levelScroll.localPosition.z);
			
			levelMenu.ArrowVisible( LevelMenu.Buttons.Up, slider > topMargin);
			levelMenu.ArrowVisible( LevelMenu.Buttons.Down, slider < bottomMargin);
		}
	}
	
	Direction SlideDirection()
	{
		float end = startPosition+delta;
		
		// A drag shorter than 4 frames has filled only slideCount entries.
		if( slideCountMax == 0)
		{
			slideCountMax = slideCount;
		}
		for( int i=0; i<slideCountMax; i++)
		{
			avgSpeed += Mathf.Abs(slideSpeed[i]);
		}
		avgSpeed /= slideCountMax;
		
		// A slow or tiny drag snaps back to the nearest page instead of paging.
		if( avgSpeed < 20 || Mathf.Abs(startPosition - end) < 0.05f)
		{
			return Direction.None;
		}
		
		// Dragging up brings the later pages in, so it scrolls Down the list.
		if( startPosition < end && levelMenu.PageId < pageLimit)
		{
			return Direction.Down;
		}
		else if( startPosition > end && levelMenu.PageId > 0)
		{
			return Direction.Up;
		}
		return Direction.None;
	}
}
