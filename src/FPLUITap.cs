using UnityEngine;

[ExecuteInEditMode]
//Class used to implement the "click"/"tap" event on a BELVONIASprite
public class FPLUITap : FPLUIComponent
{	
	//Attribute used to notify the component when any press happens, so if thowEventOnPress is false, 
	//OnTap () will be called when the pointer go up
	public bool thowEventOnPress = false;
	
	//Used to detect if the component is pressed by clicking its BELVONIASprite (assigned above)
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	//Used to block checking the press when the user is already clicking, but he/she is not on the BELVONIASprite's area
	protected bool _isPressed;
	
	//Delegate to register a method to be called when this component is tapped (only top level components will have the tap event)
	private OnTapDelegate _onTap;

	//Same contract that on all delegates, a simple void function with a FPLUITap parameter
	public delegate void OnTapDelegate(FPLUITap sender);
	
	//OnTap returns a delegate
	public virtual OnTapDelegate OnTap 
	{
		get 
		{
			return _onTap;
		}
		set 
		{
			_onTap = value;
		}
	}
	
	//BELVONIASprite that will be checked for clicks
	public virtual BELVONIASprite Sprite 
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
			_sprite = GetComponent <BELVONIASprite> ();
		}
	}
	
	//This method needs to be called each frame, this is where the hit test happens
	public override void OnComponentUpdate()
	{
		//Only perform any action if the compont is not disabled and the belvonia sprite exists
		base.OnComponentUpdate ();
		if (!IsDisable && _sprite)
		{
			bool wasPressed = _isPressed;
			if (_isPressed)
			{
				_isPressed = !Input.GetMouseButtonUp (0);
				
				if(!_isPressed)
				{
					if (_sprite.HitTest (Input.mousePosition))
					{
						//If you release the mouse button and the pointer is over the component, 
						//call OnTap ()
						NotifyEvent (true);
					}else
					{
						//If the pointer is out of the component, ignore press and unblock other components (call Deactivate())
						Deactivate ();
					}
				}
			}else
			{
				_isPressed = Input.GetMouseButton (0) && _sprite.HitTest (Input.mousePosition);
				if (_isPressed)
				{
					//If the press is detected over the component, lock other similar components (Activate())
					Activate ();
				}
			}
			// When thowEventOnPress is true, the handler fires once, on the frame the press starts.
			if (_isPressed && !wasPressed && thowEventOnPress)
			{
				//If thowEventOnPress is true, call OnTap() on the press as well.
				NotifyEvent(false);
			}
		}
	}
	
	//Deactivate the component, and reset the status of the press attribute.
	protected override void Deactivate ()
	{
		// The base Deactivate runs first, then the press flag is cleared, so a later press has to
		// be detected from scratch.
		base.Deactivate ();
		_isPressed = false;
	}
	
	//Call OnTap []
	protected virtual void NotifyEvent(bool deactivate)
	{
		if (deactivate)
		{
			// Deactivate runs before the handler, so other components are already unblocked while
			// OnTap runs.
			Deactivate ();
		}
		if (_onTap != null)
		{
			_onTap (this);
		}
	}
}
