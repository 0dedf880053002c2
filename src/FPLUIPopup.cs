using System;
using UnityEngine;

/**
 * <summary>
 * Base class for popups. 
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUIPopup : MonoBehaviour {
	
	/**
	 * <summary>
	 * Delegate used to notify showing and hiding events
	 * </summary>
	 */
	public delegate void OnPopupDelegate(FPLUIPopup sender);
	
	/**
	 * <summary>
	 * The various states of the popup
	 * </summary>
	 */
	public enum PopupState {
		Hidden,
		Shown,
		Hiding,
		Showing
	}
	
	/** 
	 * <summary>
	 * Animated sprite used to animate the popup on and off the screen
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIAAnimatedSprite _popupAnimatedSprite;
	
	protected const string SHOW_LABEL = "show";
	protected const string SHOWN_LABEL = "shown";
	protected const string HIDE_LABEL = "hide";
	protected const string HIDDEN_LABEL = "hidden";
	
	/** Delegate used to notify when the popup is shown */
	private OnPopupDelegate _onPopupShown = null;
	/** Delegate used to notify when the popup is hidden */
	private OnPopupDelegate _onPopupHidden = null;
	
	/** The state of the popup */
	private PopupState _state = PopupState.Hidden;
	
	/** 
	 * <summary>
	 * Delegate used to notify when the popup is shown
	 * </summary>
	 */
	public OnPopupDelegate OnPopupShown {
		get {
			return _onPopupShown;
		}
		set {
			_onPopupShown = value;
		}
	}
			
	/** 
	 * <summary>
	 * Delegate used to notify when the popup is hidden
	 * </summary>
	 */
	public OnPopupDelegate OnPopupHidden {
		get {
			return _onPopupHidden;
		}
		set {
			_onPopupHidden = value;
		}
	}
	
	/** 
	 * <summary>
	 * Enumerator specifying the state of the popup
	 * </summary>
	 */
	public PopupState State {
		get {
			return _state;
		}	
	}
	
	/**
	 * <summary>
	 * Called after the Awake method. Used to get a popup animated sprite if it has not already been assigned and 
	 * to hide the popup off of the screen
	 * </summary>
	 */
	protected virtual void Start() {
		if(!_popupAnimatedSprite) {
			_popupAnimatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
		
		// Start only snaps to the hidden pose while the state is still Hidden, so a Show called
		// before Start is not undone.
		if(_popupAnimatedSprite != null && _state == PopupState.Hidden) {
			// if the popup is hidden then play the hidden animation
			if(_popupAnimatedSprite.Labels.ContainsKey(HIDDEN_LABEL)) {
				_popupAnimatedSprite.GotoAndPlay(HIDDEN_LABEL);
			}else {
				// if no hidden label is found then use the hide label
				_popupAnimatedSprite.GotoAndPlay(HIDE_LABEL);
			}
		}
	}
	
	/**
	 * <summary>
	 * Called each frame to check the state of the popup
	 * </summary>
	 */
	protected virtual void Update() {
		CheckForAnimationState();
	}
	
	/**
	 * <summary>
	 * Checks if the popup is done showing or hiding
	 * </summary>
	 */
	protected virtual void CheckForAnimationState() {
		// State advances once the show or hide animation stops playing; the animated sprite must
		// be set or this throws every frame.
		if(State == PopupState.Showing && !_popupAnimatedSprite.IsPlaying) {
			_state = PopupState.Shown;
			NotifyShown();
		}else if(State == PopupState.Hiding && !_popupAnimatedSprite.IsPlaying) {
			_state = PopupState.Hidden;
			NotifyHidden();
		}
	}
	
	/**
	 * <summary>
	 * Broadcasts the shown event
	 * </summary>
	 */
	protected void NotifyShown() {
		if(_onPopupShown != null) {
			_onPopupShown(this);
			// Shown listeners are one-shot and must be assigned again before each Show.
			_onPopupShown = null;
		}
	}
	
	/**
	 * <summary>
	 * Broadcasts the hide event
	 * </summary>
	 */
	protected void NotifyHidden() {
		// The hidden event also drops any pending shown listener, since a hidden popup will
		// not report being shown.
		_onPopupShown = null;
		if(_onPopupHidden != null) {
			_onPopupHidden(this);
			_onPopupHidden = null;
		}
	}
	
	/**
	 * <summary>
	 * Shows the popup
	 * </summary>
	 */
	public virtual void Show() {
		
		Show(false);
	}
	
	/**
	 * <summary>
	 * Shows the popup with the an optional instead paramter
	 * </summary>
	 * <param name="immediate">
	 * If the value is true the popup is shown immediatly
	 * </param>
	 */
	public virtual void Show(bool immediate) {				
		_popupAnimatedSprite.GotoAndPlay(immediate ? SHOWN_LABEL : SHOW_LABEL, true);
		// Showing disables every component that does not ignore the global disable and pauses all
		// sounds until Hide or this object is disabled.
		Pause();
		_state = (immediate) ? PopupState.Shown : PopupState.Showing;
		
		if(immediate) {
			NotifyShown();
		}
	}
	
	/**
	 * <summary>
	 * Hides the popup
	 * </summary>
	 */
	public virtual void Hide() {
		if(_state == PopupState.Showing) {
			// if the popup is still showing then hide it immediately
			Hide(true);
			// Hide(true) already notifies and clears the listener, so this second call finds none
			// and does nothing.
			NotifyHidden();
		}else if(_state == PopupState.Shown){
			// Hidden or Hiding popups are left as they are.
			Hide(false);
		}
	}
	
	/**
	 * <summary>
	 * Hides the popup with an option instant parameter
	 * </summary>
	 * <param name="immediate">
	 * If the value is true the popup is hidden immediatly
	 * </param>
	 */
	public virtual void Hide(bool immediate) {
		// As in Start, an animation with no hidden label uses its hide label
		_popupAnimatedSprite.GotoAndPlay((immediate && _popupAnimatedSprite.Labels.ContainsKey(HIDDEN_LABEL)) ? HIDDEN_LABEL : HIDE_LABEL);
		Resume();
		_state = (immediate) ? PopupState.Hidden : PopupState.Hiding;
		
		if(immediate) {
			NotifyHidden();
		}
	}
	
	/**
	 * <summary>
	 * Pauses all the sounds and disables all the user UI components. Keeps the popup from interacting
	 * </summary>
	 */
	protected virtual void Pause() {
		if(BELVONIASoundManager.Instance) {
			BELVONIASoundManager.Instance.PauseAllPlayingChannels();
		}
		FPLUIComponent.AreAllComponentsDisabled = true;
		
	}
	
	/**
	 * <summary>
	 * Resumes all the sounds and enables all the user UI components.
	 * </summary>
	 */
	protected virtual void Resume() {
		if(BELVONIASoundManager.Instance) {
			BELVONIASoundManager.Instance.ResumeAllChannels();
		}
		FPLUIComponent.AreAllComponentsDisabled = false;
	}
	
	/**
	 * <summary>
	 * Calls resume when the object is disabled
	 * </summary>
	 */
	protected virtual void OnDisable() {
		// Resume is always called here, which re-enables all components even if another popup is
		// still showing.
		Resume();	
	}
	
	/**
	 * <summary>
	 * Calls resume when the object is destroyed
	 * </summary>
	 */
	protected virtual void OnDestroy() {
		Resume();
	}
	
	
}
