/// <summary>
/// Linear interpolation between two values and its inverse.
/// </summary>
public class BELVONIAMath
{
	// The value at t of the way from start to end: t = 0 gives start and t = 1 gives end.
	public static float LinearBezier(float start, float end, float t)
	{
		return start + (end - start) * t;
	}
	
	// How far value lies from start to end: start gives 0 and end gives 1.
	public static float InverseLinearBezier(float value, float start, float end)
	{
		return (value - start) / (end - start);
	}
}
