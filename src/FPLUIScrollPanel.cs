using UnityEngine;
using System.Collections.Generic;

//Base class that implements a list of UI components, each child of this class will be managed using this class.
//Each FPLUIScrollItem has a BELVONIASprite named hit_area child of itself, this object will be used to know the size of the FPLUIScrollItem
[ExecuteInEditMode]
public class FPLUIScrollPanel : FPLUIComponent, FPLIHorizontalScrollable, FPLIVerticalScrollable
{
	//Name of the child object that holds the sprite that will be used to know the size of each FPLUIScrollItem (see belvonia_hit_area.prefab)
	protected const string HIT_AREA_SPRITE_NAME = "hit_area";
	
	//Distance between each FPLUIScrollItem
	public float itemsDistance;
	//Direction of the movememt of the list of items
	public Orientation orientation;
	//Should be true when the children changed their size each frame
	public bool _updateEachFrame;
	
	//Hit Area of this scrollpanel (will be used to limit the visible area of the FPLUIScrollItems -if they are not visible, it will deactivate each FPLUIScrollItem that is outside this sprite area-)
	[SerializeField]
	protected BELVONIASprite _hitArea;
	
	//Used for scrolling the items
	protected float _scrollingOffset;
	
	//The size of the total content
	protected float _contentSize;
	
	//Last position of the mouse
	protected Vector2 _lastMousePosition;
	
	//Used to check if the user is dragging the panel or not
	protected bool _isDragging;
	
	//If true: The pointer can scroll the FPLUIScrollItems, if false: The pointer can't scroll the contents, only the api can do it
	public bool isDraggable = true;

	/// <summary>
	/// The scroll direction also flips the sign of the offset: vertical offsets go from 0 up to a
	/// positive size, while horizontal offsets go from 0 down to a negative size.
	/// </summary>
	public enum Orientation { Vertical, Horizontal };
	
	//All the items to be scrolled
	[SerializeField]
	protected List<FPLUIScrollItem> _scrollItems = new List<FPLUIScrollItem>();
	//Get/Set for _scrollItems when seting the value, all the children (no the new ones) of the list will be Destroyed
	public List<FPLUIScrollItem> ScrollItems 
	{
		get 
		{
			return _scrollItems;
		}
		set 
		{
			//this check is for avoid removing objects that are in the new list
			foreach (FPLUIScrollItem presentItem in _scrollItems) 
			{
				// Items that are also in the new list are kept, so the same list can be passed in
				// again without its items being destroyed.
				if(!value.Contains(presentItem))
				{
					Destroy(presentItem.gameObject);
				}
			}
			// The new list is stored before Reset, so Reset lays out the new items.
			_scrollItems = value;
			//Reset the position of the scroll
			Reset ();
		}
	}
	
	//Get/Set for the percentage scrolled, this can return more than 100 or less than 0, but it's function only in that values			
	public float ScrollPercentage 
	{
		//_scrollingOffset / GetScrollingSize = percentage
		get 
		{
			// The scrollable size is 0 when the content fits the panel, so this divides by zero;
			// it gives NaN at offset 0, or infinity.
			return _scrollingOffset/GetScrollingSize();
		}
		//This set the scrollingOffset using a percentage parameter
		set 
		{
			//Only scrollable panels can set the scroll percentage
			if(HasContentToScroll)
			{
				//set the _scrollingOffset using the size of the scrollarea and the percentage asigned
				float offset = GetScrollingSize() * value;
				
				// SetScrollingOffset does not clamp, so percentages outside 0 to 1 place the
				// content past its ends.
				SetScrollingOffset(offset);
			}
		}
	}
	
	//Used for "IsDisable" property (override from base class)
	public override bool IsDisable 
	{
		get 
		{
			//check if all components are disabled or if it's this component
			return _isDisable || (FPLUIComponent._areAllComponentsDisabled && !ignoreAllComponentsDisable);
		}
		set 
		{
			_isDisable = value;
		}
	}
	
	//Check if this scrollpanel is horizontal
	public bool IsHorizontalScrollEnabled
	{
		get 
		{
			return orientation == Orientation.Horizontal;
		}
	}
	
	//Get/Set to the HorizontalScrollPercentage (implement from FPLIHorizontalScrollable) an alias for ScrollPercentage
	public float HorizontalScrollPercentage
	{
		get
		{
			return ScrollPercentage;
		}
		set
		{
			ScrollPercentage = value;
		}
	}
	
	
	//Check if this scrollpanel is vertical
	public bool IsVerticalScrollEnabled
	{
		get 
		{
			return orientation == Orientation.Vertical;
		}
	}
	
	//Get/Set to the VerticalScrollPercentage (implement from FPLIVerticalScrollable) an alias for ScrollPercentage
	public float VerticalScrollPercentage
	{
		get
		{
			return ScrollPercentage;
		}
		set
		{
			ScrollPercentage = value;
		}
	}
	
	//true if the whole content doesn't fit in the scroll panel
	public bool HasContentToScroll
	{
		get 
		{
			// Uses the current item positions; GetContentSize also switches every item it measures
			// on.
			return VisibleAreaSize() < GetContentSize();
		}
	}
	
	//Called at the first time this object is loaded
	private void Start()
	{
		//when the variable _hitArea has not a BELVONIASprite assigned, search for one in the child object named hit_area	
		if(!_hitArea)
		{
			var hitArea = transform.Find(HIT_AREA_SPRITE_NAME);
			if(hitArea)
			{
				_hitArea = hitArea.GetComponent<BELVONIASprite>();
			}
		}
		
		// Start runs after Awake in the same frame, so each item has already found its hit_area
		// before this first layout.
		Reset ();
	}
	
	//Reset the scroll panel
	public void Reset()
	{
		//just reset the scroll offset (but call via a function, because in the abstract sub-class this function need a little bit more of code)
		SetScrollingOffset(0);
	}
	
	//Main function that actually implements the scroll motion
	protected void SetScrollingOffset(float offset)
	{
		//only set the offset if there's any content to scroll
		//if there's not items to scroll, set to 0
		_scrollingOffset = HasContentToScroll?offset:0;
		// When there are no items, only the offset is cleared and nothing is laid out.
		if(_scrollItems.Count > 0)
		{
			//the ScrollItem to be used as reference in the first iteration of the loop (for scroll direction)
			FPLUIScrollItem firstScrollItem = _scrollItems[0];
			
			float childrenPosition;
			//find the first element position (top or left -depending on the orientation- with respect to this component)
			if(orientation == Orientation.Vertical)
			{
				// The first item's centre is placed half its height below the top of the hit area,
				// shifted by the offset. With the top at 2, a height of 1 and offset 0.5, the
				// centre is at 2 - 0.5 + 0.5 = 2.
				childrenPosition = GetMaxY() - firstScrollItem.GetWorldBounds().size.y/2 + _scrollingOffset;
				
			}else
			{
				// Horizontal layout starts half a width in from the left edge; a positive offset
				// moves items to the right.
				childrenPosition = GetMinX() + firstScrollItem.GetWorldBounds().size.x/2 + _scrollingOffset;
			}
			
			// maxY and minY hold X bounds when the panel is horizontal; the names do not change
			// with orientation.
			var maxY = orientation == Orientation.Vertical?GetMaxY():GetMaxX();
			var minY = orientation == Orientation.Vertical?GetMinY():GetMinX();
			
			//iterate on each scrollItem
			foreach (var item in _scrollItems)
			{
				//Set X an Y for the FPLUIScrollItem
				item.transform.position = orientation == Orientation.Vertical?
					new Vector3(_hitArea.gameObject.transform.position.x, childrenPosition, item.transform.position.z):
				    new Vector3(childrenPosition, transform.position.y, item.transform.position.z);
				
				//get the World Bounds of the scrollItem (including its children)
				Bounds itemWorldBounds = item.GetWorldBounds();
				
				// An item stays visible if any part of it overlaps the visible range; only items
				// that are fully outside are hidden.
				bool visible = orientation == Orientation.Vertical?itemWorldBounds.center.y + itemWorldBounds.size.y/2 > minY
					&& itemWorldBounds.center.y - itemWorldBounds.size.y/2 < maxY:
					itemWorldBounds.center.x + itemWorldBounds.size.x/2 > minY
					&& itemWorldBounds.center.x - itemWorldBounds.size.x/2 < maxY;
				
				item.IsVisible = visible;	
				
				//Substract the height/width of the item + the distance (itemsDistance) before processing the next item (the next item will be smaller y or x by this amount)
				childrenPosition += orientation == Orientation.Vertical? -(itemWorldBounds.size.y + itemsDistance): itemWorldBounds.size.x + itemsDistance;
			}
		}
	}
	
	//Get the whole scrolling size (the total amount of work to be done to scroll the whole content)
	protected float GetScrollingSize()
	{
		// Horizontal content is revealed by moving it left, so this size is negative there; this
		// matches the negative range of horizontal offsets.
		return orientation == Orientation.Vertical?GetContentSize() - VisibleAreaSize():VisibleAreaSize() - GetContentSize();
	}
	
	//Get the size of the visible area (usually the height of the "FPLUIScrollPanel.hit_area (BELVONIASprite)")
	protected float VisibleAreaSize()
	{
		return orientation == Orientation.Vertical?GetMaxY()-GetMinY():GetMaxX()-GetMinX();
	}
	
	//Get the size of the content relative of the _scrollingOffset and: the first element position (top or left) AND the last element position (bottom or right)
	protected float GetContentSize()
	{
		if(_scrollItems.Count > 0)
		{
			// Only the first and last items are measured, so this assumes the list is already laid
			// out in order with the first item at the top or left.
			Bounds firstItem = _scrollItems[0].GetWorldBounds();
			Bounds lastItem = _scrollItems[_scrollItems.Count-1].GetWorldBounds();
				
			//only with first and last items is enough because all the items are contained by those 2
			return orientation == Orientation.Vertical?FPLUIUtils.GetMaxY(firstItem) - FPLUIUtils.GetMinY (lastItem):
															 FPLUIUtils.GetMaxX(lastItem) - FPLUIUtils.GetMinX (firstItem);
		}
		return 0;
	}
	
	//helper functions to get each side of the rectangle (useful when you need one measure only, this will get the hit_area (BELVONIASprite) bound, and will get the max/min X or Y depeding on the function
	
	// X Right (Max X)
	protected float GetMaxX()
	{
		// All four edges need _hitArea; until Start has found it, they throw.
		return FPLUIUtils.GetMaxX(_hitArea.GetWorldBounds());
	}
	
	// Y Top (Max Y)
	protected float GetMaxY()
	{
		return FPLUIUtils.GetMaxY(_hitArea.GetWorldBounds());
	}
	
	// X Left (Min X)
	protected float GetMinX()
	{
		return FPLUIUtils.GetMinX(_hitArea.GetWorldBounds());
	}
	
	// Y Bottom (Min Y)
	protected float GetMinY()
	{
		return FPLUIUtils.GetMinY(_hitArea.GetWorldBounds());
	}
	
	//Called each frame
	protected override void FixedUpdate ()
	{
		// Runs at the fixed time step, not once per frame, despite the name _updateEachFrame.
		base.FixedUpdate ();
		//If the scroll list has items that can grow/shrink, we need to scroll this list each iteration.
		if(_updateEachFrame)
		{
			//Call SetScrollingOffset which set the _scrollingOffset position only if the content is bigger than the visible area.
			SetScrollingOffset (_scrollingOffset);
		}
	}
	
	//This method needs to be called each frame to scroll the FPLUIScrollItems on dragging
	public override void OnComponentUpdate()
	{
		//If the scroll panel can be dragged
		if(isDraggable)
		{
			//If the scrollpanel is dragging(this frame or the last one) or it's not disabled and the belvonia sprite exists
			if(_isDragging || !IsDisable)
			{
				//If it's "in the middle" of a drag
				if(_isDragging)
				{
					//when the mouse button is released
					_isDragging = !Input.GetMouseButtonUp (0);
				
					if(!_isDragging)
					{
						//All other components can be interacted (not disabled anymore), and set drag to false (hit test again at next drag, to check if finger still pressed)
						FPLUIComponent.AreAllComponentsDisabled = false;
						// AreAllComponentsDisabled is turned off before this panel deactivates, so
						// a tap and a drag cannot both act on the same release.
						Deactivate ();
					}
				}else
				{
					//check for mouse press and hit test on the hit area of the scroll panel
					if(Input.GetMouseButton(0) && _hitArea.HitTest(Input.mousePosition))
					{
						//If the finger is pressed inside the hitArea, this is a drag.
						_isDragging = true;
						 //set the last position of the mouse to know how "far" the user swipe
						_lastMousePosition = FPLUIUtils.GetMousePosition();
					}
				}
			
				Vector2 mousePosition = FPLUIUtils.GetMousePosition ();
				
				// Other components are only blocked once the pointer actually moves, so a press
				// with no movement can still reach a button underneath.
				if(_isDragging && _lastMousePosition != mousePosition )
				{
					//Block any other component to be pressed while the drag action is active, only this component will be affected. When the whole drag is finished, all the components will be interacted again
					FPLUIComponent.AreAllComponentsDisabled = true;
					Activate();
				
					//Get the distance in X or Y moved since last FixedUpdate
					Vector2 mouseOffset = _lastMousePosition - mousePosition;
					//Add the distance with the current offset, (use the mouse object depending on the orientation (vertical or horizontal) for scrolling
					float newOffset = _scrollingOffset + (orientation == Orientation.Vertical? -mouseOffset.y:-mouseOffset.x);
					
					//If the scroll is vertical, limit the offset depending on the orientation
					if(orientation == Orientation.Vertical? newOffset < 0:newOffset > 0)
					//Don't let the scroll go further that the panel size (when the last element is visible)
					{
						newOffset = 0;
					}
				
					float scrollingSize = GetScrollingSize();
					
					// Clamps the far edge to the scrolling size (negative for horizontal panels); if
					// the content fits, the offset is then reset to 0 by SetScrollingOffset.
					if(orientation == Orientation.Vertical? newOffset > scrollingSize: newOffset < scrollingSize)
					{
						newOffset = scrollingSize;
					}
				
					SetScrollingOffset(newOffset);
				}
				//Store the last mouse position for reference (this function is called multiple times), for example, when you drag the mouse but don't move
				_lastMousePosition = mousePosition;
			}
		}
	}
		
	//Clear deletes all the items in _scrollItems
	public void ClearAll()
	{
		foreach (var item in _scrollItems) 
		{
			// Destroy is deferred to the end of the frame, so the objects still exist until then,
			// even though the list is cleared at once.
			Destroy(item.gameObject);	
		}
		
		_scrollItems.Clear ();
	}
	
}
