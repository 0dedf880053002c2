using System;
using UnityEngine;

/// <summary>
/// Times a recurring message: the last time it was shown is kept in PlayerPrefs under a key, and the
/// message is due again once its display frequency has passed since then.
/// </summary>
public class Scheduler
{
    private string _lastShownDateKey;

    public Scheduler(string lastShownDateKey)
    {
        _lastShownDateKey = lastShownDateKey;
    }

    public bool IsDue(PBMessage message)
    {
        if (!PlayerPrefs.HasKey(_lastShownDateKey))
        {
            return true;
        }
        long lastTicks;
        if (!long.TryParse(PlayerPrefs.GetString(_lastShownDateKey), out lastTicks))
        {
            return true;
        }
        return message.isTimeSpanCompleted(DateTime.Now - new DateTime(lastTicks));
    }

    public void MarkShown()
    {
        PlayerPrefs.SetString(_lastShownDateKey, DateTime.Now.Ticks.ToString());
    }
}
