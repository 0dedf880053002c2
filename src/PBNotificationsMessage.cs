/*
 * Represents a message whose payload is a list of local notifications. It is never shown, and its
 * work happens during construction: each entry becomes a notification and is scheduled at once.
 * Building the message through either constructor therefore schedules its notifications.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Message that create local notifications to be fired when the game is not being played.
/// </summary>
public class PBNotificationsMessage : PBMessage {

	private const string NOTIFICATION_ANIMATION_PREFAB = "prefabs/message_system/pb_local_notification";
	
	private string _messageId;

	private List<GameLocalNotification> _localNotifications = new List<GameLocalNotification>();

	/// <summary>
	/// Parses the full message JSON itself. The base default constructor runs first, so name and
	/// envelope are assigned here before the payload is read.
	/// </summary>
	public PBNotificationsMessage(string json)
	{
		Hashtable table = MiniJsonExtensions.hashtableFromJson(json);
		string name = table["name"] as string;
		PBMessageEnvelope envelope = PBMessageEnvelope.CreateFromHashTable(table["envelope"] as Hashtable);
		string payloadString = table["payload"] as string;
		Hashtable payloadData = MiniJsonExtensions.hashtableFromJson(payloadString);

		_name = name; 
		_envelope = envelope;
		ConstructWithData(name, envelope, payloadData);
	}
	
	public PBNotificationsMessage(string name, PBMessageEnvelope envelope, Hashtable payloadData) : base(name, envelope)
	{
		ConstructWithData(name, envelope, payloadData);
	}

	public string MessageId
	{
		get	{ return _messageId; }
		set	{ _messageId = value; }
	}
	
	private void ConstructWithData(string name, PBMessageEnvelope envelope, Hashtable payloadData)
	{
		_shouldBeStoredLocally = true;
		
		try
		{

			// A missing or non-list "local_notifications" leaves this null and makes the foreach
			// throw. The catch only logs, so entries scheduled before the failure stay scheduled
			// and listed.
			ArrayList localNotificationArray = payloadData["local_notifications"] as ArrayList;
			
			foreach (object notificationEntry in localNotificationArray)
			{
				Hashtable notificationTable = notificationEntry as Hashtable;
				GameLocalNotification notification = null;



                notification = AndroidSingleLocalNotification.CreateFromHashTable(notificationTable);
				
				if(notification != null)
				{
					Debug.Log("Notification scheduled: " + notification.ToString());
					notification.Schedule();
					_localNotifications.Add(notification);
				}
				else
				{
					Debug.LogWarning("Notification object is null! Notification won't be scheduled");
				}
			}
		}
		catch(Exception e)
		{
			Debug.LogWarning("Data error in notifications message: " + name + " " + e.ToString());
		}
	}


	/// <summary>
	/// The base call is kept for its side effect of flagging an expired message for deletion. The
	/// result is always false because there is nothing to draw.
	/// </summary>
	public override bool ShouldBeDisplayed (PBMessage.PBMessageEvent currentEvent)
	{
		base.ShouldBeDisplayed (currentEvent);

		return false;
	}

	public override string ToString ()
	{
		return string.Format ("[PBNotificationsMessage: MessageId={0}]", MessageId);
	}

}
