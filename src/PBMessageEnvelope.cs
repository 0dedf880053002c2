/*
 * Carries a message's metadata: versions, payload type, signature, and a creation time and
 * optional expiry given in seconds since the 1970 epoch. CreateFromHashTable parses the decoded
 * JSON table, and the constructor turns the seconds into DateTime values, leaving the expiry null
 * when none is given. PBMessage.HasExpired compares that expiry with UtcNow, and PBMessageFactory
 * chooses which message class to build from the payload type.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Envelope associated with each Message. Defines dates, expiration and other attributes that help in creating the message payload (the data part of the Message).
/// </summary>
[System.Serializable]
public class PBMessageEnvelope 
{

	public enum PayloadType
	{
		UNKNOWN = 0,
		NEW_APP_VERSION,
		LOCAL_NOTIFICATIONS,
		SIMPLE_MESSAGE,
		GAME_MODIFIER_MESSAGE
	}

	private string _envelopeVersion;
	private string _payloadVersion;
	private PayloadType _payloadType;
	private DateTime _createdDate;
	/// <summary>
	/// This field and _expirationDateTicks hold seconds, since the constructor passes them to
	/// AddSeconds.
	/// </summary>
	private long _createdDateTicks;

	private DateTime? _expirationDate;
	private long _expirationDateTicks;

	private string _signature;

	public PBMessageEnvelope(string envVersion, string payloadVersion, PayloadType pType, long creationTicks, long expirationTicks, string signature)
	{
		_envelopeVersion = envVersion;
		_payloadVersion = payloadVersion;
		_payloadType = pType;
		_createdDateTicks = creationTicks;
		_expirationDateTicks = expirationTicks;
		_signature = signature;

		// Example: a creationTicks value of 86400 lands exactly one day after this base.
		DateTime startingDate = new DateTime(1970, 1, 1);

		DateTime creationDate = startingDate.AddSeconds(_createdDateTicks);
		_createdDate = creationDate;

		// A zero or negative expiration means the message never expires, because a null date makes
		// HasExpired return false.
		if(expirationTicks > 0)
		{
			DateTime expDate = startingDate.AddSeconds(_expirationDateTicks);
			_expirationDate = expDate;
		}
		else
		{
			_expirationDate = null;
		}
	}

	public DateTime? ExpirationDate
	{
		get { return _expirationDate; }
		set	{ _expirationDate = value; }
	}

	public long ExpirationDateTicks
	{
		get { return _expirationDateTicks; }
		set { _expirationDateTicks = value; }
	}

	public DateTime CreatedDate
	{
		get	{ return _createdDate; }
		set { _createdDate = value; }
	}

	public long CreatedDateTicks
	{
		get { return _createdDateTicks; }
		set { _createdDateTicks = value; }
	}

	public string EnvelopeVersion
	{
		get	{ return _envelopeVersion; }
		set	{ _envelopeVersion = value; }
	}

	public string PayloadVersion
	{
		get	{ return _payloadVersion; }
		set	{ _payloadVersion = value; }
	}

	public PayloadType Type
	{
		get { return _payloadType; }
	}

	public string Signature
	{
		get { return _signature; }
	}

	public static PBMessageEnvelope CreateFromHashTable(Hashtable table)
	{
		PBMessageEnvelope envelope = null;

		try
		{
			object envVersion = table["envelopeVersion"];
			object payVersion = table["payloadVersion"];
			object created = table["createdDate"];
			// A missing expiration defaults to 0, which becomes no expiry. A missing createdDate,
			// envelopeVersion or payloadVersion throws inside the try, so the error is logged and
			// null is returned.
			object expirationData = table.ContainsKey("expiration")? table["expiration"] : 0;
			string pType = table["payloadType"] as string;
			string signature = table["signature"] as string;
			
			long createdDate = long.Parse(created.ToString());
			long expiration = long.Parse(expirationData.ToString());

			PayloadType payloadE = PBMessageEnvelope.GetPayloadTypeFromString(pType);

			envelope = new PBMessageEnvelope(envVersion.ToString(), payVersion.ToString(), payloadE, createdDate, expiration, signature);


		}
		catch(Exception e)
		{
			Debug.LogError("Unexpected format in hash table: " + e.ToString());
		}

		return envelope;
	}

	
	/// <summary>
	/// Maps the wire names to PayloadType, with "secureConfig" selecting GAME_MODIFIER_MESSAGE.
	/// Null or any other text falls to UNKNOWN and logs a warning.
	/// </summary>
	public static PayloadType GetPayloadTypeFromString(string typeString)
	{
		PayloadType payloadElement = PayloadType.UNKNOWN;
		
		switch (typeString) 
		{
		case "appVersion":
			payloadElement = PayloadType.NEW_APP_VERSION;
			break;
		case "localNotification":
			payloadElement = PayloadType.LOCAL_NOTIFICATIONS;
			break;
		case "simpleMessage":
			payloadElement = PayloadType.SIMPLE_MESSAGE;
			break;
		case "secureConfig":
			payloadElement = PayloadType.GAME_MODIFIER_MESSAGE;
			break;

		default:
			Debug.LogWarning("Payload type not recognized!");
			break;
		}

		return payloadElement;
	}

	public override string ToString ()
	{
		return string.Format ("[PBMessageEnvelope: CreatedDate={0}, EnvelopeVersion={1}, PayloadVersion={2}, Type={3}, Signature={4}]", CreatedDate, EnvelopeVersion, PayloadVersion, Type, Signature);
	}

}
