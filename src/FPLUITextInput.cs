using System;
using UnityEngine;

/**
 * <summary>
 * Class to handle user input via the use of a text field
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUITextInput : FPLUIComponent {
	
	public enum Types {
		TextField,
		TextArea,
		PassWordField
	}
	
	/**
	 * <summary>
	 * Delegate used to notify that the value of the text has changed
	 * </summary>
	 */
	public delegate void OnTextChangedDelegate(FPLUITextInput sender);
	
	/** 
	 * <summary>
	 * Controls the type of input
	 * </summary>	
	 */
	public Types inputType = Types.TextField;
	
	/** The maximum length of the text */
	public int maxLength = 100;
	/** if we are using a password field this specifies the the character to use to mask the password entry */
	public string charMask = "*";
	
	/**
	 * <summary>
	 * The text in the field
	 * </summary>
	 */
	[SerializeField]
	protected string _text = "Enter text here";
	/**
	 * <summary>
	 * The rendering sprite.
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	/**
	 * <summary>
	 * The GUI Style of the input
	 * </summary>
	 */
	public GUIStyle style = new GUIStyle();
	/** The color of the input cursor */
	public Color cursorColor = Color.white;	
	
	/**
	 * <summary>
	 * Delegate used to notify that the value of the text has changed
	 * </summary>
	 */
	private OnTextChangedDelegate _onTextChanged = null;	
	/** GUISkin for the cursor color */
	private GUISkin _guiSkin = null;
	
	
	/** 
	 * <summary>
	 * Delegate used to notify that the value of the text has changed
	 * </summary>
	 */
	public OnTextChangedDelegate OnTextChanged {
		get {
			return _onTextChanged;
		}
		set {
			_onTextChanged = value;
		}
	}
	
	/**
	 * <summary>
	 * The sprite used to define where this text input will be placed and rendered
	 * </summary>
	 */
	public BELVONIASprite Sprite {
		get {
			return _sprite;
		}
		set {
			_sprite = value;
		}
	}
	
	/**
	 * <summary>
	 * The value of the input field
	 * </summary>
	 */
	public string Text {
		get {
			return _text;
		}
		set {
			if(_text != value) {
				_text = value;
				if(_onTextChanged != null) {
					_onTextChanged(this);
				}
			}
		}
	}
	
	/**
	 * <summary>
	 * The enable disable state of the input
	 * </summary>
	 */
	public override bool IsDisable {
		get {
			// Unlike the base, a text field stays usable while another component is active, since
			// it takes keyboard input.
			return (_isDisable || FPLUIComponent._areAllComponentsDisabled && !ignoreAllComponentsDisable);
		}
		
		set {
			_isDisable = value;
		}
	}
	
	/**
	 * <summary>
	 * Called when the object is first created
	 * </summary>
	 */
	private void Awake() {
		if(!_sprite) {
			_sprite = GetComponent<BELVONIASprite>();
		}
		
		// A custom skin is built only when the cursor color differs from white, so the default
		// skin is used otherwise.
		if(cursorColor != Color.white) {
			_guiSkin = ScriptableObject.CreateInstance<GUISkin>();
			_guiSkin.settings.cursorColor = cursorColor;
		}
	}
	
	/**
	 * <summary>
	 * Called to draw the GUI input
	 * </summary>
	 */
	public override void OnComponentGUI()
	{
		// Ignore rendering if the soruce reference is null
		if(!IsDisable && _sprite.Texture != null) {
			Bounds localBounds = _sprite.GetLocalBounds();
			Vector3 size = localBounds.size;
			size.Scale(_sprite.transform.lossyScale);
			// The rect starts at the sprite's top-left corner, found from the center minus half
			// the scaled width and plus half the height.
			Vector2 worldPos = new Vector2(_sprite.transform.position.x-size.x/2, _sprite.transform.position.y +size.y/2);
			Vector3 screenPos = FPLUIUtils.WorldPointToScreenPoint(worldPos);
			Vector3 screenSize = FPLUIUtils.WordSizeToScreenSize(size);
			Rect screenRect = new Rect(screenPos.x, screenPos.y, screenSize.x, screenSize.y);
			
			if(_guiSkin != null) {
				GUI.skin = _guiSkin;
			}
			
			switch(inputType) {
				case Types.TextField:
					// Assigning through Text fires OnTextChanged only when the returned string
					// differs.
					Text = GUI.TextField(screenRect, _text, maxLength, style);
					break;
				case Types.TextArea:
					Text = GUI.TextArea(screenRect, _text, maxLength, style);
					break;
				case Types.PassWordField:
					// Only the first character of charMask is used, and an empty mask falls back
					// to '*'.
					Text = GUI.PasswordField(screenRect, _text, charMask.Length>0 ? charMask[0]:'*', maxLength, style);
					break;
			}	
			
			// The global skin is reset after drawing so this field's skin does not leak into other
			// OnGUI code.
			if(GUI.skin != null) {
				GUI.skin = null;
			}
		}
	}
	
}
