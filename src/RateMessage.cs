/*
 * Checks at application start whether the rate prompt is due, then builds it from a scene prefab
 * and wires its buttons. ShouldBeDisplayed requires the base check, no stored answer, no existing
 * prompt object and a due Scheduler. Display records the showing time first, and both buttons end
 * in Cleanup, which destroys the prompt.
 */
using UnityEngine;

/// <summary>
/// Asks the player to rate the application, at most once a week at application start, until it is
/// answered. The prompt is the animated sprite prefab of the scene's RateMessageManager: its first
/// button rates (Definitions.APPLICATION_RATED is set to 1), any other button closes it.
/// </summary>
public class RateMessage : PBMessage
{
    private const string RATE_MESSAGE_NAME = "RateMessage";

    private Scheduler _scheduler = new Scheduler(Definitions.LAST_RATE_MESSAGE_DATE);
    private GameObject _messageDisplayObject;

    public RateMessage() : base()
    {
        _name = RATE_MESSAGE_NAME;
        _displayImmediately = true;
        _messageDisplayFrequency = PBMessage.PBMessageDisplayFrequency.WEEKLY;
    }

    public override bool ShouldBeDisplayed(PBMessage.PBMessageEvent currentEvent)
    {
        bool result = false;
        if (base.ShouldBeDisplayed(currentEvent) && currentEvent == PBMessage.PBMessageEvent.APP_START)
        {
            // Any stored value other than the string "false" counts as answered.
            bool answered = PlayerPrefs.HasKey(Definitions.APPLICATION_RATED) && PlayerPrefs.GetString(Definitions.APPLICATION_RATED) != "false";
            result = !answered && _messageDisplayObject == null && _scheduler.IsDue(this);
        }
        return result;
    }

    public override void Display()
    {
        RateMessageManager manager = Object.FindObjectOfType(typeof(RateMessageManager)) as RateMessageManager;
        if (manager == null || manager._rateMessageAnimatedSpritePrefab == null)
        {
            Debug.Log("No rate message prompt in the scene; the rate message is not shown");
            return;
        }

        // The weekly wait restarts from this showing, even if the player closes the prompt without
        // rating.
        _scheduler.MarkShown();
        _messageDisplayObject = Object.Instantiate(manager._rateMessageAnimatedSpritePrefab.gameObject) as GameObject;
        _messageDisplayObject.name = "message_" + _name;
        FPLUIButton[] buttons = _messageDisplayObject.GetComponentsInChildren<FPLUIButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons are matched by their order from GetComponentsInChildren: with three buttons,
            // index 0 rates and 1 and 2 close.
            buttons[i].OnClick = i == 0 ? new FPLUIButton.OnButtonDelegate(OnRateClick) : new FPLUIButton.OnButtonDelegate(OnLaterClick);
        }
    }

    public override void Hide()
    {
        if (_messageDisplayObject)
        {
            // A hidden prompt still exists, so ShouldBeDisplayed stays false until Cleanup
            // destroys it.
            _messageDisplayObject.SetActiveRecursively(false);
        }
    }

    public override void Cleanup()
    {
        if (_messageDisplayObject)
        {
            // After Destroy, Unity's null comparison treats the field as null, so the prompt can
            // be shown again.
            GameObject.Destroy(_messageDisplayObject);
        }
    }

    private void OnRateClick(FPLUIButton sender)
    {
        PlayerPrefs.SetInt(Definitions.APPLICATION_RATED, 1);
        Cleanup();
    }

    private void OnLaterClick(FPLUIButton sender)
    {
        Cleanup();
    }
}
