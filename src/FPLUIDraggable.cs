using System;
using UnityEngine;

/**
 * <summary>
 * Class used to handle logic for dragging things in the GUI
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUIDraggable : FPLUIComponent
{
	/**
	 * <summary>
	 * Delegate used to notify the state of the drag action		
	 * </summary>
	 */
	public delegate void OnDragDelegate(FPLUIDraggable sender);
	/**
	 * <summary>
	 * The various ways we can drag an object
	 * </summary>
	 */	
	public enum DragTypes {
		/** The objects center will be moved to the mouse position as the mouse is dragged*/
		DragFromCenter,
		/** The position of the object when the drag started will be held relative to the mouse*/
		DragFromInitialMousePosition
	}
	
	/** The type of dragging */
	public DragTypes dragType = DragTypes.DragFromCenter;
	/** Checks for touch on this UI element */
	public bool checkForTouch = true;
	
	/** boolean used to to check if the mouse is dragging */
	bool _isMouseDragging = false;
	/** Vector3 used to store the initial position of the object */
	private Vector3 _initialPosition;
	/** Vector to store the initial draggin position */
	private Vector3 _initialDraggingPosition;
	/** Vector to store the initial draggin position of the mouse */
	private Vector3 _initialDraggingMousePosition;
	
	/**
	 * <summary>
	 * Sprite that is being used on the draggable object
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	/** On drag complete event method reference variable*/
	private OnDragDelegate _onDragComplete = null;	
	/** On drag started event method reference variable*/
	private OnDragDelegate _onDragStarted = null;	
	/** On drag updated event method reference variable*/
	private OnDragDelegate _onDragUpdated = null;
	
	/**
	 * <summary>
	 * Sprite that is being used on the draggable object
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
	 * Initial position of the drag object
	 * </summary>
	 */
	public Vector3 InitialPosition {
		get {
			return _initialPosition;
		}
		set {
			_initialPosition = value;
		}
	}
	
	/**
	 * <summary>
	 * Initial position of the drag object when the drag starts
	 * </summary>
	 */
	public Vector3 InitialDraggingPosition {
		get {
			return _initialDraggingPosition;
		}
		set {
			_initialDraggingPosition = value;
		}
	}
	
	/**
	 * <summary>
	 * Event triggered when the drag completes. Delegate of type OnDragDelegate
	 * </summary>
	 */
	public OnDragDelegate OnDragComplete {
		get {
			return _onDragComplete;
		}
		set {
			_onDragComplete = value;
		}
	}
	
	/**
	 * <summary>
	 * Event triggered each frame while the object is dragged. Delegate of type OnDragDelegate
	 * </summary>
	 */
	public OnDragDelegate OnDragUpdated {
		get {
			return _onDragUpdated;
		}
		set {
			_onDragUpdated = value;
		}
	}
	
	/**
	 * <summary>
	 * Event triggered when the drag starts. Delegate of type OnDragDelegate
	 * </summary>
	 */
	public OnDragDelegate OnDragStarted {
		get {
			return _onDragStarted;
		}
		set {
			_onDragStarted = value;
		}
	}
	
	/**
	 * <summary>
	 * Called when the object is first started
	 * </summary>
	 */
	protected virtual void Awake() {
		if(!_sprite) {
			_sprite = GetComponent<BELVONIASprite>();
		}	
	}
	
	/**
	 * <summary>
	 * Called after Awake. Initializes the initial position of the draggable object
	 * </summary>
	 */
	protected virtual void Start() {
		_initialPosition = transform.position;
	}
	
	/**
	 * <summary>
	 * Handles dragging logic
	 * </summary>
	 */
	public override void OnComponentUpdate()
	{
		base.OnComponentUpdate();
		if(!IsDisable) {
			UpdateDragging();
		}
	}
	
	/**
	 * <summary>
	 * Updates the dragging logic based on different inputs
	 * </summary>
	 */
	protected virtual void UpdateDragging() {
		if(!_isMouseDragging && Input.GetMouseButtonDown(0))
		{
			// With checkForTouch off, a mouse press anywhere on screen starts the drag.
			if(!checkForTouch || _sprite.HitTest(Input.mousePosition)) {
				StartDragging();
			}
		}
				
		// This check comes before the move step, so on the release frame the object is not moved
		// again.
		if(_isMouseDragging && Input.GetMouseButtonUp(0))
		{
			EndDragging();
		}
		
		if(_isMouseDragging)
		{
			switch(dragType) {
				case DragTypes.DragFromCenter:
					Vector2 mousePosition = FPLUIUtils.GetMousePosition();
					// The z value is kept so dragging never changes draw order or depth.
					transform.position = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
					break;
				
				case DragTypes.DragFromInitialMousePosition:
					Vector2 currentMousePosition = FPLUIUtils.GetMousePosition();
					Vector3 currentMousePosition3D = new Vector3(currentMousePosition.x, currentMousePosition.y, transform.position.z);
					// The offset keeps the grab point under the cursor; an object at (2,3) grabbed
					// at (1,1) and dragged to (4,5) ends at (5,7).
					Vector3 offset = currentMousePosition3D - _initialDraggingMousePosition;
					transform.position = _initialDraggingPosition + offset;
					break;
			}
			
			if(_onDragUpdated != null) {
				_onDragUpdated(this);
			}
		}
	}
	
	/**
	 * <summary>
	 * Logic for when the drag starts
	 * </summary>
	 */
	protected virtual void StartDragging()
	{
		_isMouseDragging = true;
		// The start positions are captured before Activate so they are set even when another
		// component is already active and Activate does nothing.
		_initialDraggingPosition = transform.position;
		Vector2 mousePosition = FPLUIUtils.GetMousePosition();
		_initialDraggingMousePosition = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
		
		// If another component is active, this drag still runs but the component does not become
		// the active one.
		Activate();
		
		if(_onDragStarted != null)
		{
			_onDragStarted(this);
		}
	}
	
	/**
	 * <summary>
	 * Logic for when the drag ends
	 * </summary>
	 */
	protected virtual void EndDragging()
	{
		_isMouseDragging = false;
		
		// Deactivate runs before the complete callback so a listener sees every component free
		// again.
		Deactivate();
		
		if(_onDragComplete != null)
		{
			_onDragComplete(this);
		}
	}
	
	/** 
	 * <summary>
	 * Resets the position of the draggable object to its initial position
	 * </summary>
	 */
	public virtual void ResetPosition() {
		transform.position = _initialPosition;
	}
	
}
