/*
 * Checks that ResetScript, on a rigidbody object and on that object's child, puts both back to the
 * values set before the first frame and zeroes the body's velocity. It also checks that a reset
 * whose first argument is true takes the current position as the new start, which a later
 * ResetObject returns to.
 */
using UnityEngine;
using Xunit;

public class LaneObjectsTests
{
	[Fact]
	public void ResetScriptPutsItsObjectAndChildrenBackAndStopsTheBody()
	{
		using (new EngineTestScope())
		{
			GameObject pivot = new GameObject("pivot");
			pivot.transform.position = new Vector3(1, 2, 3);
			Rigidbody body = pivot.AddComponent<Rigidbody>();
			body.useGravity = false;
			ResetScript reset = pivot.AddComponent<ResetScript>();
			GameObject joint = new GameObject("joint");
			joint.transform.parent = pivot.transform;
			joint.transform.localPosition = new Vector3(0, 1, 0);
			joint.AddComponent<ResetScript>();
			Engine.RunFrame();

			body.velocity = new Vector3(0, 0, 5);
			// Ten frames at 5 units a second move the pivot off (1,2,3), so the later position
			// assert shows the reset rather than a body that never moved.
			Engine.RunFrames(10);
			joint.transform.localPosition = new Vector3(4, 4, 4);
			reset.Reset(false, true, true);

			Assert.Equal(new Vector3(1, 2, 3), pivot.transform.position);
			Assert.Equal(Vector3.zero, body.velocity);
			Assert.Equal(new Vector3(0, 1, 0), joint.transform.localPosition);

			// With reset, where it stands now becomes its start.
			pivot.transform.position = new Vector3(7, 0, 0);
			reset.Reset(true, false, true);
			pivot.transform.position = Vector3.zero;
			reset.ResetObject();
			Assert.Equal(new Vector3(7, 0, 0), pivot.transform.position);
		}
	}
}
