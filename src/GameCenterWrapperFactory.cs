using UnityEngine;

/// <summary>
/// Hands out the GameCenterWrapper of the device's game service. The wrapper keeps no state of
/// its own, so one instance serves every caller.
/// </summary>
public class GameCenterWrapperFactory
{
	private static GameCenterWrapper _instance;

	public static GameCenterWrapper GetInstanceForCurrentDevice()
	{
		if(_instance == null)
			_instance = new SocialGameCenterWrapper();
		return _instance;
	}
}
