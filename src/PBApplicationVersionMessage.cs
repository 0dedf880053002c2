/*
 * Models an update-available message that keeps the latest version, a store URL and a text from
 * its payload. It is stored locally, has display frequency ONCE and is displayed immediately.
 * ShouldBeDisplayed allows it only on APP_START and only when the payload version is greater than
 * Definitions.APP_VERSION. Display instantiates a prefab once and reactivates it on later calls. A
 * click on the prefab's button opens the URL and destroys the display object.
 */
using System;
using System.Collections;

using UnityEngine;

/*A message to display when the application has an update available, this will contain a prefab to display.
 * Primitive Payload properties:
 * "latest_version": the newest version number available,
 * "update_url": the store page to open when the message is clicked,
 * "message": the text of the message
 */
public class PBApplicationVersionMessage : PBMessage
{
    private const string NEW_VERSION_NOTIFICATION_PREFAB = "prefabs/message_system/pb_update_notification";

    private string _latestVersionNumber;
    private string _updateUrl;
    private string _text;
    
    private GameObject _messageDisplayObject;
    
    public PBApplicationVersionMessage(string json)
    {
        // The outer JSON gives the name, the envelope and a payload that is itself a JSON string,
        // which is decoded a second time. _name and _envelope are set directly here, not through
        // the base constructor.
        Hashtable jsonParsed = MiniJsonExtensions.hashtableFromJson(json);

        string name = jsonParsed["name"] as string;
        PBMessageEnvelope envelope = PBMessageEnvelope.CreateFromHashTable(jsonParsed["envelope"] as Hashtable);
        string payload = jsonParsed["payload"] as string;
        Hashtable payloadData = MiniJsonExtensions.hashtableFromJson(payload);
        _name = name;
        _envelope = envelope;
        ConstructWithData(name, envelope, payloadData);
    }    

    public PBApplicationVersionMessage(string name, PBMessageEnvelope envelope, Hashtable payloadData) : base(name, envelope)
    {
        ConstructWithData(name, envelope, payloadData);
    }

    public string LatestVersionNumber
    {
        get { return _latestVersionNumber; }
    }

    public string Text 
	{ 
	    get { return _text; }
	}

	public string UpdateUrl
	{
	    get { return _updateUrl; }
	}
    
    private void ConstructWithData(string name, PBMessageEnvelope envelope, Hashtable payloadData)
    {
        // These flags are set before the payload is read, so they hold even when reading fails.
        _shouldBeStoredLocally = true;
        _messageDisplayFrequency = PBMessage.PBMessageDisplayFrequency.ONCE;
        _displayImmediately = true;

        try
        {
            // A missing key or a non-string value gives null here rather than an exception. The
            // catch covers a null payloadData.
            _latestVersionNumber = payloadData["latest_version"] as string;
            _updateUrl = payloadData["update_url"] as string;
            _text = payloadData["message"] as string;
        }
        catch (Exception e)
        {
            Debug.LogError("Unexepected format in payload for application version message: " + e.ToString());
        }
    }
    
    public override bool ShouldBeDisplayed(PBMessage.PBMessageEvent currentEvent)
    {
        bool result = false;
        if(base.ShouldBeDisplayed(currentEvent))
        {
            // No version is kept when the payload could not be read; such a message is not shown.
            if(currentEvent == PBMessage.PBMessageEvent.APP_START && _latestVersionNumber != null)
            {
                // System.Version compares each part numerically. For example, "1.10" is greater
                // than "1.2" because 10 > 2. A malformed version string throws here.
                System.Version thisVersion = new System.Version(Definitions.APP_VERSION);
                System.Version latestVersion = new System.Version(_latestVersionNumber);
                if(latestVersion > thisVersion)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
        }
        return result;
    }
    
    public override void Display()
    {
        // After Cleanup or a click destroys the object, Unity's overloaded null test treats it as
        // null, so the next Display instantiates a new one.
        if(_messageDisplayObject == null)
        {
            GameObject prefab = Resources.Load(NEW_VERSION_NOTIFICATION_PREFAB) as GameObject;
            _messageDisplayObject = GameObject.Instantiate(prefab) as GameObject;
            _messageDisplayObject.name = "message_ " + _name;
            FPLUIButton button = _messageDisplayObject.GetComponentInChildren<FPLUIButton>();
            if(button)
            {
                // Assigning the handler replaces any handler already on the button.
                button.OnClick = OnMessageClick;
            }
            else if(Debug.isDebugBuild)
            {
                Debug.Log("The button could not be found on the \"update availabe\" notification prefab");
            }
        }
        else
        {
            _messageDisplayObject.SetActiveRecursively(true);
        }
    }
    
    public override void Hide()
    {
        if(_messageDisplayObject)
        {
            _messageDisplayObject.SetActiveRecursively(false);
        }
    }
    
    public override void Cleanup()
    {
        if(_messageDisplayObject)
        {
            GameObject.Destroy(_messageDisplayObject);
        }
    }
    
    private void OnMessageClick(FPLUIButton sender)
    {
        // Clicks after the object has been destroyed do nothing.
        if(_messageDisplayObject)
        {
            try
            {
                Debug.Log("UPDATE URL IS: " + _updateUrl);
                Application.OpenURL(_updateUrl);
                // The display object is destroyed only when OpenURL returns without throwing.
                GameObject.Destroy(_messageDisplayObject);
            }
            catch(Exception e)
            {
                Debug.LogError("Invalid URL for application version message " + _updateUrl + ". Details:" + e.Message);
            }
        }
    }

    public override string ToString()
    {
        // Prefixes this message's fields to the base description.
        return
            string.Format("[PBApplicationVersionMessage: LatestVersionNumber={0}, Text={1}, UpdateUrl={2}], ", LatestVersionNumber, Text, UpdateUrl) + base.ToString();
    }
}
