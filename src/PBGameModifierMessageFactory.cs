using UnityEngine;
using System.Collections;

/// <summary>
/// Factory that will produce modifier Messages given the type of message that arrived in JSON format.
/// </summary>
public class PBGameModifierMessageFactory {

	private const string SHOW_ADS_BEFORE_FRAMES_MESSAGE = "showAdsBeforeFrames";

	public PBGameModifierMessageFactory ()
	{
	}

	/// <summary>
	/// Only the showAdsBeforeFrames key is recognised, and any other payload gives null. The value
	/// under that key, not the whole payload, reaches InterpretData.
	/// </summary>
	public static PBGameModifierMessage PBGameModifierMessageWithData(string name, PBMessageEnvelope envelope, Hashtable payloadData)
	{
		PBGameModifierMessage gameMessage = null;
		if(payloadData.ContainsKey(SHOW_ADS_BEFORE_FRAMES_MESSAGE))
		{
			Debug.Log("Creating show ads message");
			gameMessage = new ShowAdsBeforeFramesGameModifierMessage();
			gameMessage.SetMessageData(name, envelope, payloadData[SHOW_ADS_BEFORE_FRAMES_MESSAGE]);
		}
		else
		{
			Debug.LogError("Couldn't find any GameModifierMessage key in JSON data received. Returning null");
		}

		return gameMessage;
	}

}
