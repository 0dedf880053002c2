using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an "achievement unlocked" banner with the achievement's name over the game for a few
/// seconds. Achievements unlocked together are shown one after the other. The controller lives on
/// an object of its own that survives level loads, made on the first banner.
/// </summary>
public class AchievementOverlayController : MonoBehaviour
{
	private const string OVERLAY_NAME = "AchievementOverlay";
	private const string BANNER_NAME = "AchievementBanner";
	private const float BANNER_TIME = 3f;

	private static AchievementOverlayController _instance;

	private Queue<AchievementData> _pendingBanners = new Queue<AchievementData>();
	private GameObject _banner;
	private float _bannerEndTime;

	public static void ShowAchievementBanner(AchievementData achievement)
	{
		if(_instance == null)
		{
			GameObject overlay = new GameObject(OVERLAY_NAME);
			DontDestroyOnLoad(overlay);
			_instance = overlay.AddComponent<AchievementOverlayController>();
		}

		_instance._pendingBanners.Enqueue(new AchievementData(achievement));
	}

	void Update()
	{
		if(_banner != null && Time.time >= _bannerEndTime)
		{
			Destroy(_banner);
			_banner = null;
		}

		if(_banner == null && _pendingBanners.Count > 0)
		{
			ShowBanner(_pendingBanners.Dequeue());
		}
	}

	private void ShowBanner(AchievementData achievement)
	{
		_banner = new GameObject(BANNER_NAME);
		_banner.transform.parent = transform;
		// The text component looks up its mesh parts when it wakes up.
		_banner.AddComponent<MeshFilter>();
		_banner.AddComponent<MeshRenderer>();
		BELVONIAText text = _banner.AddComponent<BELVONIAText>();
		text.Text = BELVONIALocalizer.LocalizeText(achievement.Name);
		_bannerEndTime = Time.time + BANNER_TIME;

		Debug.Log("Achievement unlocked: " + achievement.Name);
	}
}
