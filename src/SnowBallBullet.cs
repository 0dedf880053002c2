using UnityEngine;

//Projectile that is created when using the SnowBall power
public class SnowBallBullet : MonoBehaviour {
	private AudioSource _soundFX;

	void Start(){
		_soundFX = gameObject.GetComponent<AudioSource>();
		if (_soundFX){
			_soundFX.Play();
		}
	}
		
	/// <summary>
	/// A player hit by a bullet is pushed with the bullet's momentum at each contact point. Bullets
	/// are removed only when they touch a pin, and then after 3 seconds.
	/// </summary>
	public void OnCollisionEnter(Collision pCol){
			if (pCol.gameObject.tag == Definitions.PLAYER_TAG)
			{
				foreach(ContactPoint hit in pCol.contacts){
					pCol.rigidbody.AddForceAtPosition(hit.normal*-1*this.rigidbody.velocity.magnitude*this.rigidbody.mass, hit.point);
					pCol.rigidbody.useGravity = true;
				}
			}
		
		if (pCol.gameObject.tag == Definitions.PIN_TAG)
			Destroy(gameObject, 3.0f);
	}
	
	// Bullet will shoot to target
	public Vector3 BallisticVel (Transform target, float angle) {
		Vector3 dir = target.position - transform.position;  // get target direction
		// This is the height difference of the target from the bullet, used below to adjust the
		// range.
		float h = dir.y;                                     // get height difference
		dir.y = 0;                                           // retain only the horizontal direction
		float dist = dir.magnitude;                          // get horizontal distance
		float a = angle * Mathf.Deg2Rad;                     // convert angle to radians
		dir.y = dist * Mathf.Tan(a);                         // set dir to the elevation angle
		dist += h / Mathf.Tan (a);                           // correct for small height differences
		// This is the range formula v = sqrt(d*g/sin 2a). With d = 10, g = 9.81 and a = 2 degrees,
		// sin 4 degrees is about 0.0698, which gives v of about 37.5.
		float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2*a));  // calculate the velocity magnitude
		// A negative value under the root gives NaN, for example when the target is too high. Zero
		// is returned so the caller can use the fallback.
		if (float.IsNaN(vel))
			return Vector3.zero;
		return vel * dir.normalized;                         // return the most early or late trajectory
	}
	
	public void Shoot(Transform pTarget, Vector3 playerPos){
		// The launch angle is a flat 2 degrees, and the speed is scaled up by 1.5 times. If no
		// launch is possible, the bullet flies straight at the target at 1200.
		Vector3 shootVel = BallisticVel(pTarget, 2.0f)*1.5f;
		if (shootVel.magnitude != 0.0f)
			rigidbody.velocity = shootVel;
		else
			rigidbody.velocity = (pTarget.transform.position - transform.position).normalized * 1200.0f;
	}
}
