/*
 * Schedules and cancels Android local notifications through static calls on a Java helper class.
 * It records the id of each scheduled notification in a PlayerPrefs integer array so that
 * DeleteNotifications can cancel them all in one pass.
 */
using UnityEngine;

public class AndroidNotificationSender
{
    private static string ANDROID_NOTIFICATIONS_ID_KEY = "androidNotificaionsIdsKey";
    private static string CLASS_NAME = "com.wildtanget.wtads.NotificationHelper";
    private static string SET_UP_NOTIFICATION = "setUpNotification";
    private static string DELETE_NOTIFICATION = "deleteAlarm";

    private static AndroidJavaClass _classHandler;
    /// <summary>
    /// Created on first use and reused for every later call.
    /// </summary>
    private static AndroidJavaClass ClassHandler
    {
        get
        {
            if(_classHandler == null)
            {
                _classHandler = new AndroidJavaClass(CLASS_NAME);
            }
            return _classHandler;
        }
    }

    public static void SendNotification(
        int pId, string pTitle, string pMessage, long pFirstWaitTime, long pOtherWaitTime)
    {
        // The id is recorded before the Java call so that DeleteNotifications can find it later.
        IntegerArraySaver.AddIntToPlayerPrefsKey(ANDROID_NOTIFICATIONS_ID_KEY, pId);
        ClassHandler.CallStatic(SET_UP_NOTIFICATION, pId, pTitle, pMessage, pFirstWaitTime, pOtherWaitTime);
    }

    public static void DeleteNotifications()
    {
        int[] ids = IntegerArraySaver.RetrieveArrayFromPlayerPrefsKey(ANDROID_NOTIFICATIONS_ID_KEY);
        if(ids != null && ids.Length > 0)
        {
            foreach(int id in ids)
            {
                ClassHandler.CallStatic(DELETE_NOTIFICATION, id);
            }
        }
        // The key is removed after the loop, so the next SendNotification starts a new id list.
        PlayerPrefs.DeleteKey(ANDROID_NOTIFICATIONS_ID_KEY);
    }
}
