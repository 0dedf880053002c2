using UnityEngine;

/// <summary>
/// Runs in edit mode as well, so Awake and the sprite lookup also happen in the editor.
/// </summary>
[ExecuteInEditMode]
//Class to make the creation of swipe movements easier
public class FPLUISwipe : FPLUIComponent
{
	//Used to detect if the component is pressed by clicking its BELVONIASprite (assigned above)
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	//Used to block checking the press when the user is already clicking
	protected bool _isPressed;
	
	//Used to avoid checking FPLUISwipe.CheckSwipe () all the time
	private bool _startSwipe;
	//Position where the user started to swap
	private Vector3 _swipeStartPosition;

	//The minimal distance that the user has to move to register as a swipe
	public float swipeDistance;
	
	//In which axis to check for swipe movements
	public SwipeAxes swipeAxis;
		
	//Delegate to register a method to be called when this component is swiped
	private OnSwipeDeletage _onSwipe;

	//Same contract that on all delegates, a simple void function with a FPLUISwipe parameter
	public delegate void OnSwipeDeletage(FPLUISwipe sender);

	//Avilable swipe axes	
	public enum SwipeAxes { Horizontal, Vertical, Both };
	
	public OnSwipeDeletage OnSwipe 
	{
		get 
		{
			return _onSwipe;
		}
		set 
		{
			_onSwipe = value;
		}
	}
	
	//BELVONIASprite that will be checked for clicks
	public BELVONIASprite Sprite 
	{
		get 
		{
			return _sprite;
		}
		set 
		{
			_sprite = value;
		}
	}

	//Awake is called when the script instance is being loaded.
	protected virtual void Awake()
	{
		//Automatically asigns a BELVONIASprite if no one is asigned by the user			
		if(!_sprite)
		{
			// Used only when no sprite was set in the inspector; if the object has no BELVONIASprite
			// either, the update loop does nothing.
			_sprite = GetComponent <BELVONIASprite> ();
		}
	}
	
	//This method needs to be called each frame, this is where the hit test happens
	public override void OnComponentUpdate()
	{
		//Only perform any action if the compont is not disabled and the belvonia sprite exists
		base.OnComponentUpdate ();
		if(!IsDisable && _sprite)
		{
			if(!_isPressed)//if not pressed
			{
				// A press counts only when it starts on the sprite; a button held down and dragged
				// onto the sprite does not start a swipe here.
				_isPressed = Input.GetMouseButton(0) && _sprite.HitTest(Input.mousePosition);
				//if clicked and is not in a swipe, exe Activate() to disable all compoents (buttons, etc)
				if (_isPressed && !_startSwipe)
				{
					_startSwipe = true;
					_swipeStartPosition = Input.mousePosition;
					// Activate is called once when a swipe starts, and ResetSwipe balances it with
					// Deactivate whether the swipe succeeds or fails.
					Activate();
				}
				
			}else//if pressed
			{
				//when the mouse button is released
				_isPressed = !Input.GetMouseButtonUp(0);
				
				if(!_isPressed)
				{
					//if the user released and the swipe was in progress, check swipe movement
					if(_startSwipe)
					{
						//if swipe detected
						if(CheckSwipe (Input.mousePosition))
						{
							OnSwipeEvent ();
						}
						else //if swipe not detected
						{
							ResetSwipe ();
						}
						// Cleared after the check, so the next press on the sprite starts a new
						// swipe from a new start position.
						_startSwipe = false;
					}
				}else{
					//if the mouse is still pressed and swipe motion is in progress
					if(_startSwipe)
					{
						//if the mouse go out of the button area, inmediatly check swipe movement
						if(! _sprite.HitTest(Input.mousePosition))
						{
							// The swipe is judged the moment the pointer leaves the sprite, so a
							// long drag ends at the edge of the sprite instead of at release.
							if(CheckSwipe (Input.mousePosition))
							{
								OnSwipeEvent();
							}
							else
							{
								ResetSwipe ();
							}
							_startSwipe = false;
						}
					}else{//if the swipe was reseted (the pointer goes out the button area), register a new swipe motion when the pointer enter the button areas
						
						// Starts a new swipe from the point where the pointer comes back onto the
						// sprite while the button is still held.
						if(_sprite.HitTest(Input.mousePosition))
						{
							_startSwipe = true;
							_swipeStartPosition = Input.mousePosition;
						}
					}
				}
			}
		}
	}
	
	//this method is called if FPLUISwipe.CheckSwipe (Vector3) immediately to tell the user that the swipe was completed
	protected virtual void OnSwipeEvent()
	{
		if(_onSwipe != null)
		{
			_onSwipe(this);
		}
		
		// Reset runs after the handler, so Deactivate happens after the handler has run.
		ResetSwipe ();
	}
	
	//Check if the movement was in the asigned direction and the distance asigned is reached
	protected virtual bool CheckSwipe(Vector3 pLastSwipePosition)
	{
		float lDistance = 0;
		float counterDistance = 0;
		bool completeSwipe = false;
		
		switch (swipeAxis)
		{
			case SwipeAxes.Horizontal:
				lDistance = Mathf.Abs(_swipeStartPosition.x - pLastSwipePosition.x);
				counterDistance = Mathf.Abs (_swipeStartPosition.y - pLastSwipePosition.y);
				Debug.Log("Distance: " + lDistance);
				// For a horizontal swipe, vertical drift must stay under 60% of swipeDistance; for
				// example, with swipeDistance 100, a move of 120 across and 70 down is rejected.
				if(lDistance > swipeDistance && counterDistance < swipeDistance * 0.6f)
				{
					completeSwipe = true;
				}
				break;
			case SwipeAxes.Vertical:
				lDistance = Mathf.Abs(_swipeStartPosition.y - pLastSwipePosition.y);
				counterDistance = Mathf.Abs (_swipeStartPosition.x - pLastSwipePosition.x);
				// The vertical case has no drift limit, so counterDistance is computed but never
				// used.
				if(lDistance > swipeDistance)
				{
					completeSwipe = true;
				}
				break;
				
			case SwipeAxes.Both:
				lDistance = Vector3.Distance(_swipeStartPosition, pLastSwipePosition);
				// counterDistance is still 0 in this case, so only the straight-line distance
				// decides.
				if(lDistance > swipeDistance && counterDistance < swipeDistance * 0.6f)
				{
					completeSwipe = true;
				}
				break;
		}
		return completeSwipe;
	}
	
	//Reset the swipe (called when you can't take more swipe motions in this iteration)
	protected virtual void ResetSwipe()
	{
		_isPressed = false;
		Deactivate ();
	}
}
