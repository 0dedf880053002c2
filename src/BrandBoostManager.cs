using System;
using UnityEngine;

/// <summary>
/// The sponsored "brand boost": a campaign from the campaign service that the player can watch
/// for a free crate, from the crate screen's promo button or from the free crate banner on the
/// HUD. Once the banner is closed, no campaign is offered again until a new game starts from the
/// main menu. The slingshot drag is stopped while a campaign is shown.
/// </summary>
public class BrandBoostManager : MonoBehaviour
{
	private const string BRAND_BOOST_MANAGER = "BrandBoostManager";

	public static bool campaingAvailable;

	public event Action<BrandBoostManager> OnBrandBoostFinished;

	private static BrandBoostManager _singleton;

	private string _campaign;
	private bool _isShowing;
	private bool _isLoadedFromHud;
	private bool _stopDrag;
	private bool _hideBannerThisSession;

	public static BrandBoostManager Singleton
	{
		get
		{
			if(_singleton == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag(Definitions.BRAND_BOOST_MANAGER);
				if(obj == null)
				{
					obj = new GameObject(BRAND_BOOST_MANAGER);
					_singleton = obj.AddComponent<BrandBoostManager>();
				}
				else
				{
					_singleton = obj.GetComponent<BrandBoostManager>();
				}
			}
			return _singleton;
		}
	}

	/// <summary>
	/// True when the campaign was opened from the HUD banner rather than the crate screen.
	/// </summary>
	public bool IsLoadedFromHud
	{
		get { return _isLoadedFromHud; }
		set { _isLoadedFromHud = value; }
	}

	public bool StopDrag
	{
		get { return _stopDrag; }
		set { _stopDrag = value; }
	}

	public bool HideBannerThisSession
	{
		get { return _hideBannerThisSession; }
		set { _hideBannerThisSession = value; }
	}

	public void CheckForCampaign()
	{
		_campaign = _hideBannerThisSession ? null : CampaignService.GetAvailableCampaign();
		campaingAvailable = _campaign != null;
	}

	public void ShowBrandBoost()
	{
		CheckForCampaign();
		if(!campaingAvailable || _isShowing)
			return;

		_isShowing = true;
		_stopDrag = true;
		CampaignService.ShowCampaign(_campaign, OnCampaignClosed);
	}

	public void HideBrandBoost()
	{
		_isShowing = false;
		_stopDrag = false;
	}

	/// <summary>
	/// Watching the campaign earns a free crate. On the crate screen it is opened right away;
	/// from the HUD it waits for the next crate screen.
	/// </summary>
	private void OnCampaignClosed()
	{
		if(!_isShowing)
			return;

		HideBrandBoost();
		CrateSelector.numberOfCrates += 1;
		if(!_isLoadedFromHud)
		{
			CrateSelector._isWaitForTap = false;
			CrateSelector._updateCrateAmount = true;
		}

		if(OnBrandBoostFinished != null)
			OnBrandBoostFinished(this);
	}
}
