/*
 * Steers from a finger dragged along a slider track. The button's horizontal place sets the
 * steering side and strength, and the button snaps back when the drag ends. Nothing responds until
 * both reset positions have been assigned. _controlsAdded keeps EnableSlider and ActivateControls
 * from attaching the drag handlers twice. In arcade or tap-trigger mode, a separate touch on the
 * boost button starts the selected boost, and lifting that finger stops it.
 */
using UnityEngine;

public class Slider :  ControlScheme {

	public static float SLIDE_STEER_POWER =  45.0f;
	
	private const float HORIZONTAL_OFFSET = 0.12f;

	private bool _controlsAdded = false;
	/// <summary>
	/// -1 means no finger is dragging. Only this finger's moves and drag end are followed.
	/// </summary>
	private int _dragFingerIndex = -1;
	
	private bool _isDragging = false;
	
	private bool _visualButtonInitialStateHasBeenSet = false;
	private Vector3 _visualButtonResetPosition; 
	/// <summary>
	/// Setting either reset position marks it as set, and both must be set before any handler acts.
	/// </summary>
	public Vector3  LogicButtonResetPosition
	{
		get{ return _logicButtonResetPosition;}
		set{ _logicButtonInitialStateHasBeenSet = true;
				_logicButtonResetPosition = value; }
	}
	
	public Vector3  VisualButtonResetPosition
	{
		get{ return _visualButtonResetPosition;}
		set{ _visualButtonInitialStateHasBeenSet = true;
				_visualButtonResetPosition = value; }
	} 
	
	private bool _logicButtonInitialStateHasBeenSet = false;
	private Vector3 _logicButtonResetPosition;
	
	private float   _maxValue;
	private float   _minValue;
	
	private bool _isOnDeadZone = false;
	
	
	public BELVONIASprite logicBackground;
	public BELVONIASprite visualButton;
	public BELVONIASprite logicButton;
	public BELVONIASprite deadZone;
	
	public BELVONIASprite boostButton;
	
	
	// Use this for initialization
	void Start () 
	{
		// Track limits in the button's local x, used by GetMultiplier. Both stay zero until Start
		// runs.
		_maxValue = 0.52f;
		_minValue = 0.10f;	
	}
	
	public void FingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		if(SliderInitialStateHasBeenSet())
		{
			if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE || tapTriggerMechanic)
		    {
				// Only a touch outside the slider track counts as a boost press.
				if(!IsOnSliderArea(fingerPos) && boostButton.HitTest(fingerPos))
		    	{
		    		_powerButtonPressed = true;
			    	_powerButtonFingerIndex = fingerIndex;
			    	if(selectedBoost)
						selectedBoost.ActivatePower();	
		    	}
		    }
		}
	}
	
	public void FingerGesturesOnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(SliderInitialStateHasBeenSet())
		{
			if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE || tapTriggerMechanic)
		    {
		    	if(_powerButtonPressed &&
		    	   fingerIndex == _powerButtonFingerIndex)
		    	{
		    		_powerButtonFingerIndex = -1;
		    		_powerButtonPressed = false;
		    		
		    		if(selectedBoost)
						selectedBoost.DeactivatePower();			    	
		    	}
		    }
		}
	}
	
	void FingerGesturesOnFingerDragBegin (int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{	
		if(SliderInitialStateHasBeenSet())
		{
			
			// Any drag start during the steering tutorial step resumes time and moves the tutorial
			// on, even a drag outside the track.
			if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.STEER_STEP )
			{
				TutorialManager.Singleton.StopGestureAnimation();
				Time.timeScale = 1.0f;
				TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.CRATE_STEP;
			}
			
			
			// The drag is claimed only if it began on the track.
			if(logicBackground.HitTest(startPos))
			{
				_dragFingerIndex = fingerIndex;
				_isDragging = true;
				MoveSlider(fingerPos);
			}
		}
	}
	
	void FingerGesturesOnFingerDragMove (int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if(SliderInitialStateHasBeenSet() && fingerIndex == _dragFingerIndex)
		{
			MoveSlider(fingerPos);	
		}
	}
	
	void MoveSlider(Vector2 fingerPos)
	{
		
		// Points off the track are ignored, so the button stays where it last was while the finger
		// is outside.
		if(SliderInitialStateHasBeenSet() && logicBackground.HitTest(fingerPos))
		{
		 	float xPosition = Camera.main.ScreenToWorldPoint(fingerPos).x;

			
			visualButton.transform.position = new Vector3(xPosition, visualButton.transform.position.y, visualButton.transform.position.z);
			logicButton.transform.position = new Vector3(xPosition, logicButton.transform.position.y, logicButton.transform.position.z);
	
			GetMultiplier();
			// Inside the dead zone steering is off. Outside it, the sign of the button's local x
			// picks left (-1) or right (1).
			if(!deadZone.HitTest(fingerPos))
			{
				_isOnDeadZone = false;   
				if(logicButton.transform.localPosition.x < 0)
				{
					_orientation = -1;
				}
				else if(logicButton.transform.localPosition.x > 0)
				{
					_orientation = 1;
				} else
				{
				    _orientation = 0;
				}
			}else
			{	
				_isOnDeadZone = true;
				_orientation = 0;
			}
		}
	}
	
	void FingerGesturesOnFingerDragEnd (int fingerIndex, Vector2 fingerPos)
	{
		
		if(SliderInitialStateHasBeenSet() && fingerIndex == _dragFingerIndex)
		{
			_orientation =0;
			_dragFingerIndex = -1;
			_isDragging = false;
			
			visualButton.transform.position = VisualButtonResetPosition;
			logicButton.transform.position = LogicButtonResetPosition;
	    } 
	}
	
	public bool IsOnSliderArea(Vector3 pPos)
	{
		return	logicBackground.HitTest(pPos);
	}
	
	public override float GetOrientation ()
	{
		return  _orientation;
	}
	
	public override float GetMultiplier ()
	{
		float lMoveSlider = 0;
		if(_isDragging && !_isOnDeadZone)
		{
			// Example: local x 0.40 gives |0.28| - 0.10 = 0.18; divided by 0.42 that is about
			// 0.43, and times 45 about 19.3. Local x -0.30 gives (0.42 - 0.10) / 0.42, about 0.76,
			// and times 45 about 34.3.
			lMoveSlider = Mathf.Abs((Mathf.Abs(logicButton.transform.localPosition.x - HORIZONTAL_OFFSET) - _minValue)/(_maxValue-_minValue)) * SLIDE_STEER_POWER;
		}
		return lMoveSlider;
	}
	
	public override float GetBasicMultiplier ()
	{
		// Example: local x -0.26 gives 0.5.
		return Mathf.Abs(logicButton.transform.localPosition.x / (_maxValue));
	}
	     
	public override bool IsSteeringLeft ()
	{
		return GetOrientation() == -1;
	}
	
	public override bool IsSteeringRight ()
	{
		return GetOrientation() == 1;
	}
	
	/// <summary>
	/// Attaches the drag handlers and records that, so a later ActivateControls does not add them
	/// again. A C# event runs a handler once for each subscription.
	/// </summary>
	public void EnableSlider()
	{
		_isOnDeadZone = false;
		
		FingerGestures.OnFingerDragBegin +=FingerGesturesOnFingerDragBegin;
		FingerGestures.OnFingerDragMove +=FingerGesturesOnFingerDragMove;
		FingerGestures.OnFingerDragEnd +=FingerGesturesOnFingerDragEnd;
		
	 	_controlsAdded = true;
	}
	
	public override void ActivateControls()
	{
		_isOnDeadZone = false;
		if(!_controlsAdded)
		{
			FingerGestures.OnFingerDragBegin +=FingerGesturesOnFingerDragBegin;
			FingerGestures.OnFingerDragMove +=FingerGesturesOnFingerDragMove;
			FingerGestures.OnFingerDragEnd +=FingerGesturesOnFingerDragEnd;
		}
		// Finger down and finger up are attached on every call.
		FingerGestures.OnFingerDown +=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp +=FingerGesturesOnFingerUp;
	}
	
	public override void DeactivateControls()
	{
		// Clearing the flag lets the next ActivateControls attach the drag handlers again.
		_controlsAdded = false;
		FingerGestures.OnFingerDragBegin -=FingerGesturesOnFingerDragBegin;
		FingerGestures.OnFingerDragMove -=FingerGesturesOnFingerDragMove;
		FingerGestures.OnFingerDragEnd -=FingerGesturesOnFingerDragEnd;
		FingerGestures.OnFingerDown -=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp -=FingerGesturesOnFingerUp;
	}
	
	bool SliderInitialStateHasBeenSet()
	{
		return _logicButtonInitialStateHasBeenSet && _visualButtonInitialStateHasBeenSet;
	}
	
}
