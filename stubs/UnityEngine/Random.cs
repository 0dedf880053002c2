// Stand-in for the Unity engine's Random: a seedable generator (Range with Unity's inclusive/exclusive ends).
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random generator = new System.Random(0);

		public static int seed { set { generator = new System.Random(value); } }

		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

		/// <summary>An int in [min, max); min when max is not above min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}
}
