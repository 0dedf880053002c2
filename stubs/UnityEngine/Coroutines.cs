// Stand-in for the Unity engine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
namespace UnityEngine
{
	public partial class YieldInstruction { }

	/// <summary>A running coroutine: yielding it waits until it ends.</summary>
	public sealed partial class Coroutine : YieldInstruction
	{
		internal bool finished;
		internal Coroutine() { }
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public sealed partial class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>An operation that has already finished (the stand-in does its work at once).</summary>
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
