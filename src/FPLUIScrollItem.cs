using UnityEngine;

//Base class used to help to implement a list of UI components using BELVONIAScroll panel
//Each FPLUIScrollItem has a BELVONIASprite named hit_area child of itself, this object will be used to know the size of the FPLUIScrollItem
[ExecuteInEditMode]
public class FPLUIScrollItem : MonoBehaviour
{
	//Name of the child object that holds the sprite that will be used to know the size of this FPLUIScrollItem (see belvonia_hit_area.prefab)
	private const string HIT_AREA_SPRITE_NAME = "hit_area";
	
	//BELVONIASprite of the hit_area that will be used for calculate the size of this FPLUIScrollItem
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	
	//Get/Set of IsVisible (decides if the FPLUIScrollItem will be enabled or not)
	public virtual bool IsVisible
	{
		get 
		{
			// gameObject.active reads only this object's own active flag, not whether its parents
			// are active.
			return gameObject.active;
		}
		set 
		{
			//Enable/Disable all children, not only the top one.
			gameObject.SetActiveRecursively(value);
		}
	}
	
	//Called at the first time this object is loaded
	private void Awake()
	{
		//when the variable _sprite has not a BELVONIASprite assigned, search for one in the child object named hit_area		
		if(!_sprite)
		{
			// Found only if hit_area is a direct child; deeper children are not searched.
			var hitArea = transform.Find(HIT_AREA_SPRITE_NAME);
			if(hitArea)
			{
				_sprite = hitArea.GetComponent<BELVONIASprite>();
			}
		}
	}
	
	//This functions find and retrieve the size (width + height) in world coordinates measured with the hit_area
	public virtual Bounds GetWorldBounds()
	{
		//Enable if the object is disabled
		if (!gameObject.active)
		{
			// The item is switched on as a side effect, because the bounds are read from the
			// hit_area sprite. Callers that only wanted a measurement will find the item visible
			// afterwards.
			gameObject.SetActiveRecursively (true);
		}

		//Return the size of the hit_area (BELVONIASprite)
		return _sprite.GetWorldBounds();
	}	
}
