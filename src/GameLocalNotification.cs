using UnityEngine;

/// <summary>
/// This provides a convenient way to schedule local notifications
/// </summary>
public interface GameLocalNotification
{	
	/// <summary>
	/// Schedule this local notification
	/// </summary>
	void Schedule();
}
