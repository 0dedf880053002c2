/*
 * Builds one Android local notification from a decoded hash table and hands it to
 * AndroidNotificationSender. CreateNotificationFromHashTable parses the trigger date and reads the
 * message and frequency. It moves the trigger to a future date through DateHelper and measures the
 * seconds from now until then. Schedule passes that delay and the interval length in seconds to
 * the sender.
 */
using System;
using System.Collections;
using System.Linq;

public class AndroidSingleLocalNotification : GameLocalNotification
{
    private int _notificationId;
    private string _title;
    private string _message;
    
    private DateTime _triggerTime;
    private DateHelper.DateInterval _interval;
    private long _timeInSeconds;

    public AndroidSingleLocalNotification(int pId, string pTitle, string pMessage,
        DateTime pTrigger, DateHelper.DateInterval pInterval, long pSeconds)
    {
        _notificationId = pId;
        Title = pTitle;
        Message = pMessage;
        Interval = pInterval;
        TriggerTime = pTrigger;
        TimeInSeconds = pSeconds;
    }

    public int NotificationId 
    {
        get { return _notificationId; }
    }

    public string Title 
    {
        get { return _title; }
        set { _title = value; }
    }

    private string Message 
    {
        get { return _message; }
        set { _message = value; }
    }

    private DateHelper.DateInterval Interval
    {
        get { return _interval; }
        set { _interval = value; }
    }

    public DateTime TriggerTime
    {
        get { return _triggerTime; } 
        set { _triggerTime = value; }
    }

    public long TimeInSeconds
    {
        get { return _timeInSeconds; } 
        set { _timeInSeconds = value; }
    }
    
    public static AndroidSingleLocalNotification CreateFromHashTable(Hashtable notification)
    {
        return CreateNotificationFromHashTable(notification);
    }

    public static AndroidSingleLocalNotification CreateNotificationFromHashTable(Hashtable notification)
    {
        AndroidSingleLocalNotification newNotification = null;
        try
        {
            string idString = notification["id"] as string;
            string triggerString = notification["trigger"] as string;
            string triggerFormat = "ddd, dd MMM yyyy HH:mm:ss";
            // The trigger must match this exact pattern in the invariant culture. ParseExact
            // throws on any other layout or on a null string, and the catch below turns that into
            // a null result.
            DateTime triggerTime = DateTime.ParseExact(
                triggerString, triggerFormat, System.Globalization.CultureInfo.InvariantCulture);
            
            UnityEngine.Debug.LogWarning("!@# Trigger time is: " + triggerTime);
            
            Hashtable notificationData = notification["notification"] as Hashtable;
            string message = notificationData["alertBody"] as string;
            string intervalString = notification["freq"] as string;
            DateHelper.DateInterval interval = DateHelper.GetDateIntervalFromString(intervalString);

            // The stored trigger is the date DateHelper picks from now, the parsed trigger and the
            // interval, so the seconds measured next are counted from now.
            triggerTime = DateHelper.GetNearestFutureDate(DateTime.Now, triggerTime, interval);
            UnityEngine.Debug.LogWarning("!@#2 Trigger time is: " + triggerTime);
            long seconds = DateHelper.GetSecondsBetweenDates(triggerTime, DateTime.Now);
            
            // The numeric id is a hash of the id string: starting from 0, each character c gives
            // hash * 31 + c. For example, "ab" gives (0*31+97)*31+98 = 3105. In the default
            // unchecked context, long strings wrap around int without throwing.
            newNotification = new AndroidSingleLocalNotification(
                idString.Aggregate(0, (hash, c) => hash * 31 + c), "Polar Bowler", message, triggerTime, interval, seconds);
        }
        catch (Exception e)
        {
            // Any exception thrown above ends here, including one from a missing or mistyped key
            // or a bad date, and the method then returns null.
            PolarBowlerUtils.PrintError("Unexpected format in hash table: " + e.ToString());
        }
        return newNotification;
    }
    
    public void Schedule()
    {
        // The first wait is TimeInSeconds, fixed when the object was built. The second is the
        // length of Interval measured from TriggerTime.
        AndroidNotificationSender.SendNotification(
			NotificationId, Title, Message, TimeInSeconds, DateHelper.SecondsInInterval(TriggerTime, Interval));
    }
}
