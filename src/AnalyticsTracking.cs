/*
 * Every public event method builds a string-to-string parameter dictionary, or passes null, and
 * goes through SendEvent, so the SDK session is opened lazily by whichever event comes first in a
 * run. StartSession logs an application event before that first event, and OnApplicationQuit logs
 * the application end and closes the session. The component is reached through Singleton, which
 * reuses an object carrying the analytics tag or creates a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using WildTangent.Analytics;

/// <summary>
/// The game's analytics: turns the game's events into analytics events named as in Definitions
/// and hands them to the analytics SDK. The SDK session starts with the first event, under the
/// partner, site and game names of the platform, store and build.
/// </summary>
public class AnalyticsTracking : MonoBehaviour
{
	private const string ANALYTICS_TRACKING = "AnalyticsTracking";

	// Parameter names of the game's own events.
	private const string GAME_TYPE = "gameType";
	private const string END_TYPE = "endType";
	private const string COUNT = "count";
	private const string ROUND = "round";
	private const string POLAR_BONUS = "polarBonus";
	private const string GUTTERS = "gutters";

	private static AnalyticsTracking _singleton;

	public static AnalyticsTracking Singleton
	{
		get
		{
			// The lookup runs only while no instance is cached. Unity's null check also treats a
			// destroyed component as null, so a destroyed instance is looked up or created again.
			if(_singleton == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag(Definitions.ANALYTICS_TRACKING_TAG);
				if(obj == null)
				{
					obj = new GameObject(ANALYTICS_TRACKING);
					_singleton = obj.AddComponent<AnalyticsTracking>();
				}
				else
				{
					_singleton = obj.GetComponent<AnalyticsTracking>();
				}
			}
			return _singleton;
		}
	}

	public void StartNewGameEvent(string gameType)
	{
		SendEvent(Definitions.GAME_SESSION, Definitions.START, GameParameters(gameType));
	}

	public void EndGameEvent(string endType, string gameType)
	{
		Dictionary<string, string> parameters = GameParameters(gameType);
		// The end type joins the gameType entry in the same dictionary, so the end event carries
		// both parameters.
		parameters[END_TYPE] = endType;
		SendEvent(Definitions.GAME_SESSION, Definitions.END, parameters);
	}

	public void GameStatsEvent(string gameType, int currentRound, int polarScoreBonus, float numberOfGutters)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters[ROUND] = currentRound.ToString();
		parameters[POLAR_BONUS] = polarScoreBonus.ToString();
		parameters[GUTTERS] = numberOfGutters.ToString();
		// Unlike the session events, the game type is sent here as the action rather than as a
		// parameter.
		SendEvent(Definitions.GAME_STATS, gameType, parameters);
	}

	public void GameSettingsStats(string gameType, float framesWithBumperOn, float framesWithAltControl)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters[Definitions.BUMPERS] = framesWithBumperOn.ToString();
		parameters[Definitions.ALT_CONTROLS] = framesWithAltControl.ToString();
		SendEvent(Definitions.SETTING_STATS, gameType, parameters);
	}

	public void ItemStatsEvent(string gameType, int count)
	{
		// Each item event sends the BOOST or CRATE constant as its action, and gameType plus count
		// as parameters.
		SendEvent(Definitions.ITEM_STATS, Definitions.BOOST, ItemParameters(gameType, count));
	}

	public void ItemDropEvent(string gameType, int count)
	{
		SendEvent(Definitions.ITEM_DROP, Definitions.CRATE, ItemParameters(gameType, count));
	}

	public void ItemPickupEvent(string gameType, int count)
	{
		SendEvent(Definitions.ITEM_PICKUP, Definitions.CRATE, ItemParameters(gameType, count));
	}

	public void ItemCollectedEvent(string gameType, int count)
	{
		SendEvent(Definitions.ITEM_COLLECTED, Definitions.BOOST, ItemParameters(gameType, count));
	}

	public void ItemUsedEvent(string gameType, int count)
	{
		SendEvent(Definitions.ITEM_USED, Definitions.BOOST, ItemParameters(gameType, count));
	}

	public void AchievementsEvent(string achievementId)
	{
		// With null parameters, the event carries only its name and action.
		SendEvent(Definitions.ACHIEVEMENTS, achievementId, null);
	}

	public void TutorialStepEvent(string step)
	{
		SendEvent(Definitions.TUTORIAL, step, null);
	}

	void OnApplicationQuit()
	{
		// If no event was sent during the run, no session exists and nothing is logged at quit.
		if(AnalyticsSession.IsStarted)
		{
			AnalyticsSession.LogEvent(Definitions.APPLICATION, Definitions.END, null);
			AnalyticsSession.End();
		}
	}

	private void SendEvent(string eventName, string action, Dictionary<string, string> parameters)
	{
		if(!AnalyticsSession.IsStarted)
			StartSession();
		AnalyticsSession.LogEvent(eventName, action, parameters);
	}

	/// <summary>
	/// The main menu stores "true" under FIRST_APPLICATION_LAUNCH during the first run of the
	/// application, so the application event tells the first launch from the others.
	/// </summary>
	private void StartSession()
	{
		Dictionary<string, string> device = new Dictionary<string, string>();
		device[Definitions.OPERATING_SYSTEM] = SystemInfo.operatingSystem;
		device[Definitions.DEVICE_MODEL] = SystemInfo.deviceModel;
		device[Definitions.ANALYTICS_DISTRIBUTOR] = GetDistributor();

		// On iPhone only the PRODUCTION flag picks the names. On other platforms a non-production
		// build always uses the Android development names, whatever the distributor. A production
		// build picks by CURRENT_ANDROID_DISTRIBUTOR, and any value other than the two checked
		// falls to the ANDROID_GOOGLE_PLAY names.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Definitions.PRODUCTION)
				AnalyticsSession.Start(Definitions.IPHONE_PRODUCTION_PARTNER_NAME, Definitions.IPHONE_PRODUCTION_SITE_NAME, Definitions.IPHONE_PRODUCTION_GAME_NAME, device);
			else
				AnalyticsSession.Start(Definitions.IPHONE_DEVELOPMENT_PARTNER_NAME, Definitions.IPHONE_DEVELOPMENT_SITE_NAME, Definitions.IPHONE_DEVELOPMENT_GAME_NAME, device);
		}
		else if(!Definitions.PRODUCTION)
			AnalyticsSession.Start(Definitions.ANDROID_DEVELOPMENT_PARTNER_NAME, Definitions.ANDROID_DEVELOPMENT_SITE_NAME, Definitions.ANDROID_DEVELOPMENT_GAME_NAME, device);
		else if(Definitions.CURRENT_ANDROID_DISTRIBUTOR == Definitions.AMAZON_DISTRIBUTOR)
			AnalyticsSession.Start(Definitions.ANDROID_AMAZON_PARTNER_NAME, Definitions.ANDROID_AMAZON_SITE_NAME, Definitions.ANDROID_AMAZON_GAME_NAME, device);
		else if(Definitions.CURRENT_ANDROID_DISTRIBUTOR == Definitions.WT_DISTRIBUTOR)
			AnalyticsSession.Start(Definitions.ANDROID_WILD_TANGENT_PARTNER_NAME, Definitions.ANDROID_WILD_TANGENT_SITE_NAME, Definitions.ANDROID_WILD_TANGENT_GAME_NAME, device);
		else
			AnalyticsSession.Start(Definitions.ANDROID_GOOGLE_PLAY_PARTNER_NAME, Definitions.ANDROID_GOOGLE_PLAY_SITE_NAME, Definitions.ANDROID_GOOGLE_PLAY_GAME_NAME, device);

		// A missing key also counts as a first launch. Any stored value other than "true", such as
		// "false", logs START instead.
		bool firstLaunch = !PlayerPrefs.HasKey(Definitions.FIRST_APPLICATION_LAUNCH) || PlayerPrefs.GetString(Definitions.FIRST_APPLICATION_LAUNCH) == "true";
		AnalyticsSession.LogEvent(Definitions.APPLICATION, firstLaunch ? Definitions.FIRST_LAUNCH : Definitions.START, null);
	}

	private string GetDistributor()
	{
		// This follows the same platform and distributor order as StartSession but ignores
		// PRODUCTION, so a development Android build still reports its store's distributor.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return Definitions.IOS_DISTRIBUTOR;
		if(Definitions.CURRENT_ANDROID_DISTRIBUTOR == Definitions.AMAZON_DISTRIBUTOR)
			return Definitions.ANALYTICS_AMAZON_DISTRIBUTOR;
		if(Definitions.CURRENT_ANDROID_DISTRIBUTOR == Definitions.WT_DISTRIBUTOR)
			return Definitions.ANALYTICS_WT_DISTRIBUTOR;
		return Definitions.ANALYTICS_GOOGLE_PLAY_DISTRIBUTOR;
	}

	private Dictionary<string, string> GameParameters(string gameType)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters[GAME_TYPE] = gameType;
		return parameters;
	}

	private Dictionary<string, string> ItemParameters(string gameType, int count)
	{
		// Building on GameParameters gives every item event both the gameType and count keys.
		Dictionary<string, string> parameters = GameParameters(gameType);
		parameters[COUNT] = count.ToString();
		return parameters;
	}
}
