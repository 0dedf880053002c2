using System;
using UnityEngine;

/**
 * <summary>
 * Class used to handle button logic
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUIButton : FPLUITap {
	
	/**
	 * <summary>
	 * Delegate used to notify classes when the button was clicked
	 * </summary>
	 */
	public delegate void OnButtonDelegate(FPLUIButton sender);
	
	/**
	 * <summary>
	 * Label used for the text display on the button
	 * </summary>	
	 */
	public BELVONIAText text = null;
	
	/**
	 * <summary>
	 * The name of the sound group we want to play the sound with
	 * </summary>
	 */
	public string soundGroupName = BELVONIASoundManager.DEFAULT_SOUND_GROUP;
	
	/**
	 * <summary>
	 * Specify the sound priority
	 * </summary>
	 */
	public BELVONIASoundChannel.Priorities soundPriority = BELVONIASoundChannel.Priorities.Normal;
	
	/**
	 * <summary>
	 * The sound to play when the button is clicked
	 * </summary>
	 */
	public string onClickSound = string.Empty;
	
	/**
	 * <summary>
	 * The quick key to trigger the button
	 * </summary>
	 */
	public KeyCode shortCut;
	
	/**
	 * <summary>
	 * The color of the sprite as the button is pressed
	 * </summary>
	 */
	public Color pressedColor = DEFAULT_PRESSED_COLOR;
	/**
	 * <summary>
	 * The color of the sprite as the button is disabled
	 * </summary>
	 */
	public Color disableColor = DEFAULT_DISABLED_COLOR;
	
	/**
	 * <summary>
	 * The color of the text as the button is pressed
	 * </summary>
	 */
	public Color pressedTextColor = BELVONIASprite.DEFAULT_SPRITE_COLOR;
	/**
	 * <summary>
	 * The color of the text as the button is disable
	 * </summary>
	 */
	public Color disableTextColor = BELVONIASprite.DEFAULT_SPRITE_COLOR;
	/**
	 * <summary>
	 * Enables changing the color of the sprite as well as the test based on the button state
	 * </summary>
	 */
	public bool enableTextTransformations = false;
	
	/**
	 * <summary>
	 * Specify if you to wait for the sound to complete before firing the button press event
	 * </summary>
	 */
	public bool waitForSound = true;
	
	/** boolean used to specify if we are waiting for the sound or not */
	private bool _isWaitingForSound = false;
	/** Color used to cache the primary sprite color */
	private Color _previousColor;
	/** Color used to cache the label color */
	private Color _previousTextColor;
	
	/** Delegate used for button press events */
	private OnButtonDelegate _onClick = null;
	

	public static readonly Color DEFAULT_PRESSED_COLOR = new Color(0.7f, 0.7f, 0.7f, 0.5f);
	public static readonly Color DEFAULT_DISABLED_COLOR = new Color(0.3f, 0.3f, 0.3f, 0.5f);
	
	/**
	 * <summary>
	 * Delegate used for button press events
	 * </summary>
	 */
	public OnButtonDelegate OnClick {
		get {
			return _onClick;
		}
		set {
			_onClick = value;
		}
	}
	
	/**
	 * <summary>
	 * The enable disable state of the button
	 * </summary>
	 */
	public override bool IsDisable {
		get {
			return base.IsDisable;
		}
		set {
			// Colors are cached only on the enabling-to-disabled edge, so re-enabling restores the
			// colors from just before the disable rather than the disabled ones.
			if( _isDisable != value ) {
				// The base setter releases an active button first, so the colours cached here are
				// its released ones.
				base.IsDisable = value;
				if(value == true) {
					_previousColor = _sprite.Color;
					if(text != null) {
						_previousTextColor = text.Color;
					}
				}
				
				if(enableTextTransformations && text != null) {
					text.Color = (value == true) ? disableTextColor : _previousTextColor;
				}
				_sprite.Color = (value == true) ? disableColor : _previousColor;
			}
		}
	}

	/**
	 * <summary>
	 * Called each frame. Checks if the use has clicked or tapped on the button. Used as an update method
	 * </summary>
	 */
	public override void OnComponentUpdate() {
		// This runs before the input checks so a button pressed while a popup disabled all
		// components is released first.
		CheckForDeactivation();
		
		if(!IsDisable && !_isWaitingForSound){
			bool wasPressed = _isPressed;
			if(_isPressed) {
				// The press ends on mouse release; the click counts only if the release is still
				// over the sprite.
				_isPressed = !Input.GetMouseButtonUp(0);
				if(!_isPressed) {
					if(_sprite.HitTest(Input.mousePosition)) {
						// The mouse was pressed and released on the button
						OnClicked();
					}else{
						// The mouse was pressed down on the button but not released on the button, deactivate
						Deactivate();
					}

				}
			}else {
				// A press starts only when the mouse is held and over the sprite, so dragging onto
				// a button from elsewhere can still press it.
				_isPressed = Input.GetMouseButton(0) && _sprite.HitTest(Input.mousePosition);
				if(_isPressed){
					Activate();
				}
			}		
			
			
			if(_isPressed && !wasPressed && thowEventOnPress) {
				// if the button was just pressed then throw an event
				NotifyEvent(false);
			}
			
			// The shortcut fires on key release even when the mouse never touched the button, and
			// it calls Activate first so the pressed colors are shown.
			if(Input.GetKeyUp(shortCut)) {
				// If the short cut is press then trigger the button
				Activate();
				OnClicked();
			}
		}	
	}
	
	/**
	 * <summary>
	 * Deactiviates the button state
	 * </summary>
	 */
	protected override void Deactivate() {
		base.Deactivate();
		
		if(enableTextTransformations && text != null) {
			text.Color = _previousTextColor;
		}
		_sprite.Color = _previousColor;
		
		_isPressed = false;
	}
	
	/**
	 * <summary>
	 * Activates the button state
	 * </summary>
	 */
	protected override void Activate() {
		base.Activate();
		
		if(enableTextTransformations && text != null) {
			_previousTextColor = text.Color;
			text.Color = pressedTextColor;
		}
		_previousColor = _sprite.Color;
		_sprite.Color = pressedColor;
	}
	
	/**
	 * <summary>
	 * Method to handle the click logic
	 * </summary>
	 */
	 protected void OnClicked() {
		
		if(onClickSound != string.Empty) {
			if(BELVONIASoundManager.Instance) {
				BELVONIASoundChannel soundChannel = null;
				// A sound path containing "/sfx" goes through the SFX channel at Normal priority
				// and ignores soundGroupName and soundPriority.
				if(onClickSound.Contains("/sfx")) {
					soundChannel = BELVONIASoundManager.Instance.PlaySFX(onClickSound, BELVONIASoundChannel.Priorities.Normal, OnSoundPlaybackComplete);
				}else {
					soundChannel = BELVONIASoundManager.Instance.PlaySound(onClickSound, soundGroupName, soundPriority, OnSoundPlaybackComplete);
				}
				// The event is held back only when a channel actually started, so a failed
				// playback never leaves the button stuck waiting.
				if(soundChannel != null && waitForSound) {
					// The sound has started
					_isWaitingForSound = true;
				}else {
					NotifyEvent(true);
				}
			}else {
				Debug.Log("Error: Unable to play sound = "+ onClickSound + " because there is not sound manager instance");
				NotifyEvent(true);
			}
		}else{
			NotifyEvent(true);
		}		 
	 }
	
	/**
	 * <summary>
	 * Called when the button press sound complets
	 * </summary>
	 */
	void OnSoundPlaybackComplete(BELVONIASoundChannel sender) {
		// The flag guards against a completion callback arriving after the event already fired, or
		// when the wait was not requested.
		if(_isWaitingForSound) {
			_isWaitingForSound = false;
			NotifyEvent(true);
		}
	}
	
	/**
	 * <summary>
	 * Broad cast the button press event
	 * </summary>
	 */
	protected override void NotifyEvent(bool deactivate) {
		// The base call runs first so the button is deactivated before listeners see the click.
		base.NotifyEvent(deactivate);
		if(_onClick != null) {
			_onClick(this);
		}
	}
	
}
