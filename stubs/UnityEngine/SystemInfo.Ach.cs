// Stand-in for the engine's SystemInfo.deviceModel (added by the achievements/analytics area): the name of this machine.
using System;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
	}
}
