using UnityEngine;

/// <summary>
/// Shows an interstitial ad between frames. The frames played since the last ad are counted in
/// currentFramesPlayer; when they reach the number stored under
/// Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY (set by the server's game modifier message), an ad
/// is shown and the count starts again. No number stored, NO_ADS_SHOULD_BE_SHOWN, or the
/// RemoveAds purchase means no ads. The slingshot drag is stopped while an ad is up.
/// </summary>
public class AddSystemManager : MonoBehaviour
{
	private const string ADD_SYSTEM_MANAGER = "AddSystemManager";

	public static int currentFramesPlayer;

	private static AddSystemManager _singleton;

	private bool _stopDrag;

	public static AddSystemManager Singleton
	{
		get
		{
			if(_singleton == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag(Definitions.AD_SYSTEM_MANAGER);
				if(obj == null)
				{
					obj = new GameObject(ADD_SYSTEM_MANAGER);
					_singleton = obj.AddComponent<AddSystemManager>();
				}
				else
				{
					_singleton = obj.GetComponent<AddSystemManager>();
				}
			}
			return _singleton;
		}
	}

	public bool StopDrag
	{
		get { return _stopDrag; }
		set { _stopDrag = value; }
	}

	public void CheckForNextAd()
	{
		if(PlayerPrefs.HasKey(Definitions.REMOVE_ADS) || !PlayerPrefs.HasKey(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY))
			return;

		int framesBeforeAd = PlayerPrefs.GetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY);
		if(framesBeforeAd != Definitions.NO_ADS_SHOULD_BE_SHOWN && currentFramesPlayer >= framesBeforeAd)
		{
			currentFramesPlayer = 0;
			_stopDrag = true;
			AdService.ShowInterstitial(OnAdClosed);
		}
	}

	private void OnAdClosed()
	{
		_stopDrag = false;
	}
}
