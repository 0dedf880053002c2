using UnityEngine;

public class FPLUISmoothScrollPanel : FPLUIScrollPanel
{
	
	protected bool _shouldKeepMovingScroll;
	
	protected float _firstTimeMouseDownTime;
	protected Vector3 _firstTimeMouseDownPosition;
	protected Vector3 _velocity;
	protected Vector3 Velocity
	{
		get
		{
			return _velocity;
		}
		set
		{
			//set the maximum velocity of the scrolling, if the value set in greater than the maximum velocity, set to the max velocity
			//the velocity can't be greater than the MAXIMUM_VELOCITY constant
			if(value.magnitude > MAXIMUM_VELOCITY)
			{
				// The direction is kept but the length is capped at 5; for example, (6,8) becomes
				// (3,4).
				_velocity = value.normalized * MAXIMUM_VELOCITY;
			}else{
				_velocity = value;
			}
		}
	}
	
	//becareful if you change this value
	protected const float MAXIMUM_VELOCITY = 5;
	
	//This is a percentage, 20%, 0.2
	protected const float MAXIMUM_OVERFLOW_FOR_DRAGGING = 0.2f;
	
	protected bool _applyBreaks = false;
	protected bool _firstTimeMouseDown = true;
	//screen to units		
	protected const float VELOCITY_REDUCE_DISTANCE = 0.05f;
	protected const float VELOCITY_AFTER_REDUCE_DISTANCE = 0.5f;
	protected const float MINIMUM_VELOCITY_MAGNITUDE = 0.008f ;
	
	protected const float MAXIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING = 1.2f;
	protected const float MINIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING = 0.5f;
	
	protected const float MINIMUM_ALLOWED_BOUNCE_VELOCITY_MAGNITUDE = 1.1f;
	protected const float LERP_TIME_CONSTANT = 0.08f;
	protected const float LERP_ACCELERATED_TIME_CONSTANT = 0.3f;
	
	protected bool _returnScrollToNormalPosition = false;
	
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
					if(Input.GetMouseButtonUp (0))
					{
						_firstTimeMouseDown = true;
						//All other components can be interacted (not disabled anymore), and set drag to false (hit test again at next drag, to check if finger still pressed)
						
						//Calculate the velocity in that direction
						
						Velocity = (FPLUIUtils.GetMousePosition() - (Vector2)_firstTimeMouseDownPosition) / (Time.time - _firstTimeMouseDownTime);
						
						// Cleared on every release, so the check below always unblocks the other
						// components.
						_returnScrollToNormalPosition = false;
						_shouldKeepMovingScroll = true;
						
						_isDragging = false;
						
						//If the panel should move to its normal position, there's not interactions allowed
						if(!_returnScrollToNormalPosition)
						{
							FPLUIComponent.AreAllComponentsDisabled = false;
							Deactivate ();
						}
					}
				}else
				{
					//check for mouse press and hit test on the hit area of the scroll panel
					if(Input.GetMouseButton(0) && _hitArea.HitTest(Input.mousePosition))
					{
						//If the finger is pressed inside the hitArea, this is a drag.
						_isDragging = true;
						_applyBreaks = false;
						 //set the last position of the mouse to know how "far" the user swipe
						_lastMousePosition = FPLUIUtils.GetMousePosition();
						
						// The first press of a gesture records the start time and position; a
						// later press only does so after a release has set _firstTimeMouseDown
						// back to true.
						if(_firstTimeMouseDown)
						{
							_shouldKeepMovingScroll = false;
							_firstTimeMouseDown = false;
							
							//keep the time of the first time mouse down
							_firstTimeMouseDownTime = Time.time;
							_firstTimeMouseDownPosition = _lastMousePosition;
							
						}
					}
				}
					
				Vector2 mousePosition = FPLUIUtils.GetMousePosition ();
				float newOffset = _scrollingOffset;
			
				if(_shouldKeepMovingScroll || _isDragging || _returnScrollToNormalPosition)
				{
					if(_returnScrollToNormalPosition)
					{
						newOffset = HandleReturnScrollToNormalPosition ();
					}else if(_isDragging)
					{
						// Here the offset moves the same way as the pointer, which is the opposite
						// sign from the base panel's drag handling.
						newOffset = HandleDragMovement (mousePosition);
						
					}else{
						newOffset = HandleNoDragMovement ();
					}
						SetScrollingOffset(newOffset);
				
				}
				//Store the last mouse position for reference (this function is called multiple times), for example, when you drag the mouse but don't move
				_lastMousePosition = mousePosition;
			}
		}
	}
	
	
	protected float HandleReturnScrollToNormalPosition()
	{
		float newOffset = _scrollingOffset;
		
		//if it's out of bounds
		if(IsScrollOffSetOutOfBounds (newOffset))
		{
			//change the velocity
			if(Mathf.Abs (newOffset) < VELOCITY_REDUCE_DISTANCE || Mathf.Abs (newOffset - GetScrollingSize()) < VELOCITY_REDUCE_DISTANCE)
			{
				//If we are near to the normal position, decrease the velocity to the always needed to return to the normal position (0.5)
				Velocity = _velocity.normalized * VELOCITY_AFTER_REDUCE_DISTANCE;	
				
			}else if(_velocity.magnitude <= MINIMUM_ALLOWED_BOUNCE_VELOCITY_MAGNITUDE)
			{
				//If the velocity magnitude is lower than the bounce velocity, assign the minimal velocity needed for returning to the normal position (1.1)
				Velocity = _velocity.normalized * MINIMUM_ALLOWED_BOUNCE_VELOCITY_MAGNITUDE;
			}else
			{
				//else, decrease the velocity slowly using linear interpolation between the current velocity and 0
				Velocity = Vector3.Lerp(_velocity, Vector3.zero, LERP_TIME_CONSTANT);
			}
			
			// Frame-rate independent: with a speed of 1.1 at 60 fps, each frame moves about 0.018.
			Vector2 velocityOffset = _velocity * Time.deltaTime;

			//move the scroll according to the velocity
			newOffset =  _scrollingOffset + (orientation == Orientation.Vertical?velocityOffset.y:velocityOffset.x);					
			
		}
		else
		{
			//when it's at normal position
			newOffset = MoveScrollToClosestInitialState (newOffset);
			
			//The velocity is not used anymore
			_returnScrollToNormalPosition = false;
		}

		return newOffset;
	}
	
	protected float HandleDragMovement(Vector2 pMousePosition)
	{
		//Block any other component to be pressed while the drag action is active, only this component will be affected. When the whole drag is finished, all the components will be interacted again
		FPLUIComponent.AreAllComponentsDisabled = true;
		Activate();
		
		//Get the distance in X or Y moved since last FixedUpdate
		Vector2 mouseOffset = pMousePosition - _lastMousePosition;
		//Add the distance with the current offset, (use the mouse object depending on the orientation (vertical or horizontal) for scrolling
		float newOffset = _scrollingOffset + (orientation == Orientation.Vertical? mouseOffset.y:mouseOffset.x);
		
		//when the element is at normal position and mouse down, let it go only 20%
		//(the offsets run from 0 up to the scrolling size, or down to it for a horizontal panel)
		float lowestOffset = orientation == Orientation.Vertical?0:GetScrollingSize();
		float highestOffset = orientation == Orientation.Vertical?GetScrollingSize():0;
		if(newOffset <= lowestOffset - MAXIMUM_OVERFLOW_FOR_DRAGGING)
		{
			newOffset = lowestOffset - MAXIMUM_OVERFLOW_FOR_DRAGGING;
		}else if(newOffset >= highestOffset + MAXIMUM_OVERFLOW_FOR_DRAGGING)
		{
			newOffset = highestOffset + MAXIMUM_OVERFLOW_FOR_DRAGGING;
		}
		
		//get the velocity for when the mouse gets released
		Velocity = mouseOffset / Time.deltaTime;
		
		//if the velocity is greater than a predefined maximum, equal to the maximum
		Velocity = _velocity.magnitude > MAXIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING?_velocity.normalized * MAXIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING:_velocity;
		
		return newOffset;
	}
	
	protected float HandleNoDragMovement()
	{
		//slowly decrease the Velocity, linear interpolate from current velocity to 0
		//LERP_TIME_CONSTANT is 0.08 normal -- is 0.3 when reaching borders
		Velocity = Vector3.Lerp(_velocity, Vector3.zero, _applyBreaks?LERP_ACCELERATED_TIME_CONSTANT : LERP_TIME_CONSTANT);
			
		if(_applyBreaks)
		{
			// With braking on, the glide stops at a speed of 0.5, not at 0.008, so the reversed
			// bounce starts at a consistent speed.
			_shouldKeepMovingScroll = _velocity.magnitude > VELOCITY_AFTER_REDUCE_DISTANCE;
		}else
		{
			_shouldKeepMovingScroll = _velocity.magnitude > MINIMUM_VELOCITY_MAGNITUDE;
		}
		//if it shouldn't scroll anymore and the apply brakes are on, revert the velocity
		if(!_shouldKeepMovingScroll && _applyBreaks)
		{
			_applyBreaks = false;
			_returnScrollToNormalPosition = true;
			//Make the scroll go to normal position (bounce)
			Velocity = _velocity.normalized * -1 * VELOCITY_AFTER_REDUCE_DISTANCE;
		}	
		
		
		Vector2 velocityOffset = _velocity * Time.deltaTime;

		//move the scroll according to the velocity
		float newOffset =  _scrollingOffset + (orientation == Orientation.Vertical?velocityOffset.y:velocityOffset.x);
		
		//If the offset is out of bounds (top, etc) and the apply brakes attributes is false, set the velocity to the maximum allowed by maximum (because there's not drag movements, so the velocity is not limited at border hitting)
		if(IsScrollOffSetOutOfBounds (newOffset) && !_applyBreaks)
		{
			Velocity = _velocity.magnitude > MAXIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING?_velocity.normalized * MAXIMUM_ALLOWED_VELOCITY_BEFORE_BOUNCING:_velocity;
			_applyBreaks = true;
		}
		
		return newOffset;
	}
	
	//check if the offset in in bounds of not, depending on orientation
	protected bool IsScrollOffSetOutOfBounds(float pScrollOffset)
	{
		// The horizontal range is negative: horizontal offsets are valid from the scrolling size
		// up to 0.
		return  (orientation == Orientation.Vertical && (pScrollOffset < 0 || pScrollOffset > GetScrollingSize())) 
				|| (orientation == Orientation.Horizontal && (pScrollOffset > 0 || pScrollOffset < GetScrollingSize()));
	}
	
	//Move the scroll to the closest void position (GetScrollingSize() or 0)
	protected float MoveScrollToClosestInitialState(float pScrollOffset)
	{
		// Compares distance to 0 with distance to the far end; a tie goes to the far end.
		if(Mathf.Abs (pScrollOffset) < Mathf.Abs (GetScrollingSize() - pScrollOffset))
		{
			pScrollOffset = 0;
		}else
		{
			pScrollOffset = GetScrollingSize ();
		}
		return pScrollOffset;
	}
}
