/*
 * Uses iTween to move handAnimation 10 units down and back in a linear ping-pong loop, with each
 * leg taking 0.5 s.
 */
using UnityEngine;

public class HandAnimation : MonoBehaviour {
	public GameObject handAnimation;
		
	void Start () {
		Vector3 finalTweenPosition = new Vector3(handAnimation.transform.position.x, handAnimation.transform.position.y-10.0f, handAnimation.transform.position.z);
			
		iTween.MoveTo(handAnimation, iTween.Hash("position", finalTweenPosition, "time", 0.5f, "easetype", "linear", "looptype", "pingPong", "oncompletetarget", handAnimation));
	}
}
