using UnityEngine;

/*
EndLaneReference for Sling Shot Slider 
*/
public class EndLaneReferences : MonoBehaviour 
{	
	// References for endLate
	public Transform startReference;
	/// <summary>
	/// Marks the start and end of the lane for the slingshot slider.
	/// </summary>
	public Transform endReference;	
}
