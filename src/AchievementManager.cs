/*
 * Keeps the game's achievement definitions and the player's progress on them, saves that progress
 * to PlayerPrefs as XML, and reports it to an online achievement service. The single instance
 * loads its definitions from an XML resource or from a fixed in-code set, as UseGameCenter
 * chooses. It loads player progress from the saved key, or from the resource when nothing has been
 * saved. RegisterAchievementProgress raises a value, saves it, marks it unreported and sends it,
 * and a successful answer marks it reported and saves again. SynchronizePlayerData resends
 * unreported achievements one at a time, each send starting from the previous send's callback.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementManager
{
	/// <summary>
	/// Resources path of the XML that defines every achievement. LoadPlayerData also reads it when
	/// no player data has been saved.
	/// </summary>
	private const string ACHIEVEMENTS_DESCRIPTION_FILE = "Xmls/Achievement_data";
	
	
	/// <summary>
	/// A PlayerPrefs key, not a file path. The player's achievement XML is stored under it, and its
	/// presence is what the code checks for.
	/// </summary>
	private const string ACHIEVEMENTS_SAVE_FILE = "UserAchievementData.xml";
	
	private static AchievementManager _instance;
	
	/// <summary>
	/// Definitions keyed by Id. RegisterAchievementProgress only accepts ids found here.
	/// </summary>
	private Dictionary<string, AchievementData> _achievementsTable;
	/// <summary>
	/// The player's own entries, with Progress and Reported, keyed by Id. This is the table that
	/// SavePlayerData writes out.
	/// </summary>
	private Dictionary<string, AchievementData> _playerAchievements;
	
	/// <summary>
	/// Queue for SynchronizePlayerData. The head is removed before each send, and the next send
	/// starts from the previous send's callback.
	/// </summary>
	private List<AchievementData> _reportPendingAchievements;
	/// <summary>
	/// Id that the completion handlers act on. Each send callback sets it again just before they
	/// run.
	/// </summary>
	private string					_currentAchievementBeingReported; 
	
	private bool					_loadFromGameCenter = false;
	
	private AchievementManager()
	{
	}
	
	/// <summary>
	/// Picks the definition source for LoadAllAchievements, so it must be set before the first
	/// load.
	/// </summary>
	public bool UseGameCenter
	{
		get{ return _loadFromGameCenter;}
		set{ _loadFromGameCenter = value;}
	}

	/// <summary>
	/// Loads the definitions on first use and returns a new list on each call. The list is
	/// separate, but the AchievementData objects in it are the shared ones.
	/// </summary>
	public List<AchievementData> AchievementsList
	{
		get
		{
			if(_achievementsTable == null)
			LoadAllAchievements();
			List<AchievementData> result = new List<AchievementData>(_achievementsTable.Values);
			return result;
		}
	}
	
	/// <summary>
	/// First access loads the definitions before the player data. That order matters because
	/// loading from XML may first write the save key that LoadPlayerData reads.
	/// </summary>
	public Dictionary<string, AchievementData> PlayerAchievements
	{
		get
		{
			if(_playerAchievements == null)
			{
				LoadAllAchievements();
				LoadPlayerData();
			}
			
			return _playerAchievements;
		}
	}
	
	public static AchievementManager Instance
	{
		get
		{
			if(_instance == null)
				_instance = new AchievementManager();
		
			return _instance;
		}
	}
	
	
	
	public void LoadAllAchievements()
	{
		if(_loadFromGameCenter)
			LoadAllAchievementsFromWeb();
		else
			LoadAllAchievementsFromXml();
	}
	
	/// <summary>
	/// Reads each Achievement child under the AchievementData node and skips entries for which
	/// CreateWithTag returns null. A repeated Id makes Dictionary.Add throw.
	/// </summary>
	Dictionary<string, AchievementData> LoadDataFromXML(FPLXML xmlData)
	{
		Dictionary<string, AchievementData> data = new Dictionary<string, AchievementData>();
		List<BELVONIATag> achievementDataList = xmlData.Children["AchievementData"].ChildrenList["Achievement"];
		
		foreach( BELVONIATag achievementData in achievementDataList)
		{
			AchievementData ach = AchievementData.CreateWithTag(achievementData);
			if(ach != null)
				data.Add(ach.Id, ach);
		}
		
		return data;
	}
	
	void LoadAllAchievementsFromXml()
	{
		TextAsset textAssetAchievementMgr = Resources.Load(ACHIEVEMENTS_DESCRIPTION_FILE) as TextAsset;
		FPLXML achievementMgrXml = new FPLXML(textAssetAchievementMgr);
		
		// The table must be filled before CreateAchievementData runs, because that method writes
		// out every entry in it.
		_achievementsTable =  LoadDataFromXML(achievementMgrXml);
		
		if(!PlayerPrefs.HasKey(ACHIEVEMENTS_SAVE_FILE))
			//Check if the file exists otherwise create one
			CreateAchievementData();
	}
	
	void LoadAllAchievementsFromWeb()
	{
		// Fills the table with two fixed entries. This path never writes the save key, so
		// LoadPlayerData then falls back to the XML resource.
		_achievementsTable = new Dictionary<string, AchievementData>();
		
		AchievementData ach1 = new AchievementData("ach1", "Achievement 1");
				ach1.Description = "description 1";
				
		AchievementData ach2 =  new AchievementData("ach2", "Achievement 2");
				ach2.Description = "description 2";
		
		_achievementsTable.Add("ach1", ach1);
		_achievementsTable.Add("ach2", ach2);
	}
	
	/// <summary>
	/// Writes the whole definition table as the first saved player data, so the next LoadPlayerData
	/// reads it from PlayerPrefs.
	/// </summary>
	void CreateAchievementData()
	{
		FPLXML dataCollection 		= new FPLXML();
		BELVONIATag  achievementDataTag 	= new BELVONIATag("AchievementData");

		List<BELVONIATag> achievementDataList = new List<BELVONIATag>();
		
		foreach(KeyValuePair<string, AchievementData> pair in _achievementsTable)
		{
			BELVONIATag tag = pair.Value.ConvertToTag();
			
			achievementDataList.Add(tag);
		}
		
		achievementDataTag.ChildrenList["Achievement"] = achievementDataList;

		dataCollection.AddChild(achievementDataTag); 

		dataCollection.SavePreferences(ACHIEVEMENTS_SAVE_FILE);
	}

	/// <summary>
	/// Replaces the in-memory player table. It reads from the saved key when that exists and from
	/// the definitions resource otherwise.
	/// </summary>
	public void LoadPlayerData()
	{
		FPLXML data;
		
		if(PlayerPrefs.HasKey(ACHIEVEMENTS_SAVE_FILE))
		{
			//Get the user's data
			data = new FPLXML();
			data.LoadFromPreferences(ACHIEVEMENTS_SAVE_FILE);
		} else
		{
			TextAsset textAssetAchievementMgr = Resources.Load(ACHIEVEMENTS_DESCRIPTION_FILE) as TextAsset;
			data = new FPLXML(textAssetAchievementMgr);
		}
		
		if(Debug.isDebugBuild)
			Debug.Log("Player data loaded: " + data.GetStringXML());

		_playerAchievements =  LoadDataFromXML(data); 
	}
	
	public void SynchronizePlayerData()
	{
		// A fresh queue on each call drops anything an earlier sync had not yet sent.
		_reportPendingAchievements = new List<AchievementData>();
		
		string message = "The following achievements will be synchorinzed:\n";
		// When no player is authenticated the queue stays empty, and StartSynchronization does
		// nothing.
		if(IsWebReportingAvailable())
		{
			foreach(KeyValuePair<string, AchievementData> pair in _playerAchievements)
			{
				/*If some achievement has not been reported by some reason.. try sending it again*/
				if(!pair.Value.Reported && pair.Value.Progress > 0)
				{
					// Example: progress 60 with Reported false is queued. Progress 0, or any
					// progress already reported, is left out.
					_reportPendingAchievements.Add(pair.Value);
					message += "\t"+pair.Key+"\n";
				}
			}
		}
		
		if(Debug.isDebugBuild)
			Debug.Log(message);
		
		StartSynchronization();
		
	}
	
	/// <summary>
	/// Sends only the head of the queue. ReportAchievementInSequenceComplete then sends the rest
	/// one at a time.
	/// </summary>
	void StartSynchronization()
	{
		if(_reportPendingAchievements.Count > 0)
		{
			AchievementData data = _reportPendingAchievements[0];
			_reportPendingAchievements.RemoveAt(0);
			ReportAchievementInSequence(data);
		}
	}
	
	/// <summary>
	/// Without an authenticated player nothing is reset, online or local; only the failure is
	/// logged.
	/// </summary>
	public void ResetAchievements()
	{
		if(IsWebReportingAvailable())
			GameCenterWrapperFactory.GetInstanceForCurrentDevice().
				ResetOnlineAchievements(ResetOnlineAchievementsFinished);
		else
			ResetOnlineAchievementsFinished(false);
	}
	
	private void ResetOnlineAchievementsFinished(bool success)
	{
		if(success)
		{
			// Local progress is cleared only after the online reset has succeeded, saved and in
			// memory, so the next save does not write the old progress back.
			if(PlayerPrefs.HasKey(ACHIEVEMENTS_SAVE_FILE))
				PlayerPrefs.DeleteKey(ACHIEVEMENTS_SAVE_FILE);
			// With the key gone, this reloads from the definitions resource.
			LoadPlayerData();
		}else
		{
			Debug.Log("Could not reset online achievements!");
		}
	}
	
	/// <summary>
	/// Rewrites the whole player table on every call. It runs after each rise in progress and after
	/// each confirmed report.
	/// </summary>
	public void SavePlayerData()
	{
		FPLXML dataCollection 		= new FPLXML();
		BELVONIATag  achievementDataTag 	= new BELVONIATag("AchievementData");

		List<BELVONIATag> achievementDataList = new List<BELVONIATag>();
		
		foreach(KeyValuePair<string, AchievementData> pair in _playerAchievements)
		{
			BELVONIATag tag = pair.Value.ConvertToTag();
			
			achievementDataList.Add(tag);
		}
		
		achievementDataTag.ChildrenList["Achievement"] = achievementDataList;

		dataCollection.AddChild(achievementDataTag);
		
		if(Debug.isDebugBuild)
			Debug.Log("Player data saved: " + dataCollection.GetStringXML());

		dataCollection.SavePreferences(ACHIEVEMENTS_SAVE_FILE);
		
	}        

	/// <summary>
	/// Returns -1 when player data is not loaded or the id is not in the player table.
	/// </summary>
	public int GetAchievementProgress(string achievementID)
	{
		int progress = -1;
		if(_playerAchievements != null && _playerAchievements.ContainsKey(achievementID))
		{
			progress = _playerAchievements[achievementID].Progress;
		}
		return progress;
	}
	
	/// <summary>
	/// Returns true only when the stored progress actually rose. Example: with 40 stored, an
	/// argument of 150 is capped to 100 and stored. The banner and analytics event fire, then the
	/// value is sent online. A later call with 100 or 30 changes nothing and returns false, so the
	/// banner shows once per completion.
	/// </summary>
	public bool RegisterAchievementProgress(string achievementID, int newProgressValue)
	{
		bool success = false;
		if(_playerAchievements != null && _achievementsTable != null)
		{
			if(_achievementsTable.ContainsKey(achievementID))
			{
				if(!_playerAchievements.ContainsKey(achievementID))
				{
					//Create a copy of the achievement
					AchievementData data = new AchievementData(_achievementsTable[achievementID]);
					_playerAchievements[achievementID] = data;
				}
				
				newProgressValue = Mathf.Min(100, newProgressValue);
				
				if(_playerAchievements[achievementID].Progress < newProgressValue)
				{
					_playerAchievements[achievementID].Progress = newProgressValue;
					//Mark that this data hasn't been reported
					_playerAchievements[achievementID].Reported = false;
					
					// The save happens before the online report, so the rise is kept even if the
					// send fails. Reported set to false keeps the entry for the next
					// SynchronizePlayerData.
					SavePlayerData();
					
					if(_playerAchievements[achievementID].Progress >= 100)
					{
						AchievementOverlayController.ShowAchievementBanner(_playerAchievements[achievementID]);
					
						AnalyticsTracking.Singleton.AchievementsEvent(achievementID);
					}
					if(Debug.isDebugBuild)
						Debug.Log("Achievement progress saved for "+ achievementID);
					
					success = true;
					
					ReportAchievementProgressToWeb(achievementID, newProgressValue);
				}
				
			}else
			{
				if(Debug.isDebugBuild)
					Debug.LogWarning("Achievement "+ achievementID+ " doesn't exist");
			}
		}else 
		{
			if(Debug.isDebugBuild)
				Debug.LogWarning("Warning: Call to register achievement ignored. The player achievements haven't been loaded");
		}
		return success;
	}
	
	private void PrintAchievementData()
	{
		string message = string.Empty;
		
		foreach(KeyValuePair<string , AchievementData> pair in _achievementsTable)
		{
			message += pair.Key+"->"+pair.Value+ "\n";
		}
		
		Debug.Log(message);
	}
	
	private void ReportAchievementProgressToWeb(string achievementId, int progress)
	{
		// The callback finds its id through this single field, which is set again to this report's
		// id when its answer comes, so overlapping reports each mark their own achievement.
		_currentAchievementBeingReported = achievementId;
		
		// When no player is authenticated, the completion runs at once with false, and Reported
		// stays false for a later sync.
		if(IsWebReportingAvailable())
		{
			GameCenterWrapperFactory.GetInstanceForCurrentDevice().
				RegisterAchievementProgressToServer(achievementId, progress, delegate(bool success) {
					_currentAchievementBeingReported = achievementId;
					ReportAchievementComplete(success);
				});
		}else
		{
			ReportAchievementComplete(false);
		}
	}
	
	/// <summary>
	/// Asks the device's achievement wrapper whether a player is authenticated. This check gates
	/// sending, syncing and resetting.
	/// </summary>
	public bool IsWebReportingAvailable()
	{
		return GameCenterWrapperFactory.GetInstanceForCurrentDevice().IsPlayerAuthenticated();
	}
	
	/// <summary>
	/// Sends without checking authentication. SynchronizePlayerData only queues items when
	/// authentication was available.
	/// </summary>
	private void ReportAchievementInSequence(AchievementData achievement)
	{
		_currentAchievementBeingReported = achievement.Id;

		GameCenterWrapperFactory.GetInstanceForCurrentDevice().
			RegisterAchievementProgressToServer(achievement.Id, achievement.Progress, delegate(bool success) {
				_currentAchievementBeingReported = achievement.Id;
				ReportAchievementInSequenceComplete(success);
			});
	}
	
	/// <summary>
	/// An id missing from the player table only logs a warning and saves nothing.
	/// </summary>
	private void FinishAchievementReport(string achievementId)
	{
		if(_playerAchievements.ContainsKey(achievementId))
		{
			_playerAchievements[achievementId].Reported = true;
			SavePlayerData();
		}else
		{
			Debug.LogWarning("Received invalid id: "+ achievementId);
		}
	}
	
	private void ReportAchievementComplete(bool success)
	{
		if(!success)
			Debug.Log("report failed: "+ _currentAchievementBeingReported);
		else
		{
			FinishAchievementReport(_currentAchievementBeingReported);
			Debug.Log("report complete: " + _currentAchievementBeingReported);
		}
	}

	/// <summary>
	/// A failed send still moves on to the next queued item, so one failure does not stop the sync.
	/// The failed achievement stays unreported until the next sync.
	/// </summary>
	private void ReportAchievementInSequenceComplete(bool success)
	{
		
		if(!success)
		{
			Debug.Log("report failed");
			if(_reportPendingAchievements.Count == 0)
				Debug.Log("Pending reports finished abnormally");
			else
			{
				AchievementData data = _reportPendingAchievements[0];
				_reportPendingAchievements.RemoveAt(0);
				ReportAchievementInSequence(data);
			}
		}else
		{
			FinishAchievementReport(_currentAchievementBeingReported);
			
			if(_reportPendingAchievements.Count == 0)
				Debug.Log("Pending reports finished successfully");
			else
			{
				AchievementData data = _reportPendingAchievements[0];
				_reportPendingAchievements.RemoveAt(0);
				ReportAchievementInSequence(data);
			}
		}
	}
}
