using UnityEngine;

/// <summary>
/// Loading overlay of a screen: the screen's child named "activity_indicator", with a BELVONIAText
/// for the message. While it shows, the screen's buttons take no input.
/// </summary>
public class ActivityIndicatorScreenController
{
	private const string INDICATOR_OBJECT_NAME = "activity_indicator";
	private const string HIDE_LABEL = "hide";

	private GameObject _indicator;
	private BELVONIAText _messageText;
	private bool _isShowing;

	public ActivityIndicatorScreenController(GameObject screenObject)
	{
		Transform indicator = screenObject.transform.Find(INDICATOR_OBJECT_NAME);
		if(indicator)
		{
			_indicator = indicator.gameObject;
			_messageText = _indicator.GetComponentInChildren<BELVONIAText>();
			_indicator.SetActiveRecursively(false);
		}
	}

	public void SetLoadingMessage(string message)
	{
		if(_messageText)
		{
			_messageText.Text = message;
		}
	}

	public void StartActivityIndicator()
	{
		if(_indicator)
		{
			_indicator.SetActiveRecursively(true);
		}
		_isShowing = true;
		FPLUIComponent.AreAllComponentsDisabled = true;
	}

	/// <summary>
	/// Animated, an overlay with a "hide" label plays it out; otherwise the overlay goes at once.
	/// Stopping an indicator that is not showing leaves the input as it is.
	/// </summary>
	public void StopActivityIndicator(bool animated)
	{
		if(!_isShowing)
		{
			return;
		}
		_isShowing = false;
		FPLUIComponent.AreAllComponentsDisabled = false;

		if(_indicator)
		{
			BELVONIAAnimatedSprite animation = _indicator.GetComponent<BELVONIAAnimatedSprite>();
			if(animated && animation && animation.Labels.ContainsKey(HIDE_LABEL))
			{
				animation.GotoAndPlay(HIDE_LABEL);
			}
			else
			{
				_indicator.SetActiveRecursively(false);
			}
		}
	}
}
