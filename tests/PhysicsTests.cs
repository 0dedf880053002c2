using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the contact messages its object gets.</summary>
public class ContactRecorder : MonoBehaviour
{
	public List<string> messages = new List<string>();
	public Collision lastCollision;
	public ControllerColliderHit lastHit;

	void OnCollisionEnter(Collision c) { messages.Add("collision:" + c.gameObject.name); lastCollision = c; }
	void OnTriggerEnter(Collider c) { messages.Add("trigger:" + c.gameObject.name); }
	void OnControllerColliderHit(ControllerColliderHit h) { messages.Add("hit:" + h.gameObject.name); lastHit = h; }
}

public class PhysicsTests
{
	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	[Fact]
	public void RaycastTakesTheNearestColliderOfTheMaskAndRaycastAllEvery()
	{
		using (new EngineTestScope())
		{
			GameObject near = Box("near", new Vector3(0, 0, 5), Vector3.one);
			GameObject far = Box("far", new Vector3(0, 0, 10), Vector3.one);
			far.layer = LayerMask.NameToLayer("Pins");
			Box("aside", new Vector3(5, 0, 5), Vector3.one);
			Ray ray = new Ray(Vector3.zero, Vector3.forward);

			RaycastHit hit;
			Assert.True(Physics.Raycast(ray, out hit, Mathf.Infinity, ~0));
			Assert.Same(near.transform, hit.transform);
			Assert.Equal(4.5f, hit.point.z, 3);
			Assert.True(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Pins")));
			Assert.Same(far.transform, hit.transform);
			Assert.False(Physics.Raycast(ray, out hit, 4f, ~0));
			Assert.Equal(2, Physics.RaycastAll(ray, 100f).Length);
			near.GetComponent<Collider>().enabled = false;
			Assert.Single(Physics.RaycastAll(ray, 100f));
		}
	}

	[Fact]
	public void OverlapSphereFindsTheBoundsWithinTheRadius()
	{
		using (new EngineTestScope())
		{
			Box("in", new Vector3(2, 0, 0), Vector3.one);
			Box("out", new Vector3(4, 0, 0), Vector3.one);
			Collider[] found = Physics.OverlapSphere(Vector3.zero, 2f);
			Assert.Single(found);
			Assert.Equal("in", found[0].gameObject.name);
		}
	}

	[Fact]
	public void AFallingBodyComesToRestOnTheFloor()
	{
		using (new EngineTestScope())
		{
			Box("floor", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
			GameObject ball = Box("ball", new Vector3(0, 3, 0), Vector3.one);
			Rigidbody body = ball.AddComponent<Rigidbody>();

			Assert.True(EngineTestScope.RunUntil(() => body.IsSleeping(), 300));
			Assert.Equal(0.5f, ball.transform.position.y, 2);
		}
	}

	[Fact]
	public void ABodyHitByAMovingOneTakesItsVelocityAndBothHearOnce()
	{
		using (new EngineTestScope())
		{
			GameObject mover = Box("mover", new Vector3(0, 0, 0), Vector3.one);
			Rigidbody moving = mover.AddComponent<Rigidbody>();
			moving.useGravity = false;
			moving.velocity = new Vector3(0, 0, 10);
			GameObject target = Box("target", new Vector3(0, 0, 3), Vector3.one);
			Rigidbody still = target.AddComponent<Rigidbody>();
			still.useGravity = false;
			ContactRecorder moverLog = mover.AddComponent<ContactRecorder>();
			ContactRecorder targetLog = target.AddComponent<ContactRecorder>();

			Engine.RunSeconds(1f);

			Assert.Equal(new List<string> { "collision:target" }, moverLog.messages);
			Assert.Equal(new List<string> { "collision:mover" }, targetLog.messages);
			Assert.Equal(10f, targetLog.lastCollision.relativeVelocity.magnitude, 3);
			Assert.Equal(10f, still.velocity.z, 3);
		}
	}

	[Fact]
	public void AForceAboveTheCentreTipsABodyOver()
	{
		using (new EngineTestScope())
		{
			Box("floor", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
			GameObject pin = Box("pin", new Vector3(0, 1, 0), new Vector3(0.3f, 2, 0.3f));
			Rigidbody body = pin.AddComponent<Rigidbody>();
			Engine.RunFrame();
			float before = Vector3.Angle(pin.transform.up, Vector3.up);

			body.AddForceAtPosition(new Vector3(0, 0, 100), new Vector3(0, 1.8f, 0));
			Engine.RunSeconds(0.5f);

			Assert.True(before < 1f);
			Assert.True(Vector3.Angle(pin.transform.up, Vector3.up) > 45f);
		}
	}

	[Fact]
	public void MoveStopsAtWallsStandsOnFloorsEntersTriggersAndPushesFreeBodies()
	{
		using (new EngineTestScope())
		{
			Box("floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 40));
			GameObject wall = Box("wall", new Vector3(0, 1, 6), new Vector3(20, 2, 1));
			GameObject gate = Box("gate", new Vector3(0, 1, 2), new Vector3(20, 2, 0.2f));
			gate.GetComponent<Collider>().isTrigger = true;
			GameObject crate = Box("crate", new Vector3(3, 0.5f, 4), Vector3.one);
			Rigidbody crateBody = crate.AddComponent<Rigidbody>();
			GameObject bear = new GameObject("bear");
			bear.transform.position = new Vector3(0, 1.5f, 0);
			CharacterController controller = bear.AddComponent<CharacterController>();
			controller.radius = 0.5f;
			controller.height = 2f;
			ContactRecorder log = bear.AddComponent<ContactRecorder>();
			Engine.RunFrame();

			controller.Move(new Vector3(0, -1f, 0));
			Assert.True(controller.isGrounded);
			Assert.Equal(1f, bear.transform.position.y, 3);

			controller.Move(new Vector3(0, 0, 10));
			Assert.Equal(5f, bear.transform.position.z, 3);
			Assert.Equal(CollisionFlags.Sides, controller.collisionFlags);
			Assert.Contains("trigger:gate", log.messages);
			Assert.Contains("hit:wall", log.messages);
			Assert.Equal(-1f, log.lastHit.normal.z, 3);

			controller.Move(new Vector3(3, 0, 0));
			controller.Move(new Vector3(0, 0, -1));
			Assert.Contains("collision:crate", log.messages);
			Assert.True(crateBody.velocity.z < 0f);
		}
	}
}
