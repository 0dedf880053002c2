using UnityEngine;

/// <summary>
/// The slingshot that the character makes again from its prefab for each throw.
/// </summary>
public class SlingShoot : MonoBehaviour
{
	public Transform ballJoint;     /**< The end of the sling that holds the bear */
	public Transform springJoint;   /**< Where the sling is tied, which the bear faces while pulled */
}
