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
			// The label changes are compared against _isDisable before it is assigned. Re-enabling
			// replays the checked or unchecked label.
			if( _isDisable != value )
			{
				if( value )
				{
					_animatedSprite.GotoAndPlay( DISABLED_LABEL_NAME );
				}
				else
				{
					SetCheckboxState( _isChecked );
				}
				
				_isDisable = value;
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
		_animatedSprite.GotoAndPlay( _isChecked ? CHECKED_LABEL_NAME : UNCHECKED_LABEL_NAME );
	}
	
	
	public void SetCheckboxState( bool isChecked )
	{
		// The label is always replayed, but the callback only fires on a real change, so setting
		// the same state is silent.
		_animatedSprite.GotoAndPlay( isChecked ? CHECKED_LABEL_NAME : UNCHECKED_LABEL_NAME );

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
