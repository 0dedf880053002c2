using System;
using UnityEngine;

/**
 * <summary>
 * Class to handle user scrolling via a slider.
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUISlider : FPLUIComponent {
	
	/**
	 * <summary>
	 * Delegate used to notify when the slider has been scrolled
	 * </summary>
	 */	
	public delegate void OnSliderScrollDelegate(FPLUISlider sender);
	
	/**
	 * <summary>
	 * Enumerator specifying the slider orientation
	 * </summary>
	 */
	public enum Orientation {
		Vertical,
		Horizontal
	}
	
	const string HIT_AREA_SPRITE_NAME = "hit_area";
	const string SCROLL_SPRITE_NAME = "scroll_sprite";
	
	const string DISABLED_LABEL_NAME = "disabled";
	const string IDLE_LABEL_NAME = "idle";
	const string SCROLLING_LABEL_NAME = "scrolling";
	
	/**
	 * <summary>
	 * The slider orientation
	 * </summary>
	 */
	public Orientation orientation = Orientation.Vertical;
	
	/** true if the slider is being actively interacted with */
	private bool _isDragging = false;
	
	/**
	 * <summary>
	 * Scroll percentage from 0 to 1.0
	 * </summary>
	 */
	[SerializeField]
	protected float _scrollPercentage = 0.5f;
	
	/** 
	 * <summary>
	 * Hit area sprite for where the slider scroll can be dragged
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIASprite _hitArea = null;
	
	/** 
	 * <summary>
	 * The scroll sprite that will be dragged to scroll the scrollable object
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIASprite _scrollSprite = null;
	
	/** 
	 * <summary>
	 * Animated sprite use to handle the animations or states of the slider
	 * </summary>	
	 */	
	[SerializeField]
	protected BELVONIAAnimatedSprite _animatedSprite = null;
	
	
	/** Delegate used to notify when the slider has been scrolled */
	private OnSliderScrollDelegate _onSliderScroll = null;
	
	/** storage for the vertical scoll */
	private FPLIVerticalScrollable _verticalScrollable = null;
	/** storage for the horizontal scoll */
	private FPLIHorizontalScrollable _horizontalScrollable = null;
	
	/** 
	 * <summary>
	 * Delegate used to notify when the slider has been scrolled
	 * </summary>
	 */
	public OnSliderScrollDelegate OnSliderScroll {
		get {
			return _onSliderScroll;
		}
		set {
			_onSliderScroll = value;
		}
	}
		
	/**
	 * <summary>
	 * Scroll percentage from 0 to 1.0
	 * </summary>
	 */
	public float ScrollPercentage {
		get {
			return _scrollPercentage;
		}
		set {
			Vector3 scrollPosition = _scrollSprite.transform.position;
			switch(orientation) {
				case Orientation.Vertical:
					// The vertical case maps 0 to the bottom and 1 to the top of the track.
					scrollPosition.y = Mathf.Lerp(GetMinY(), GetMaxY(), value);
					break;
				
				case Orientation.Horizontal:
					scrollPosition.x = Mathf.Lerp(GetMinX(), GetMaxX(), value);
					break;
			}
			
			// The stored percentage is recomputed from the clamped position rather than taken from
			// the value.
			SetScrollPosition(scrollPosition);
		}
	}
		
	/** 
	 * <summary>
	 * Specified if the component us disabled so that it does not get updated or rendered, plays the 
	 * apropriate animation for being disabled
	 * </summary>	
	 */	
	public override bool IsDisable
	{
		get {
			return base.IsDisable;
		}
		set {
			if(_isDisable != value) {
				// The base setter releases an active drag before the disabled animation plays.
				base.IsDisable = value;
				_animatedSprite.GotoAndPlay((value) ? DISABLED_LABEL_NAME : IDLE_LABEL_NAME);
			}
		}
	}
	
	/**
	 * <summary>
	 * Reference to a FPLIVerticalScrollable that will be updated based on the position of the scrolling slider object
	 * </summary>
	 */
	public FPLIVerticalScrollable VerticalScrollable {
		get {
			return _verticalScrollable;
		}
		set {
			_verticalScrollable = value;
			
			if(value != null && value.IsVerticalScrollEnabled == true) {
				// Sync up the scroll sprite with the vertical scrollable
				ScrollPercentage = 1.0f - value.VerticalScrollPercentage;
			}
		}
	}
	
	/**
	 * <summary>
	 * Reference to a FPLIHorizontalScrollable that will be updated based on the position of the scrolling slider object
	 * </summary>
	 */
	public FPLIHorizontalScrollable HorizontalScrollable {
		get {
			return _horizontalScrollable;
		}
		set {
			_horizontalScrollable = value;
			if(value != null && value.IsHorizontalScrollEnabled == true) {
				// Sync up the scroll sprite with the horizontal scrollable
				ScrollPercentage = value.HorizontalScrollPercentage;
			}
		}
	}
	
	/** 
	 * <summary>
	 * Called when the object is first activated. Ensures the the animated sprite is set
	 * </summary>	
	 */	
	protected virtual void Awake() {
		if(!_animatedSprite) {
			_animatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
		
		if(_animatedSprite && !_hitArea) {
			_hitArea = (BELVONIASprite)_animatedSprite.GetChildByName(HIT_AREA_SPRITE_NAME);
		}
		
		if(_animatedSprite && !_scrollSprite) {
			_scrollSprite = (BELVONIASprite)_animatedSprite.GetChildByName(SCROLL_SPRITE_NAME);
		}
		
		if(_scrollSprite) {
			// handle the disable update
			_scrollSprite.IsPositionUpdateDisabled = true;
		}
	}
	
	/**
	 * <summary>
	 * Called each frame to update the logic for the slicer
	 * </summary>
	 */
	public override void OnComponentUpdate() {
		base.OnComponentUpdate();
		if(!IsDisable) {
			if(_isDragging) {
				// Once dragging starts it continues while the button is held, even if the mouse
				// leaves the hit area.
				_isDragging = Input.GetMouseButton(0);
				if(!_isDragging) {
					Deactivate();
				}
			}else {
				_isDragging = Input.GetMouseButton(0) && _hitArea.HitTest(Input.mousePosition);
				if(_isDragging){
					Activate();
				}
			}
			
			if(_isDragging) {
				// The thumb follows the cursor; SetScrollPosition clamps it to the track and moves
				// only along the orientation axis.
				SetScrollPosition((Vector3)FPLUIUtils.GetMousePosition());
			}
		}
	}
	
	/** 
	 * <summary>
	 * Used to update the position of the slider based on the user input
	 * </summary>
	 */
	private void SetScrollPosition(Vector3 position) {
		float xPosition = Mathf.Min(Mathf.Max(position.x, GetMinX()), GetMaxX());
		float yPosition = Mathf.Min(Mathf.Max(position.y, GetMinY()), GetMaxY());
		position = (orientation == Orientation.Vertical) ? new Vector3(_scrollSprite.transform.position.x, yPosition, _scrollSprite.transform.position.z):
		new Vector3(xPosition, _scrollSprite.transform.position.y, _scrollSprite.transform.position.z);
		_scrollSprite.transform.position = position;
		
		// If the thumb is as long as the hit area, min equals max and this divides by zero, giving
		// NaN.
		_scrollPercentage = (orientation == Orientation.Vertical) ? (position.y-GetMinY())/(GetMaxY()-GetMinY()): 
																	(position.x-GetMinX())/(GetMaxX()-GetMinX());
		UpdateScrollable();
		
		if(_onSliderScroll != null) {
			_onSliderScroll(this);
		}
	}
	
	/** 
	 * <summary>
	 * Updates the scrollable references based on the new slider position
	 * </summary>
	 */
	private void UpdateScrollable() {
		if(_horizontalScrollable != null && _horizontalScrollable.IsHorizontalScrollEnabled == true) {
			_horizontalScrollable.HorizontalScrollPercentage = _scrollPercentage;
		}
		
		if(_verticalScrollable != null && _verticalScrollable.IsVerticalScrollEnabled == true) {
			// Vertical scrollables receive one minus the slider value, so the top of the slider is
			// the start of the content.
			_verticalScrollable.VerticalScrollPercentage = (1.0f - _scrollPercentage);
		}
	}
	
	/**
	 * <summary>
	 * Starts the scrolling animation 
	 * </summary>
	 */
	protected override void Activate() {
		base.Activate();
		_animatedSprite.GotoAndPlay(SCROLLING_LABEL_NAME);
	}
	
	/**
	 * <summary>
	 * Ends the scrolling animation 
	 * </summary>
	 */
	protected override void Deactivate() {
		base.Deactivate();
		_animatedSprite.GotoAndPlay(IDLE_LABEL_NAME);
	}
	
	/**
	 * <summary>
	 * Gets the maximum x position the scroll sprite can take inside the hit area
	 * </summary>
	 * <result>
	 * Float object containing the maximum bounds of the x axis of hit area.
	 * </result>
	 */
	private float GetMaxX() {
		Bounds scrollSpriteBounds = _scrollSprite.GetWorldBounds();
		// Half the thumb size is taken off so the thumb stays fully inside the hit area; a hit
		// area from 0 to 10 with a thumb 2 wide gives x from 1 to 9.
		return (FPLUIUtils.GetMaxX(_hitArea.GetWorldBounds())-(scrollSpriteBounds.size.x/2));
	}
	
	/**
	 * <summary>
	 * Gets the maximum y position the scroll sprite can take inside the hit area
	 * </summary>
	 * <result>
	 * Float object containing the maximum bounds of the y axis of hit area.
	 * </result>
	 */
	private float GetMaxY() {
		Bounds scrollSpriteBounds = _scrollSprite.GetWorldBounds();
		return (FPLUIUtils.GetMaxY(_hitArea.GetWorldBounds())-(scrollSpriteBounds.size.y/2));
	}
	
	/**
	 * <summary>
	 * Gets the minimum x position the scroll sprite can take inside the hit area
	 * </summary>
	 * <result>
	 * Float object containing the minimum bounds of the x axis of hit area.
	 * </result>
	 */
	private float GetMinX() {
		Bounds scrollSpriteBounds = _scrollSprite.GetWorldBounds();
		return (FPLUIUtils.GetMinX(_hitArea.GetWorldBounds())+(scrollSpriteBounds.size.x/2));
	}
	
	/**
	 * <summary>
	 * Gets the minimum y position the scroll sprite can take inside the hit area
	 * </summary>
	 * <result>
	 * Float object containing the minimum bounds of the y axis of hit area.
	 * </result>
	 */
	private float GetMinY() {
		Bounds scrollSpriteBounds = _scrollSprite.GetWorldBounds();
		return (FPLUIUtils.GetMinY(_hitArea.GetWorldBounds())+(scrollSpriteBounds.size.y/2));
	}
	
}
