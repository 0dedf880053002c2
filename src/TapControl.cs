/*
 * Steers with two on-screen buttons. A finger on the left or right button sets the orientation to
 * -1 or 1 and tints the button, and lifting that same finger clears both. Each button records the
 * finger that pressed it, so releases by other fingers leave it alone. In arcade or tap-trigger
 * mode, a touch on the power-up button starts the selected boost, and lifting that finger stops
 * it. The handlers are attached only while the controls are active.
 */
using UnityEngine;

public class TapControl : ControlScheme {
	
	public static float TAP_STEER_POWER =  45.0f;

	public BELVONIASprite _steerLeftButton;  
	public BELVONIASprite _steerRightButton;
	
	public BELVONIASprite visualSteerLeft;
	public BELVONIASprite visualSteerRight;
	
	public FPLUIButton LeftSteerBtn;
	public FPLUIButton RightSteerBtn;
	
	private bool _rightDownButtonPressed = false;
	private bool _leftDownButtonPressed = false;

	private Color _originalLeftColor;
	private Color _originalRightColor;
	
	
	/// <summary>
	/// -1 means no finger holds that button.
	/// </summary>
	private int _leftDownButtonFingerIndex = -1;
	private int _rigthDownButtonFingerIndex = -1;
	
	/// <summary>
	/// Tint shown while a steer button is held. The captured original colours come back on release.
	/// </summary>
	private Color DEFAULT_PRESSED_COLOR = new Color(0.7f, 0.7f, 0.7f, 0.5f);

  
	public override void  ActivateControls(){
		FingerGestures.OnFingerDown +=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp +=FingerGesturesOnFingerUp;

		_controlsActivated = true;
		SetVisible(true);
		// Colours are captured on every activation; DeactivateControls has released a held button,
		// so neither shows the pressed tint here.
		_originalLeftColor = visualSteerLeft.Color;
		_originalRightColor = visualSteerRight.Color;
	}

	public override void DeactivateControls(){
		FingerGestures.OnFingerDown -=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp -=FingerGesturesOnFingerUp;
		_controlsActivated = false;
		// A button still held is released here, as its finger's release is no longer heard.
		if(_leftDownButtonPressed || _rightDownButtonPressed)
		{
			_leftDownButtonPressed = _rightDownButtonPressed = false;
			_orientation = 0;
			visualSteerLeft.Color = _originalLeftColor;
			visualSteerRight.Color = _originalRightColor;
		}
		SetVisible(false);
	}
	
	public virtual void FingerGesturesOnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown){ 
		
	 	if(_controlsActivated && _leftDownButtonPressed && fingerIndex == _leftDownButtonFingerIndex)
        {
        	_leftDownButtonFingerIndex = -1;
            _leftDownButtonPressed = false;
			_orientation = 0;
            visualSteerLeft.Color = _originalLeftColor;
        } 
        if(_controlsActivated && _rightDownButtonPressed &&  fingerIndex == _rigthDownButtonFingerIndex)
        {
        	_rigthDownButtonFingerIndex = -1;
            _rightDownButtonPressed = false;
            _orientation = 0;
            visualSteerRight.Color = _originalRightColor;
        }
        
        // The same finger rule applies here: only the finger that pressed the power-up button ends
        // the boost.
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
	
	public virtual void FingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos){		
		// The tutorial moves on only while it is paused in the steering step. Any touch then
		// resumes time, even one off the buttons.
		if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.STEER_STEP &&
		   TutorialManager.Singleton.GamePaused)
		{
			TutorialManager.Singleton.StopGestureAnimation();
			Time.timeScale = 1.0f;
			TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.CRATE_STEP;
		}
		// Left is checked first, so a touch inside both hit areas steers left.
		if(_controlsActivated && 
		  _steerLeftButton.HitTest(fingerPos)){
			_leftDownButtonPressed = true;
			_leftDownButtonFingerIndex = fingerIndex;
			_orientation = -1;
			visualSteerLeft.Color = DEFAULT_PRESSED_COLOR;
			BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		} else if(_controlsActivated && 
		  _steerRightButton.HitTest(fingerPos)){			
			_rightDownButtonPressed = true;
			_rigthDownButtonFingerIndex = fingerIndex;
			_orientation = 1;
			visualSteerRight.Color = DEFAULT_PRESSED_COLOR;  
			BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		}
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE || tapTriggerMechanic)
        {
        	if(powerUpButton.HitTest(fingerPos))
        	{
        		_powerButtonPressed = true;
        		_powerButtonFingerIndex = fingerIndex;	
        		if(selectedBoost)
					selectedBoost.ActivatePower();	
        	}
        }
	}	
    
    /// <summary>
    /// Full rotation toward the held side: orientation -1, 0 or 1 times the maximum.
    /// </summary>
    public override float GetCameraRotation ()
	{
		return _maxCameraRotation * _orientation;
	}
	
	public override float GetMultiplier ()
	{
		// The strength is constant; the direction comes only from the orientation.
		return TAP_STEER_POWER;
	}

}
