/*
 * A tap button driven by an animated sprite. Each OnComponentUpdate tracks the left mouse button
 * against the hit-area sprite. It plays the "press" label when a press starts, "pressed" on a
 * release inside the sprite, and "released" on a release outside it. A click is reported through
 * NotifyEvent, which also calls OnClick. When waitForAnimation is set, that report is held until
 * the pressed animation stops playing. Releasing the shortCut key activates and reports without
 * any mouse press.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent( typeof( BELVONIAAnimatedSprite ) )]
public class FPLUIAnimatedButton : FPLUITap
{
	public delegate void OnButtonClickDelegate( FPLUIAnimatedButton sender );
	
	private const string HIT_AREA_SPRITE_NAME = "hit_area";
	
	private const string RELEASED_LABEL_NAME = "released";
	private const string PRESS_LABEL_NAME = "press";
	private const string PRESSED_LABEL_NAME = "pressed";
	private const string DISABLED_LABEL_NAME = "disabled";

	
	public BELVONIAText text;
	
	public KeyCode shortCut;
	
	
	[SerializeField]
	protected BELVONIAAnimatedSprite _animatedSprite;
	public BELVONIAAnimatedSprite AnimatedSprite
	{
		get { return _animatedSprite; } set { _animatedSprite = value; }
	}
	
	
	private bool _isWaitForClickAnimationCompletion;
	
	
	private OnButtonClickDelegate _onClick;
	public OnButtonClickDelegate OnClick
	{
		get { return _onClick; } set { _onClick = value; }
	}
		
	public override bool IsDisable
	{
		get { return base.IsDisable; }
		
		set 
		{
			if( _isDisable != value )
			{
				base.IsDisable = value;
				
				// Disabling plays the disabled label and enabling returns to released; nothing is
				// replayed when the state does not change.
				_animatedSprite.GotoAndPlay( value ? DISABLED_LABEL_NAME : RELEASED_LABEL_NAME );
			}
		}
	}
	
	public bool waitForAnimation = true;
	
	
	protected override void Awake()
	{
		if( !_animatedSprite )
		{
			_animatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
		
		// With no hit sprite set, a child named hit_area is used and its renderer is hidden, so it
		// serves only for hit tests.
		if( !_sprite )
		{
			Transform hitAreaTransform = transform.Find( HIT_AREA_SPRITE_NAME );
			
			if( hitAreaTransform )
			{
				_sprite = hitAreaTransform.GetComponent<BELVONIASprite>();
				_sprite.renderer.enabled = false;
			}
		}
	}
	
	
	
	public override void OnComponentUpdate()
	{
		CheckForDeactivation();
		
		if( !IsDisable )
		{
			// While waiting, mouse and key input are ignored; the click is reported on the first
			// update after the animation stops playing.
			if( _isWaitForClickAnimationCompletion )
			{
				if( !_animatedSprite.IsPlaying )
				{
					/* Parallel animation update synchronization issue */
					_isWaitForClickAnimationCompletion = false;
				
					NotifyEvent( true );
				}
			}
			else
			{
				bool wasPressed = _isPressed;
				
				if( _isPressed )
				{
					// A press ends when the button comes up, and the release position then decides
					// between a click and a cancel.
					_isPressed = !Input.GetMouseButtonUp( 0 );
					
					if( !_isPressed )
					{
						if( _sprite.HitTest( Input.mousePosition ) )
						{
							OnClicked();
						}
						else
						{
							Deactivate();
						}
					}
				}
				else
				{
					_isPressed = Input.GetMouseButton( 0 ) && _sprite.HitTest( Input.mousePosition );
				
					if( _isPressed )
					{
						Activate();
					}
				}
				
				// With thowEventOnPress, a non-deactivating event fires once, on the update the
				// press starts.
				if( _isPressed && !wasPressed && thowEventOnPress )
				{
					NotifyEvent( false );
				}
				
				if( Input.GetKeyUp( shortCut ) )
				{
					Activate();
					NotifyEvent( true );
				}
			}
		}
	}
	
	
	protected override void Deactivate()
	{
		base.Deactivate();
			
		_animatedSprite.GotoAndPlay( RELEASED_LABEL_NAME );
		
		_isPressed = false;
	}

	
	protected override void Activate()
	{
		base.Activate();
		
		_animatedSprite.GotoAndPlay( PRESS_LABEL_NAME );
	}
	
	
	private void OnClicked()
	{
		_animatedSprite.GotoAndPlay( PRESSED_LABEL_NAME );
		
		if( waitForAnimation )
		{
			_isWaitForClickAnimationCompletion = true;
		}
		else
		{
			NotifyEvent( true );
		}
	}
	
	
	protected override void NotifyEvent( bool deactivate )
	{
		base.NotifyEvent(deactivate);
		
		if( _onClick != null )
		{
			_onClick( this );
		}
	}
}
