/*
 * Fades this object's material from its starting colour toward black as the object moves along z
 * past a start marker, reaching full black at an end marker; both markers are found once in Start
 * by tag.
 */
using UnityEngine;

/**
 * Darkens the object towards black as it moves past the start of the lane end.
 */
public class OpaqueScript : MonoBehaviour {

	protected EndLaneReferences _endLaneReferences;
	protected Material _material;
	protected Color _initialColor;


	// Use this for initialization
	void Start () {

		GameObject endLaneReferencesGO = GameObject.FindGameObjectWithTag (Definitions.END_LANE_REFERENCES);
		
		if (endLaneReferencesGO) {
			_endLaneReferences = endLaneReferencesGO.GetComponent<EndLaneReferences> ();
		}

		_material = this.gameObject.renderer.material;
		// Kept so each frame blends from the original colour rather than compounding earlier
		// darkening.
		_initialColor = _material.color;
	}
	
	void FixedUpdate () {
	
		if (_endLaneReferences && _endLaneReferences.startReference && _endLaneReferences.endReference && _material) {

			if (this.transform.position.z > _endLaneReferences.startReference.position.z) {

				// Fraction of the start-to-end distance: start 100, end 120, object 110 gives 0.5.
				// Beyond the end the value passes 1, and Color.Lerp clamps it to black.
				float alphaValue = (this.transform.position.z - _endLaneReferences.startReference.position.z) / (_endLaneReferences.endReference.position.z - _endLaneReferences.startReference.position.z);

				_material.color = Color.Lerp(_initialColor, Color.black, alphaValue);
			}
			
		}

	}
}
