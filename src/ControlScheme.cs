using UnityEngine;

/// <summary>
/// Base of the steering schemes (Slider, TapControl, TiltControl). A scheme keeps the steering
/// direction in _orientation (-1 left, 0 none, 1 right) and its strength in _multiplier, and holds
/// the power button that fires selectedBoost while a shot runs.
/// </summary>
public class ControlScheme : MonoBehaviour
{
	public BELVONIASprite powerUpButton;
	public Boost selectedBoost;
	/// <summary>
	/// Lets the power button fire the boost outside the arcade mode.
	/// </summary>
	public bool tapTriggerMechanic = false;

	protected float _orientation = 0;
	/// <summary>
	/// Full strength until a scheme measures a partial one (the tilt does).
	/// </summary>
	protected float _multiplier = 1f;
	/// <summary>
	/// Camera roll in degrees at full steering.
	/// </summary>
	[SerializeField]
	protected float _maxCameraRotation = 5f;
	protected bool _controlsActivated = false;
	protected bool _powerButtonPressed = false;
	protected int _powerButtonFingerIndex = -1;

	public virtual float GetOrientation()
	{
		return _orientation;
	}

	public virtual float GetMultiplier()
	{
		return _multiplier;
	}

	/// <summary>
	/// Steering strength between 0 and 1, for the camera turn.
	/// </summary>
	public virtual float GetBasicMultiplier()
	{
		return _multiplier;
	}

	public virtual float GetCameraRotation()
	{
		return _maxCameraRotation * _orientation;
	}

	public virtual bool IsSteeringLeft()
	{
		return GetOrientation() < 0;
	}

	public virtual bool IsSteeringRight()
	{
		return GetOrientation() > 0;
	}

	public virtual void ActivateControls()
	{
		_controlsActivated = true;
	}

	public virtual void DeactivateControls()
	{
		_controlsActivated = false;
		_orientation = 0;
	}

	/// <summary>
	/// Shows or hides the scheme's sprites; its scripts keep running.
	/// </summary>
	public void SetVisible(bool pVisible)
	{
		MenuManager.SetVisible(gameObject, pVisible);
	}
}
