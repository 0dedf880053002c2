using UnityEngine;

/// <summary>
/// Script that put no destroyable object destroyable when a force apply to it.
/// </summary>
public class DestroyableObjects : MonoBehaviour {

	private float _forcePower = 10f;

	/// <summary>
	/// Event when this object collide with other object.
	/// </summary>
	private void OnCollisionEnter(Collision pCol) {
		// Compares relative speed in units per second, so a fast object hitting one at rest counts
		// the same as the reverse. Hits at exactly 10 are ignored.
		if (pCol.relativeVelocity.magnitude > _forcePower) {
			Destroy (this.gameObject);
		}
	}


}
