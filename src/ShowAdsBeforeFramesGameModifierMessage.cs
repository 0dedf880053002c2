using System;
using UnityEngine;

/// <summary>
/// Server modifier that sets how many frames are played before an ad shows. The value is kept under
/// Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY, where the ad system reads it; NO_ADS_SHOULD_BE_SHOWN turns ads off.
/// </summary>
public class ShowAdsBeforeFramesGameModifierMessage : PBGameModifierMessage
{
    private int _framesBeforeAds;
    private bool _dataUnderstood;

    // The value is applied once the application has started, unless it could not be read or the message has expired.
    public override bool ShouldActivateMessageAfterEvent(PBMessage.PBMessageEvent currentEvent)
    {
        if (HasExpired())
        {
            _shouldBeDeleted = true;
            return false;
        }
        return _dataUnderstood && currentEvent == PBMessage.PBMessageEvent.APP_START;
    }

    public override void InterpretData(object data)
    {
        try
        {
            _framesBeforeAds = (int)Convert.ToDouble(data, System.Globalization.CultureInfo.InvariantCulture);
            _dataUnderstood = true;
        }
        catch (Exception e)
        {
            Debug.LogError("Unexpected format in show ads before frames message: " + e.ToString());
        }
    }

    public override void SendMessageToGame()
    {
        Debug.Log("Ads will show before frame " + _framesBeforeAds);
        PlayerPrefs.SetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY, _framesBeforeAds);
    }
}
