// Stand-in for the interstitial ad service: prints the ad it shows and closes it at once.
using System;
using UnityEngine;

public static class AdService
{
	private static int _adsShown;

	public static int AdsShown
	{
		get { return _adsShown; }
	}

	public static void ShowInterstitial(Action onClosed)
	{
		++_adsShown;
		Debug.Log("Ads: interstitial ad " + _adsShown + " shown");
		Debug.Log("Ads: interstitial ad " + _adsShown + " closed");
		if(onClosed != null)
			onClosed();
	}
}
