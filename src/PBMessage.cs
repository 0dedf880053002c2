using UnityEngine;
using System;

/// <summary>
/// Base class for in-game messages. Defines Messages' attributes like names, data, Envelope, etc.
/// </summary>
public class PBMessage {

	/// <summary>
	/// Used to define how often a message should be shown.
	/// </summary>
	public enum PBMessageDisplayFrequency
	{
		UNKNOWN = 0,
		ONCE,
		WEEKLY,
		DAILY,
		MONTHLY
	}

	/// <summary>
	/// Used to define at which event does a message becomes eligible to be shown
	/// </summary>
	public enum PBMessageEvent
	{
		NONE = 0,
		APP_START,		// Available at the splash screen stage
		GAME_START		// Available when the game is ready to be played

	}

	protected string _name;
	protected PBMessageEnvelope _envelope;
	protected bool _displayImmediately = true;
	protected PBMessageDisplayFrequency _messageDisplayFrequency;
	protected bool _shouldBeDeleted;

	protected string _originalJSONMessage;
	protected bool _shouldBeStoredLocally;
	protected OnMessageDataLoaded _OnDataLoaded; 

	/// <summary>
	/// Delegate that will be called once the message has finished loading its data
	/// </summary>
	public delegate void OnMessageDataLoaded(PBMessage sender);

	public PBMessage()
	{
		_name = null;
		_envelope = null;
		_messageDisplayFrequency = PBMessageDisplayFrequency.UNKNOWN;
	}

	public PBMessage(string name, PBMessageEnvelope envelope)
	{
		_name = name;
		_envelope = envelope;
	}

	public PBMessageEnvelope Envelope
	{
		get { return _envelope; }
	}

	public string Name
	{
		get { return _name; }
	}

	public bool DisplayImmediately
	{
		get { return _displayImmediately; }
	}

	public PBMessageDisplayFrequency MessageDisplayFrequency
	{
		get	{ return _messageDisplayFrequency; }
	}

	public bool ShouldBeDeleted
	{
		get { return _shouldBeDeleted; }
	}



	public string OriginalJSONMessage
	{
		get { return _originalJSONMessage; }
		set { _originalJSONMessage = value; }
	}

	public bool ShouldBeStoredLocally
	{
		get { return _shouldBeStoredLocally; }
	}

	/// <summary>
	/// Matching is case-sensitive, and null or unlisted strings give UNKNOWN.
	/// </summary>
	public static PBMessageDisplayFrequency GetFrequencyFromString(string freqString)
	{
		PBMessageDisplayFrequency freq = PBMessageDisplayFrequency.UNKNOWN;

		switch (freqString) 
		{
		case "daily":
			freq = PBMessageDisplayFrequency.DAILY;
			break;
		case "weekly":
			freq = PBMessageDisplayFrequency.WEEKLY;
			break;
		case "monthly":
			freq = PBMessageDisplayFrequency.MONTHLY;
			break;
		case "once":
			freq = PBMessageDisplayFrequency.ONCE;
			break;
		default:
			break;
		}

		return freq;
	}

	/// <summary>
	/// Matching is case-sensitive, and null or unlisted strings give NONE.
	/// </summary>
	public static PBMessageEvent GetEventFromString(string eventString)
	{
		PBMessageEvent returnEvent = PBMessageEvent.NONE;

		switch (eventString) 
		{
		case "app_start":
			returnEvent = PBMessageEvent.APP_START;
			break;
		case "game_start":
			returnEvent = PBMessageEvent.GAME_START;
			break;
		default:
			break;
		}

		return returnEvent;
	}

	/// <summary>
	/// Based on the display frequency defined per message, check if the message has been unseen enough time since the last time it was seen
	/// to show it again
	/// </summary>
	/// <returns>Returns true if the time difference has been completed </returns>
	/// <param name="span">The Time Span value</param>
	public bool isTimeSpanCompleted(TimeSpan span)
	{
		bool completed = false;
		int dayCount = 0;

		// TimeSpan.Days counts whole days only, so 23h59m is 0 days. Negative spans never
		// complete, and ONCE and UNKNOWN never complete.
		switch (_messageDisplayFrequency) {
		case PBMessageDisplayFrequency.DAILY:
			dayCount = span.Days;

			if(dayCount >= 1)
			{
				completed = true;
			}
			else
			{
				// Uses whole hours only, so a span of 5h40m logs 19.
				int finishTime = 24 - span.Hours;
				Debug.Log("Not completed. Time to complete: " + finishTime + " hours");
			}
			break;

		case PBMessageDisplayFrequency.WEEKLY:
			dayCount = span.Days;

			if(dayCount >= 7)
			{
				completed = true;
			}
			else
			{
				Debug.Log("Not completed. Time difference: " + span);
			}
			break;

		case PBMessageDisplayFrequency.MONTHLY:
			dayCount = span.Days;

			if(dayCount >= 30)
			{
				completed = true;
			}
			else
			{
				Debug.Log("Not completed. Time difference: " + span);
			}
			break;

		case PBMessageDisplayFrequency.ONCE:
			completed = false;
			break;
		}

		return completed;
	}

	public virtual bool HasExpired()
	{
		bool hasExpired = false;
		// With no envelope or no expiration date the message never expires. At the exact
		// expiration moment it is still live, since only diff > 0 expires.
		if (_envelope != null) 
		{
			if(_envelope.ExpirationDate.HasValue)
			{
				// The expiration is epoch seconds taken as UTC, so it is compared with the UTC time.
				DateTime currentDate = DateTime.UtcNow;
				int diff = currentDate.CompareTo(_envelope.ExpirationDate);
				
				if(diff > 0)
				{
					hasExpired = true;
				}
			}

		}

		return hasExpired;

	}

	/// <summary>
	/// The event is ignored here. An expired message is marked for deletion, which is why overrides
	/// call this even when they discard the result.
	/// </summary>
	public virtual bool ShouldBeDisplayed(PBMessage.PBMessageEvent currentEvent)
	{
		bool displayMessage = false;

		if (HasExpired()) 
		{
			_shouldBeDeleted = true;
		} 
		else 
		{
			displayMessage = true;
		}

		return displayMessage;
	}

	public virtual void Serialize()
	{
	}

	public virtual void Hide()
	{

	}

	public virtual void Display()
	{

	}

	public virtual void Cleanup()
	{
	}

	/// <summary>
	/// The base version has nothing to load and calls back at once, before returning.
	/// </summary>
	public virtual void LoadMessageData(OnMessageDataLoaded callback)
	{

		if(callback != null)
		{
			callback(this);
		}

	}

	/// <summary>
	/// Hash and Equals use only the name, so two messages with the same name count as one in hashed
	/// collections. A null name hashes to 0.
	/// </summary>
	public override int GetHashCode ()
	{
		return _name != null ? _name.GetHashCode () : 0;
	}

	public override string ToString ()
	{
		return string.Format ("[PBMessage: Envelope={0}, Name={1}, DisplayImmediately={2}, MessageDisplayFrequency={3}]", Envelope, Name, DisplayImmediately, MessageDisplayFrequency);
	}

	public override bool Equals (object message)
	{
		PBMessage otherMessage = message as PBMessage;
		
		if(otherMessage != null)
		{
			return Name.Equals(otherMessage.Name);
		}
		
		return false;
	}
}
