/*
 * Turns one decoded message table into a concrete PBMessage. The envelope's payload type picks the
 * subclass, and the payload is parsed from its own nested JSON string. The whole table is
 * re-encoded and stored on the message as its original JSON.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Factory class that will create specific messages based on the message type
/// </summary>
public class PBMessageFactory {

	public PBMessageFactory ()
	{
	}

	public static PBMessage CreateMessageWithHashtable(Hashtable table)
	{
		// Encoded before any parsing; this text is what OriginalJSONMessage holds on every message
		// built here.
		string jsonString = MiniJSON.jsonEncode(table);

		string name = table["name"] as string;
		PBMessageEnvelope envelope = PBMessageEnvelope.CreateFromHashTable(table["envelope"] as Hashtable);
		string payloadString = table["payload"] as string;
		Hashtable payloadData = MiniJsonExtensions.hashtableFromJson(payloadString);

		PBMessage message = null;

		switch (envelope.Type) {
		case PBMessageEnvelope.PayloadType.NEW_APP_VERSION:
			message = new PBApplicationVersionMessage(name, envelope, payloadData);
			message.OriginalJSONMessage = jsonString;
			break;
		case PBMessageEnvelope.PayloadType.LOCAL_NOTIFICATIONS:
			message = new PBNotificationsMessage(name, envelope, payloadData);
			message.OriginalJSONMessage = jsonString;
			break;
		case PBMessageEnvelope.PayloadType.SIMPLE_MESSAGE:
			message = new PBSimpleMessage(name, envelope, payloadData);
			message.OriginalJSONMessage = jsonString;
			break;
		case PBMessageEnvelope.PayloadType.GAME_MODIFIER_MESSAGE:
			message = PBGameModifierMessageFactory.PBGameModifierMessageWithData(name, envelope, payloadData);
			if(message == null)
			{
				Debug.LogError("PBGameModifierMessageFactory didn't recognize Game Modifier Message: " + name);
			}
			else
			{
				message.OriginalJSONMessage = jsonString;
			}
			break;
		// An UNKNOWN type, or a game-modifier payload with no known key, leaves message null for
		// the caller to handle.
		default:
			Debug.LogWarning("Message payload type not recognized!");
			break;
		}
		
		return message;
	}
}
