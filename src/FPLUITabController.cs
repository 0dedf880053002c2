using System.Collections.Generic;
using UnityEngine;

/**
 * <summary>
 * Class used to provide tab entry between components if all components are not disable
 * </summary>
 */
public class FPLUITabController : MonoBehaviour
{
	/** List of tabable components */
	public List<FPLUIComponent> tabableComponents;
	
	/** 
	 * <summary>
	 * Called when the object is created. Assigns this controller to the listed components
	 * </summary>
	 */
	void Awake()
	{
		foreach(FPLUIComponent component in tabableComponents)
		{
			// Inactive components get this controller too, so once active they are driven only by
			// Update below.
			component.TabController = this;
		}
	}
	
	/**
	 * <summary>
	 * Called each frame
	 * </summary>
	 */
	void Update()
	{
		foreach(FPLUIComponent component in tabableComponents)
		{
			if(component.gameObject.active)
			{
				// The order of the list sets the order in which components update each frame.
				component.OnComponentUpdate();
			}
		}
	}
	
	/** 
	 * <summary>
	 * Called for physics updates
	 * </summary>
	 */
	void FixedUpdate()
	{
		foreach(FPLUIComponent component in tabableComponents)
		{
			if(component.gameObject.active)
			{
				component.OnComponentFixedUpdate();
			}
		}
	}
	
	/** 
	 * <summary>
	 * Called for GUI updates
	 * </summary>
	 */
	void OnGUI()
	{
		foreach(FPLUIComponent component in tabableComponents)
		{
			if(component.gameObject.active)
			{
				component.OnComponentGUI();
			}
		}
	}
	
}
