/*
 * Spins the object in a loop when rotate is set, and on contact with the character hides it, moves
 * it to height 5 over three seconds and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class Collectable : MonoBehaviour {
	public bool rotate;
	
	// Use this for initialization
	public virtual void Start () {
		if (rotate)
			Rotate ();
	}
	
	/// <summary>
	/// iTween calls this by name when a spin completes, so each two-second, 360-degree turn starts
	/// the next one.
	/// </summary>
	void OnRotationEnded(){
		Rotate ();
	}
	
	void Rotate () {
		Hashtable args = new Hashtable();
		args.Add ("amount", new Vector3(0, 360, 0));
		args.Add ("time", 2.0f);
		args.Add ("easetype", "linear");
		args.Add ("oncomplete", "OnRotationEnded");
		args.Add ("oncompletetarget", gameObject);
		args.Add ("oncompleteparams", this);
		
		iTween.RotateAdd(gameObject, args);
	}

	void AnimationEnded() {
		Destroy(gameObject);
	}
	
	public void OnCollisionWithCharacter() {
			PolarBowlerUtils.SetVisible(gameObject, false);
			Hashtable args = new Hashtable();
			args.Add ("x", transform.position.x);
			args.Add ("y", 5.0f);
			args.Add ("z", transform.position.z);
			args.Add ("time", 3.0f);
			args.Add ("easetype", "linear");
			args.Add ("oncomplete", "AnimationEnded");
			args.Add ("oncompletetarget", gameObject);
			args.Add ("oncompleteparams", this);
			
			iTween.MoveTo(gameObject, args);
	}
}
