// Small working replacement for the modified CharacterMotor of Unity's standard character controllers (with its sleep flag): each fixed step it moves its CharacterController by its velocity unless asleep.
using UnityEngine;

/// <summary>
/// The velocity is the game's to set. On the ground the horizontal speed wears off by
/// maxGroundAcceleration each second and a fall stops; in the air gravity pulls it down.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	/// <summary>While set the character stays where it is; its velocity is kept for when it wakes.</summary>
	public bool sleep;

	public CharacterMotorMovement movement = new CharacterMotorMovement();

	void FixedUpdate()
	{
		CharacterController controller = GetComponent<CharacterController>();
		if (sleep || !controller.enabled)
			return;

		float deltaTime = Time.deltaTime;
		Vector3 velocity = movement.velocity;
		if (controller.isGrounded)
		{
			Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
			float speed = horizontal.magnitude;
			float slowed = Mathf.Max(0f, speed - movement.maxGroundAcceleration * deltaTime);
			if (speed > 0f)
				horizontal = horizontal * (slowed / speed);
			velocity = new Vector3(horizontal.x, Mathf.Min(velocity.y, 0f), horizontal.z);
		}
		velocity.y -= movement.gravity * deltaTime;
		movement.velocity = velocity;

		// The hit messages sent during the move may set a new velocity.
		controller.Move(velocity * deltaTime);
		if (controller.isGrounded && movement.velocity.y < 0f)
			movement.velocity = new Vector3(movement.velocity.x, 0f, movement.velocity.z);
	}
}

[System.Serializable]
public class CharacterMotorMovement
{
	public Vector3 velocity;
	public float gravity = 10f;
	public float maxGroundAcceleration = 30f;
}
