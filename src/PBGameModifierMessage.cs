using UnityEngine;

/// <summary>
/// Base abstract class used to create different modifier messages that change the behavior of the game (i.e. add new ads after a number of frames, or new achievements)
/// </summary>
public abstract class PBGameModifierMessage : PBMessage {
	public PBGameModifierMessage() : base()
	{
		_displayImmediately = true;
	}

	public void SetMessageData(string name, PBMessageEnvelope envelope, object data)
	{
		_name = name;
		_envelope = envelope;
		_displayImmediately = true;
		// Runs last so the subclass sees name and envelope already set.
		InterpretData(data);
	}

	/// <summary>
	/// Expiration is not checked here. Only the subclass's event rule decides, and ShouldBeDeleted
	/// is not set on this path.
	/// </summary>
	public override bool ShouldBeDisplayed(PBMessage.PBMessageEvent currentEvent)
	{
		return ShouldActivateMessageAfterEvent(currentEvent);
	}

	public override void Display()
	{
		SendMessageToGame();
	}

	public abstract bool ShouldActivateMessageAfterEvent(PBMessage.PBMessageEvent currentEvent);

	public abstract void InterpretData(object data);

	public abstract void SendMessageToGame();
}
