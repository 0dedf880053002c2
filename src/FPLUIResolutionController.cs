using UnityEngine;

/**
 * <summary>
 * Class used to ensure that a given background image does not exceed the camera frustrom
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUIResolutionController : MonoBehaviour {
	/** 
	 * <summary>
	 * Background image to check for potential overflow past the camera frustrom
	 * </summary>
	 */
	public BELVONIASprite background;
	private void Start () {
		
		if(background) {
			// Get the world bounds of the camera
			Vector2 worldBottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f));
			Vector2 worldTopRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f));
			float worldLeft = worldBottomLeft.x;
			float worldBottom = worldBottomLeft.y;
			float worldRight = worldTopRight.x;
			float worldTop = worldTopRight.y;
		    
			// Calculate the scale difference between the two
			float worldWidth = (worldRight - worldLeft);
			float worldHeight = (worldTop - worldBottom);
			Bounds backgroundBounds = background.GetWorldBounds();
			Debug.Log("worldWidth = "+worldWidth+" worldHeight = "+worldHeight);
			float requiredXScale = worldWidth/backgroundBounds.size.x;
			float requiredYScale = worldHeight/backgroundBounds.size.y;
			Debug.Log("requiredYScale = "+requiredYScale+" requiredXScale = "+requiredXScale);
			
			// Apply the larger of the two scales to the main UI element
			float requiredScale = Mathf.Max(requiredXScale, requiredYScale);
			Vector3 localScale = transform.localScale;
			// Only x and y scale; z is left unchanged.
			localScale.x *= requiredScale;
			localScale.y *= requiredScale;
			transform.localScale = localScale;
		}
	}
}
