/*
 * Steers from device tilt, or from the arrow keys in the editor, and updates the orientation and
 * strength every frame while the controls are active. In arcade or tap-trigger mode, a touch on
 * the power-up button starts the selected boost until that finger lifts.
 */
using UnityEngine;

public class TiltControl : ControlScheme {

	public static float TILT_STEER_POWER =  45.0f;
	
	public override float GetMultiplier ()
	{
		return _multiplier * TILT_STEER_POWER;
	}
	
    public override float GetCameraRotation ()
	{
		// Signed result: for example, strength 0.3 to the right gives 0.3 of the maximum rotation.
		return _multiplier *_maxCameraRotation * _orientation;
	}

    // Update is called once per frame
    void Update () {
		if (_controlsActivated)
		{
			if(Application.isEditor){
				_multiplier = Input.GetAxis("Horizontal");
				
				if( Input.GetKey(KeyCode.LeftArrow) ){
					_orientation = -1;
				} else if( Input.GetKey(KeyCode.RightArrow) ){
					_orientation = 1;
				}
				else
				{
					_orientation = 0;
				} 
				
				// Strength ends as 1 while an arrow key is held and 0 otherwise.
				_multiplier = _orientation;
				
				_multiplier = Mathf.Abs(_multiplier);
				
			}
			else{
		
				// Example: x 0.34 rounds to 0.3, which steers right at strength 0.3. x -0.04
				// rounds to 0, so the orientation is 0 and slight tilts are ignored.
				_multiplier = Normalized(Accelerometer.UpdateAccelerometer().x);
				
				if(_multiplier < 0){
					_orientation = -1;
				} else if(_multiplier > 0){
					_orientation = 1;
				} else
				{
				    _orientation = 0;
				}
				
				// Strength is capped at 1, so GetMultiplier gives at most 45.
				_multiplier = Mathf.Min(1, Mathf.Abs(_multiplier));
			}
		}
	}

	public virtual void FingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos){
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE || tapTriggerMechanic)
        {
        	// A second press is ignored while the boost button is already held.
        	if(powerUpButton.HitTest(fingerPos) && !_powerButtonPressed)
        	{
        		_powerButtonPressed = true;
        		_powerButtonFingerIndex = fingerIndex;
        		if(selectedBoost)
					selectedBoost.ActivatePower();	
        	}
        }
	}
	
	public virtual void FingerGesturesOnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown){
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

	private float Normalized(float pNumber){
		// Rounds to one decimal place, for example 0.34 to 0.3.
		return Mathf.Round(pNumber *10) / 10; 
	}
	
	public override void ActivateControls()
	{
		FingerGestures.OnFingerDown +=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp +=FingerGesturesOnFingerUp;
		// This flag gates Update, so tilt is read only while the controls are active.
		_controlsActivated = true;
	}
	
	public override void DeactivateControls()
	{
		FingerGestures.OnFingerDown -=FingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp -=FingerGesturesOnFingerUp;
		_controlsActivated = false;
	}
}
