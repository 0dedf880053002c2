/*
 * Holds a shared quality setting, which is set to HIGH when this component starts.
 */
using UnityEngine;

public class GraphicsManager : MonoBehaviour
{
	public enum CURRENT_QUALITY
	{
		HIGH,
		LOW
		
	};
	
	public static CURRENT_QUALITY currentQuality;
	
	public GameObject[]	highQualityObjects;
	
	void Start () 
	{
		currentQuality = CURRENT_QUALITY.HIGH;
	}
}
