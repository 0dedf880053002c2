using UnityEngine;

/// <summary>
/// The device's tilt for the tilt controls: Input.acceleration through a low-pass filter, so the
/// shaking of the hand does not steer.
/// </summary>
public static class Accelerometer
{
	private const float FILTER_TIME = 0.1f;    /**< Seconds the filtered value takes to follow most of a change */

	private static Vector3 _filteredAcceleration;

	/// <summary>
	/// Moves the filtered value toward the current acceleration; call once a frame.
	/// </summary>
	public static Vector3 UpdateAccelerometer()
	{
		float deltaTime = Time.deltaTime;
		_filteredAcceleration = Vector3.Lerp(_filteredAcceleration, Input.acceleration, deltaTime / (deltaTime + FILTER_TIME));
		return _filteredAcceleration;
	}
}
