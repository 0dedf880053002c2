using UnityEngine;

public class FPLUICheckBox : FPLUITap
{
	public delegate void OnCheckBoxStateChangedDelegate( FPLUICheckBox sender );
	
	private const string HIT_AREA_SPRITE_NAME = "hit_area";
	
	private const string CHECKED_LABEL_NAME = "checked";
	private const string UNCHECKED_LABEL_NAME = "unchecked";
	private const string DISABLED_LABEL_NAME = "disabled";
	
	
	[SerializeField]
	protected BELVONIAAnimatedSprite _animatedSprite;
	
	
	private bool _isChecked;
	
	private OnCheckBoxStateChangedDelegate _onCheckBoxStateChanged;
	
	
	public OnCheckBoxStateChangedDelegate OnCheckBoxStateChanged
	{
		get { return _onCheckBoxStateChanged; } set { _onCheckBoxStateChanged = value; }
	}
	
	public bool IsChecked
	{
		get { return _isChecked; }
		
		set 
		{
			if( _isChecked != value )
			{
				SetCheckboxState( value );
			}
		}
	}
	
	public override bool IsDisable
	{
		get { return base.IsDisable; }
		
		set 
		{
			// The base setter assigns _isDisable and releases the shared active flag when an active
			// box is disabled. Re-enabling replays the checked or unchecked label.
			if( _isDisable != value )
			{
				base.IsDisable = value;
				
				if( value )
				{
					_animatedSprite.GotoAndPlay( DISABLED_LABEL_NAME );
				}
				else
				{
					SetCheckboxState( _isChecked );
				}
			}
		}
	}
	
	
	protected override void Awake()
	{
		if( !_animatedSprite )
		{
			_animatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
		
		if( !_sprite )
		{
			Transform hitAreaTransform = transform.Find( HIT_AREA_SPRITE_NAME );
			
			if( hitAreaTransform )
			{
				_sprite = hitAreaTransform.GetComponent<BELVONIASprite>();
			}
		}
	}
	
	
	protected override void NotifyEvent( bool deactivate )
	{
		base.NotifyEvent(deactivate);
		
		// Each tap toggles the state. A group may set it back to checked straight away.
		IsChecked = !_isChecked;
	}	
	
	
	private void OnEnable()
	{	
		Debug.Log("OnEnable");
		
		Refresh ();	

	}
	
	
	public void Refresh()
	{
		_animatedSprite.GotoAndPlay( _isDisable ? DISABLED_LABEL_NAME : _isChecked ? CHECKED_LABEL_NAME : UNCHECKED_LABEL_NAME );
	}
	
	
	public void SetCheckboxState( bool isChecked )
	{
		// The label is always replayed (a disabled box keeps its disabled label), but the callback
		// only fires on a real change, so setting the same state is silent.
		_animatedSprite.GotoAndPlay( _isDisable ? DISABLED_LABEL_NAME : isChecked ? CHECKED_LABEL_NAME : UNCHECKED_LABEL_NAME );

		if( _isChecked != isChecked )
		{
			_isChecked = isChecked;
		
			if( _onCheckBoxStateChanged != null )
			{
				_onCheckBoxStateChanged( this );
			}
		}
	}
}
