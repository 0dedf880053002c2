using System;
using UnityEngine;

/**
 * <summary>
 * The base class for most UIComponents
 * </summary>
 */
public class FPLUIComponent : MonoBehaviour
{	
	/**
	 * <summary>
	 * Delegate used to notify the active disable state of the component
	 * </summary>
	 */
	public delegate void OnComponentDelegate(FPLUIComponent sender);
	
	/**
	 * <summary>
	 * Custom object to identify individual component instances
	 * </summary>
	 */
	public object customTag = null;
	/**
	 * <summary>
	 * /// If you set this to true this component will be active even when all components are disable
	 * </summary>
	 */
	public bool ignoreAllComponentsDisable = false;
	
	/** boolean used to check if any of the components are active */
	protected static bool _isAComponentActive = false;
	/** boolean used to check if all the componetns are disable */
	protected static bool _areAllComponentsDisabled = false;
	/** boolean used to check if the current component is disabled */
	protected bool _isDisable = false;
	/** boolean used to check if the current componetn is active or not */
	protected bool _isActive = false;
	
	/** Delegate used to notify when the component is active */
	private OnComponentDelegate _onActivated;
	/** Delegate used to notify when the component is deactive */
	private OnComponentDelegate _onDeactivated;
	
	/** Object to handle tab input */
	private FPLUITabController _tabController = null;
	
	/**
	 * <summary>
	 * Controller used to handle tab input 
	 * </summary>
	 */
	public FPLUITabController TabController {
		get {
			return _tabController;
		}
		set {
			_tabController = value;
		}
	}
	
	/**
	 * <summary>
	 * Boolean used to disable all components
	 * </summary>
	 */
	public static bool AreAllComponentsDisabled {
		get {
			return FPLUIComponent._areAllComponentsDisabled;
		}
		set {
			FPLUIComponent._areAllComponentsDisabled = value;
		}
	}
	
	/**
	 * <summary>
	 * Check the disable state of a component
	 * </summary>
	 */
	public virtual bool IsDisable {
		get {
			// A component counts as disabled while another component is active, which keeps to one
			// interacting control at a time.
			return (_isDisable || (_areAllComponentsDisabled && !ignoreAllComponentsDisable) || (!_isActive && _isAComponentActive) );
		}
		set {
			_isDisable = value;
			// Disabling an active component releases the shared active flag so other components
			// can take input again.
			if(value == true && _isActive) {
				// If the user is active then de activate
				Deactivate();
			}
		}
	}
	
	/** 
	 * <summary>
	 * Delegate used to notify when the component is active
	 * </summary>
	 */
	public OnComponentDelegate OnActivated {
		get {
			return _onActivated;
		}
		set {
			_onActivated = value;
		}
	}
	/** 
	 * <summary>
	 * Delegate used to notify when the component is deactive
	 * </summary>
	 */
	public OnComponentDelegate OnDeactivated {
		get {
			return _onDeactivated;
		}
		set {
			_onDeactivated = value;
		}
	}
	
	/**
	 * <summary>
	 * Called once a frame. Checks if if the component is being tab controlled. Most components should use OnComponentUpdate for the native update method
	 * </summary>
	 */
	void Update()
	{	
		// When a tab controller is assigned, it drives the per-frame calls instead, so each
		// component is updated exactly once per frame.
		if(_tabController == null) {
			OnComponentUpdate();
		}
	}
	
	/**
	 * <summary>
	 * Called for physics udpates. If the controller is null it will call the OnComponentFixedUpdate of the 
	 * FPLUIComponent. Most components should implement OnComponentFixedUpdate if they need a 
	 * Fixed Update.
	 * </summary>
	 */
	protected virtual void FixedUpdate() {
		if(_tabController == null) {
			OnComponentFixedUpdate();
		}
	}
	
	/**
	 * <summary>
	 * Called for GUI udpates. If the controller is null it will call the OnComponentGUI of the 
	 * FPLUIComponent. Most components should implement OnComponentGUI if they need a 
	 * GUI Update.
	 * </summary>
	 */
	protected virtual void OnGUI() {
		if(_tabController == null) {
			OnComponentGUI();
		}	
	}
	
	/**
	 * <summary>
	 * Called at a interval matching the rate your game is drawing. Use this for game logic that needs to be called each drawing frame
	 * </summary>
	 */
	public virtual void OnComponentUpdate() {
		CheckForDeactivation();
	}
	
	/**
	 * <summary>
	 * If your component needs a physics update implement this method. This method is called as a fixed interval
	 * </summary>
	 */
	public virtual void OnComponentFixedUpdate() {}
	
	/**
	 * <summary>
	 * If your component needs a GUI update implement this method. This method is called as a fixed interval
	 * </summary>
	 */
	public virtual void OnComponentGUI() {}
	
	/**
	 * <summary>
	 * Used to deactivate all components if the the all disable components boolean is true
	 * </summary>
	 */
	protected virtual void CheckForDeactivation() {
		if(_isActive && _areAllComponentsDisabled && !ignoreAllComponentsDisable) {
			Deactivate();
		}
	}
	
	/**
	 * <summary>
	 * Sets the components acitve state to active and calls the OnActivated method
	 * </summary>
	 */
	protected virtual void Activate() {
		// Only one component can be active at a time; an Activate call while another is active
		// does nothing, and the activated callback does not fire.
		if(!_isAComponentActive) {
			_isActive = true;
			_isAComponentActive = true;
			if(_onActivated != null)
			{
				_onActivated(this);
			}		
		}
	}
	
	/**
	 * <summary>
	 * If the component is active, sets it to inactive and calls the OnDeactivated method
	 * </summary>
	 */
	protected virtual void Deactivate() {
		if(_isActive)
		{
			_isActive = false;
			// The shared flag is cleared only by the component that owns it, because of the
			// _isActive check above.
			_isAComponentActive = false;
			if(_onDeactivated != null)
			{
				_onDeactivated(this);
			}
		}
	}
	
	/**
	 * <summary>
	 * Called when the object becomes disable
	 * </summary>
	 */
	protected virtual void OnDisable() {
		// Releases the shared active flag when the object goes away mid-interaction; otherwise
		// every other component would stay disabled.
		if(_isActive) {
			Deactivate();
		}
	}
	
	/**
	 * <summary>
	 * Called when the object is destroyed
	 * </summary>
	 */
	protected virtual void OnDestroy() {
		if(_isActive) {
			Deactivate();
		}
	}
	
}
