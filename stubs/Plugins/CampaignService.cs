// Stand-in for the sponsored-campaign service: offers one blank campaign and prints what it shows.
using System;
using UnityEngine;

public static class CampaignService
{
	private const string BLANK_CAMPAIGN = "blank";

	/// <summary>
	/// Name of the campaign on offer (one blank campaign, no art).
	/// </summary>
	public static string GetAvailableCampaign()
	{
		return BLANK_CAMPAIGN;
	}

	/// <summary>
	/// Prints the campaign and closes it, then calls onClosed.
	/// </summary>
	public static void ShowCampaign(string campaign, Action onClosed)
	{
		Debug.Log("Campaign: showing " + campaign);
		Debug.Log("Campaign: " + campaign + " closed");
		if(onClosed != null)
			onClosed();
	}
}
