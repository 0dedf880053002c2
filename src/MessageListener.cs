/*
 * Downloads server messages, merges them with messages stored on the device, loads each message's
 * data and shows the ones that match game events. LoadAllMessages starts a web request.
 * OnMessageRequestComplete decodes the stored and downloaded JSON, drops stored copies of
 * downloaded names and calls LoadMessageData on each message. OnMessageDataLoaded counts
 * completions until all messages are in, then marks the system ready and invokes the registered
 * callback. Events fired before that point wait in a static queue, which Update drains once the
 * system is ready. Update also shows queued messages one at a time, removes expired messages and
 * routes mouse clicks to click areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MessageListener : MonoBehaviour
{
    /// <summary>
    /// DeviceSpecificURL picks one of these two bases by Definitions.PRODUCTION and appends the
    /// device query string.
    /// </summary>
    public const string SAMPLE_URL = "http://channels.example/rest/1.0/channel/polarbowler1stframe-samples";
    public const string MESSAGE_SERVER_URL = "http://messages.example/rest/1.0/channel/polarbowler1stframev2";
    
    public delegate void OnMessagesLoaded(MessageListener listener);
    
    /// <summary>
    /// Stays false from RetrieveMessages until every message has loaded or a load ends with no
    /// messages. DeleteAllMessages also resets it.
    /// </summary>
    private bool _messagesReady = false;
    private string _requestStatus = "Idle";
    /// <summary>
    /// _loadedMessages counts OnMessageDataLoaded calls and is compared with _totalMessages to
    /// detect the end of a load. Both are reset at each retrieval.
    /// </summary>
    private int _loadedMessages = 0;
    private int _totalMessages = 0;
    
    /// <summary>
    /// Holds one callback per load. Some completion paths clear it after firing it, and
    /// CancelCallBack clears it as well.
    /// </summary>
    private OnMessagesLoaded _onMessagesLoaded = null;
    
    private List<PBMessage> _activeMessages = new List<PBMessage>();
    private Queue<PBMessage> _messagesToDisplay = new Queue<PBMessage>();
    /// <summary>
    /// While this is true, Update starts no further queued message and skips DeleteExpiredMessages.
    /// This class only ever sets it to true.
    /// </summary>
    public static  bool DisplayingMessage = false;

    //used to store events while the system is not initialized;
    private static Queue<PBMessage.PBMessageEvent> _eventQueue = new Queue<PBMessage.PBMessageEvent>();

    public bool Initialized
    {
        get { return _messagesReady; }
    }
    public string RequestStatus
    {
        get { return _requestStatus; }
    }
        
    private void Start () 
    {
        
    }
    
    // Update is called once per frame
    private void Update ()
    {
        //if there are no displaying messages and the queue of messages to display is not empty. start the next message in the queue;
        if(!DisplayingMessage && _messagesToDisplay.Count > 0)
        {
            // At most one queued message is started per frame, and only when none is showing.
            PBMessage message = _messagesToDisplay.Dequeue();
            message.Display();
            DisplayingMessage = true;
        }
        
        //clear the expired messages automatically after se have displayed new ones.
        if(!DisplayingMessage)
        {
            // Cleanup runs only while DisplayingMessage is false.
            DeleteExpiredMessages();
        }
        // When the mouse button is released, every active simple message checks its click targets.
        // Each active target whose bounds contain the pointer gets HandleAction, so overlapping
        // targets can all fire from one click.
        if(Input.GetMouseButtonUp(0))
        {
            foreach(PBMessage message in _activeMessages)
            {
                PBSimpleMessage simpleMessage = message as PBSimpleMessage;
                if(simpleMessage != null)
                {
                    foreach(PBClickTargetArea clickTarget in simpleMessage.ClickTargets)
                    {
                        if(clickTarget.ClickAreaBounds.Contains(Input.mousePosition) && clickTarget.IsActive)
                        {
                            simpleMessage.HandleAction(clickTarget);
                        }
                    }
                }
            }
        }

        //if the system is initialized and we have event messages to display then display the messages and lear the queue
        if(_messagesReady && _eventQueue.Count > 0)
        {
            // Queued events are replayed in arrival order through FireEvent. Once the tagged
            // listener is initialized, each event goes straight to DisplayPendingMessagesForEvent.
            // A GAME_START among them clears the queue, which drops any events still behind it.
            while(_eventQueue.Count > 0)
            {
                PBMessage.PBMessageEvent eventTrigger = _eventQueue.Dequeue();
                FireEvent(eventTrigger);
            }
        }
    }

    private static MessageListener GetInstanceFromScene()
    {
        // Every static entry point looks the listener up by tag on each call. When no tagged
        // object exists this returns null; most callers then do nothing, while FireEvent queues
        // the event instead.
        GameObject messageListenerGo = GameObject.FindGameObjectWithTag(Definitions.MESSAGE_LISTENER_TAG);
        MessageListener messageListener = null;
        if (messageListenerGo)
        {
            messageListener = messageListenerGo.GetComponent<MessageListener>();
        }
        else if(Debug.isDebugBuild)
        {
            Debug.Log("MessageListener game object not found on the scene. No object was found with the tag " + Definitions.MESSAGE_LISTENER_TAG);
        }
        return messageListener;
    }
    
    //can be used to cancel the callback for messages when the calling view controller is destroyed.
    //this is needed on the home menu.
    public static void CancelCallBack()
    {
        MessageListener listener = GetInstanceFromScene();
        if(listener != null)
        {
            listener._onMessagesLoaded = null;
        }
    }
    
    public static void HideMessages()
    {
        MessageListener listener = GetInstanceFromScene();
        if(listener != null)
        {
             listener.HideActiveMessages();
        }
    }
    
    public static void LoadAllMessages(OnMessagesLoaded callback)
    {
        MessageListener listener = GetInstanceFromScene();
        if(listener != null)
        {
            listener.RetrieveMessages();
            // A later call replaces any callback still pending from an earlier load.
            listener._onMessagesLoaded = callback;
        }
    }
    
    /// <summary>
    /// Returns true when no retrieval time is stored, when the stored text does not parse as a
    /// date, or when at least Definitions.TIME_INTERVAL_FOR_CHECKING_MESSAGES seconds have passed
    /// since that time. For example, with an interval of 3600, a retrieval 3599.5 seconds ago gives
    /// false.
    /// </summary>
    public static bool TimeIntervalForCheckingServerForMessagesExpired()
    {
        bool result = false;
        
        if(!PlayerPrefs.HasKey("LastTimeMessagesWereRetrievedFromServer"))
        {
            result = true;
        }
        else
        {
            string lastDateInString = PlayerPrefs.GetString("LastTimeMessagesWereRetrievedFromServer");
            DateTime lastTimeRetrieved;
            // The time is written with DateTime.Now.ToString() and read back with TryParse, both
            // in the current culture. If the culture changes between the two, parsing can fail,
            // which forces a retrieval.
            bool convertionSuccessful = DateTime.TryParse(lastDateInString, out lastTimeRetrieved);
            if(convertionSuccessful)
            {
                DateTime now = DateTime.Now;
                TimeSpan difference = now.Subtract(lastTimeRetrieved);
                
                if(Debug.isDebugBuild)
                {
                    Debug.Log("Current date: " + DateTime.Now.ToString() + " Last time messages were retrieved : " + lastTimeRetrieved.ToString());
                    Debug.Log("Difference: " + difference.TotalSeconds);
                }
                
                float differenceInSecond = (float)difference.TotalSeconds;
                if(differenceInSecond >= Definitions.TIME_INTERVAL_FOR_CHECKING_MESSAGES)
                {
                    result = true;
                    if(Debug.isDebugBuild)
                    {
                        Debug.Log("Enough time has passed since we checked the server. Messages will be retrieved.");
                    }
                }
                else
                {
                    result = false;
                    if(Debug.isDebugBuild)
                    {
                        Debug.Log("Enough time hasnt passed since the messages were retrieved from the server. Messages won't be retrieved yet.");
                    }
                }
            }
            else
            {
                if(Debug.isDebugBuild)
                {
                    Debug.Log("The stored date is invalid, assuming the time has expired to overwrite the date");
                }
                result = true;
            }
        }
        
        return result;
    }
    
    //events will be stacked on a queue until the system is initialized and the messages are downloaded;
    public static void FireEvent(PBMessage.PBMessageEvent trigger)
    {
        // GAME_START discards every event still waiting, so only events from the latest game start
        // onward are replayed.
        if(trigger == PBMessage.PBMessageEvent.GAME_START)
        {
            _eventQueue.Clear();
        }
        
        MessageListener listener = GetInstanceFromScene();
        if(listener != null && listener.Initialized)
        {
            listener.DisplayPendingMessagesForEvent(trigger);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Message Listener not initialized yet, adding to event queue");
            }
            // The queue is static, so events persist until an initialized listener drains it in
            // Update.
            _eventQueue.Enqueue(trigger);
        }
    }
    
    public static void DeleteAllMessages()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Deleting previous messages");
        }
        MessageListener listener = GetInstanceFromScene();
        if(listener != null)
        {
            foreach (PBMessage message in listener._activeMessages)
            {
                // Each message frees its display objects before the lists are cleared. Stored
                // message files on disk are left in place.
                message.Cleanup();
            }
            listener._activeMessages.Clear();
            listener._messagesToDisplay.Clear();
            
            //unload all assets as the images of the messages need to be unloaded, actually images have to be unloaded too
            Resources.UnloadUnusedAssets();
            
            // From here the system reports itself uninitialized, so FireEvent queues events until
            // the next load finishes.
            listener._messagesReady = false;
        }
    }
    
    #region Messages lifecycle management
    
    private void RetrieveMessages()
    {
        // The counters are reset so that OnMessageDataLoaded's completion check counts only this
        // load.
        _loadedMessages = 0;
        _totalMessages = 0;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Retrieving messages from server...");
        }

        if (Application.platform != RuntimePlatform.Android)
        {
            // On platforms other than Android, a rate message goes straight into the active list
            // when AppRated is missing or "false". It is not counted in _totalMessages.
            if (PlayerPrefs.HasKey("AppRated") == false ||
                PlayerPrefs.GetString("AppRated") == "false")
            {
                RateMessage rateMessage = new RateMessage();
                _activeMessages.Add(rateMessage);
            }
        }

        // Cleared before the request so that events fired during the download are queued.
        _messagesReady = false;
        _requestStatus = "InProgress";
        BELVONIAWebRequestManager.Instance.StartWebResquest(DeviceSpecificURL(), new BELVONIAWebRequest.OnWebRequestDelegate(OnMessageRequestComplete));
    }
    
    private string DeviceSpecificURL()
    {
        // The query carries the language code, the platform "android", the distributor and the
        // URL-escaped OS description. For example, a French device sends FR as the language value.
        string specificUrl = "?" + Definitions.MESSAGE_SYSTEM_LANGUAGE_PARAMETER + "=";
        specificUrl += GetISOEquivalentOfCurrentLanguage();
        specificUrl += "&" + Definitions.MESSAGE_SYSTEM_PLATFORM_PARAMETER + "=android";
        specificUrl += "&" + Definitions.MESSAGE_SYSTEM_DISTRIBUTOR_PARAMETER + "=" + Definitions.CURRENT_ANDROID_DISTRIBUTOR;
        specificUrl += "&" + Definitions.MESSAGE_SYSTEM_OS_PARAMETER + "=" + WWW.EscapeURL(SystemInfo.operatingSystem);
        
        long newestCreatedDate = GetNewestCreatedDate();
        string url = null;
        if(Definitions.PRODUCTION)
        {
            url = MESSAGE_SERVER_URL + specificUrl;
        }
        else
        {
            url = SAMPLE_URL + specificUrl;
        }
        return url;
    }
    
    private long GetNewestCreatedDate()
    {
        // Returns -1 when nothing is stored. When the stored text does not parse, TryParse sets
        // result to 0, so 0 is returned.
        long result = -1;
        if(PlayerPrefs.HasKey("NewestCreatedDate"))
        {
            string valueAsString = PlayerPrefs.GetString("NewestCreatedDate");
            bool parseOK = long.TryParse(valueAsString, out result);
            if(!parseOK)
            {
                PolarBowlerUtils.PrintWarning("Could not parse " + valueAsString + " as a long value");
            }
        }
        return result;
    }
    
    private string GetISOEquivalentOfCurrentLanguage()
    {
        // Compares the system language's enum name with each listed language. Any language not
        // listed falls back to EN.
        string result = "EN";
        if(Application.systemLanguage.ToString() == "Spanish")
        {
            result = "ES";
        }
        else if(Application.systemLanguage.ToString() == "French")
        {
            result = "FR";
        }
        else if(Application.systemLanguage.ToString() == "German")
        {
            result = "DE";
        }
        else if(Application.systemLanguage.ToString() == "Italian")
        {
            result = "IT";
        }
        else if(Application.systemLanguage.ToString() == "Russian")
        {
            result = "RU";
        }
        else if(Application.systemLanguage.ToString() == "Korean")
        {
            result = "KO";
        }
        else if(Application.systemLanguage.ToString() == "Japanese")
        {
            result = "JA";
        }
        else if(Application.systemLanguage.ToString() == "Chinese")
        {
            result = "ZH";
        }
    return result;
    }
    
    private void HideActiveMessages()
    {
        // Hides every active message, but leaves the lists and the DisplayingMessage flag
        // unchanged.
        foreach(PBMessage message in _activeMessages)
        {
            message.Hide();
        }
    }

    #endregion

    #region Message Download and JSON conversion/Parsing

    //this gets the json message, deserilize it, parse the messages and call the message to load the data
    private void OnMessageRequestComplete(BELVONIAWebRequest sender)
    {
        // Stored messages are rebuilt first, because every branch below may fall back to them.
        List<string> storedMessagesAsJson = MessageStorage.LoadStoredMessagesInJSONFormat();
        List<PBMessage> storedMessages = new List<PBMessage>();
        foreach (string json in storedMessagesAsJson)
        {
            Hashtable dictionary = MiniJSON.jsonDecode(json) as Hashtable;
            PBMessage message = PBMessageFactory.CreateMessageWithHashtable(dictionary);
            // Stored JSON for which the factory returns null is skipped.
            if(message != null)
            {
                storedMessages.Add(message);
            }
        }

        if(sender.IsSuccessful)
        {
            // Scheduled Android notifications are cancelled only when the request succeeded.
            AndroidNotificationSender.DeleteNotifications();
            _requestStatus = "Success";
            WWW www = sender.WWWRequest;

            string json = www.text;
            // An exact "[]" body means there are no new messages, so only stored messages are
            // loaded. With none stored, the load completes at once.
            if(json == "[]") //server returns an empty array
            {
                Debug.LogWarning("Received empty json response");
                if(storedMessages.Count > 0)
                {
                    _totalMessages = storedMessages.Count;
                    for(int i = 0; i < storedMessages.Count; i++)
                    {
                        storedMessages[i].LoadMessageData(OnMessageDataLoaded);
                    }
                }
                else
                {
                    _messagesReady = true;
                    if (_onMessagesLoaded != null)
                    {
                        _onMessagesLoaded(this);
                    }
                }
            }
            else
            {
                ArrayList jsonMessages;
            
                try 
                {
                    jsonMessages = MiniJSON.jsonDecode(json) as ArrayList;
                    List<PBMessage> newMessages = new List<PBMessage>();
                    for(int i = 0; i < jsonMessages.Count; i++)
                    {
                        Hashtable dictionary = jsonMessages[i] as Hashtable;
                        PBMessage message = PBMessageFactory.CreateMessageWithHashtable(dictionary);
                        if(message != null)
                        {
                        	newMessages.Add(message);
                        }
                    }
                    // Stored copies whose name matches a downloaded message are dropped, so each
                    // name is loaded once and the downloaded version wins.
                    RemoveRepeatedMessages(storedMessages, newMessages);
                    
                    newMessages.AddRange(storedMessages);
                    // The total is set before any load starts, because OnMessageDataLoaded
                    // compares its count against it.
                    _totalMessages = newMessages.Count;
                    if(_totalMessages > 0)
                    {
                        foreach(PBMessage message in newMessages)
                        {
                            if(message != null)
                            {
                                message.LoadMessageData(OnMessageDataLoaded);
                            }
                        }
                    }
                    else
                    {
                        _messagesReady = true;
                        if (_onMessagesLoaded != null)
                        {
                            _onMessagesLoaded(this);
                            _onMessagesLoaded = null;
                        }
                    }
                }
                catch (Exception e) 
                {
                    // A body that fails to decode lands here. So does a body that is not a JSON
                    // array: the cast then yields null and jsonMessages.Count throws. Loading then
                    // falls back to stored messages only.
                    Debug.LogError("Invalid JSON received from server. Details: " + e.Message);
                    _totalMessages = storedMessages.Count;
                    for(int i = 0; i < storedMessages.Count; i++)
                    {
                        storedMessages[i].LoadMessageData(OnMessageDataLoaded);
                    }
                    if(_totalMessages == 0)
                    {
                        _messagesReady = true;
                        if (_onMessagesLoaded != null)
                        {
                            _onMessagesLoaded(this);
                            _onMessagesLoaded = null;
                        }
                    }
                }
            }

            // The retrieval time is saved for every successful request, including one whose body
            // was invalid.
            PlayerPrefs.SetString("LastTimeMessagesWereRetrievedFromServer", DateTime.Now.ToString());
        }
        else if(storedMessages.Count > 0)
        {
            // A failed request with stored messages still loads them, and the status stays "Fail".
            _requestStatus = "Fail";
            _totalMessages = storedMessages.Count;
            for(int i = 0; i < storedMessages.Count; i++)
            {
                storedMessages[i].LoadMessageData(OnMessageDataLoaded);
            }
        }
        else
        { 
            // With no connection and nothing stored, the system is marked ready at once with no
            // messages.
            _messagesReady = true;
            Debug.LogWarning("Message System time out! Couldn't connect to server.");
            _requestStatus = "Fail";
            if (_onMessagesLoaded != null)
            {
                _onMessagesLoaded(this);
            }
        }
    }
     
    //Before new messages are parsed this will be called to insure no messages are retreived twice
    private void RemoveRepeatedMessages(List<PBMessage> storedMessages, List<PBMessage> retrievedMessages)
    {
        // Matches are collected first because storedMessages cannot change while it is being
        // enumerated. Names are compared with ordinal Equals, so a stored "promo" and a new
        // "promo" drop the stored copy. A stored message matched twice is listed twice, and the
        // second Remove finds nothing.
        List<PBMessage> messagesToRemove = new List<PBMessage>();
        foreach(PBMessage storedMessage in storedMessages)
        {
            string name = storedMessage.Name;
            foreach(PBMessage newMessage in retrievedMessages)
            {
                string newName = newMessage.Name;
                if(name.Equals(newName))
                {
                    messagesToRemove.Add(storedMessage);
                    PolarBowlerUtils.PrintMessage("Removed repeated message with id: " + name);
                }
            }
        }
        
        foreach(PBMessage message in messagesToRemove)
        {
            storedMessages.Remove(message);
        }
    }

    //callback for when a message is done downloading all the images and data it needs and is ready to be displayed;
    private void OnMessageDataLoaded(PBMessage message)
    {
        // Each call adds the message to _activeMessages and counts toward completion. Completion
        // needs exactly _totalMessages calls; for example, three loads finish on the third
        // callback.
        _loadedMessages++;
        Debug.Log("loaded: " + _loadedMessages + ", total: " + _totalMessages);
        _activeMessages.Add(message);
        
        if(message.ShouldBeStoredLocally)
        {
            // Messages flagged for local storage are saved under their name plus .mdt.
            // MessageStorage repoints any earlier index entry with that name.
            MessageStorage.StoreMessage(message, message.Name + ".mdt");
        }
        
        if(_loadedMessages == _totalMessages)
        {
            // The newest creation date is recorded only once every message of the load is in.
            SetNewestCreatedDate();
            _messagesReady = true;
            if (_onMessagesLoaded != null)
            {
                _onMessagesLoaded(this);
                _onMessagesLoaded = null;
            }
        }
    }
    
    #endregion


    //every message has a creation date, the list of messages is parsed, if a newer one is found the date will be overwritten
    private void SetNewestCreatedDate()
    {
        // Starts from the saved value, so the saved date never decreases. Messages without an
        // envelope are ignored.
        long newestDate = GetNewestCreatedDate();
        foreach(PBMessage message in _activeMessages)
        {
            if(message.Envelope != null && message.Envelope.CreatedDateTicks > newestDate)
            {
                newestDate = message.Envelope.CreatedDateTicks;
            }
        }
        PlayerPrefs.SetString("NewestCreatedDate", newestDate.ToString());
    }
    
    //deletes the loaded messages that should be deleted and cleans up the memory used by their images 
    private void DeleteExpiredMessages()
    {
        // Messages to delete lose their stored file and display objects first. RemoveAll then asks
        // ShouldBeDeleted again to drop them from the list.
        foreach(PBMessage message in _activeMessages)
        {
            if(message.ShouldBeDeleted)
            {
                MessageStorage.DeleteMessage(message);
                message.Cleanup();
            }
        }
        
        _activeMessages.RemoveAll(delegate(PBMessage message) { return message.ShouldBeDeleted; });
    }
    
    //triggers a displayable message to be displayed.
    private void DisplayPendingMessagesForEvent(PBMessage.PBMessageEvent triggerEvent)
    {
        foreach(PBMessage message in _activeMessages)
        {
            // Immediate messages show at once, regardless of DisplayingMessage. The others join
            // the queue that Update shows one at a time.
            if(message.ShouldBeDisplayed(triggerEvent))
            {
                if(message.DisplayImmediately)
                {
                    message.Display();
                }
                else
                {
                    _messagesToDisplay.Enqueue(message);
                }
            }
        }
    }
}
