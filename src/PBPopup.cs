using UnityEngine;

/// <summary>
/// Message popup with a title, a message and a close button. Show instantiates the popup prefab
/// (Resources path POPUP_PREFAB_PATH: an FPLUIPopup with its BELVONIAAnimatedSprite, texts named
/// "title" and "message", and an FPLUIButton that closes it). Title and message are localization
/// keys; text that is not a key is shown as it is.
/// </summary>
public class PBPopup
{
	public delegate void OnPopupDelegate(PBPopup sender);

	private const string POPUP_PREFAB_PATH = "prefabs/popups/pb_popup";
	private const string TITLE_OBJECT_NAME = "title";
	private const string MESSAGE_OBJECT_NAME = "message";

	/// <summary>
	/// Raised when the player closes the popup, before it hides.
	/// </summary>
	public event OnPopupDelegate OnPopupWillHide;
	/// <summary>
	/// Raised once the popup is hidden; the popup object is then the listener's to destroy.
	/// </summary>
	public event OnPopupDelegate OnPopupHidden;

	private string _title;
	private string _message;
	private bool _playCloseAnimation = true;
	private BELVONIAAnimatedSprite _popupAnimation;
	private FPLUIPopup _popup;

	public PBPopup(string titleKey, string messageKey)
	{
		_title = BELVONIALocalizer.LocalizeText(titleKey);
		_message = (messageKey == null) ? string.Empty : BELVONIALocalizer.LocalizeText(messageKey);
	}

	/// <summary>
	/// False hides the popup at once when it is closed, without its hide animation.
	/// </summary>
	public bool PlayCloseAnimation
	{
		get { return _playCloseAnimation; }
		set { _playCloseAnimation = value; }
	}

	public BELVONIAAnimatedSprite PopupAnimation
	{
		get { return _popupAnimation; }
	}

	public void Show()
	{
		GameObject popupObject = (GameObject)Object.Instantiate(Resources.Load(POPUP_PREFAB_PATH));
		_popup = popupObject.GetComponent<FPLUIPopup>();
		_popupAnimation = popupObject.GetComponent<BELVONIAAnimatedSprite>();

		popupObject.transform.Find(TITLE_OBJECT_NAME).GetComponent<BELVONIAText>().Text = _title;
		popupObject.transform.Find(MESSAGE_OBJECT_NAME).GetComponent<BELVONIAText>().Text = _message;

		// Showing the popup disables every other component, so its own button must ignore that.
		FPLUIButton closeButton = popupObject.GetComponentInChildren<FPLUIButton>();
		closeButton.ignoreAllComponentsDisable = true;
		closeButton.OnClick += OnCloseButtonPressed;

		_popup.OnPopupHidden = OnFPLUIPopupHidden;
		_popup.Show();
	}

	private void OnCloseButtonPressed(FPLUIButton sender)
	{
		// Only a popup that shows can be closed, so a second press does nothing.
		if(_popup.State != FPLUIPopup.PopupState.Shown && _popup.State != FPLUIPopup.PopupState.Showing)
		{
			return;
		}
		sender.IsDisable = true;
		if(OnPopupWillHide != null)
		{
			OnPopupWillHide(this);
		}
		if(_playCloseAnimation)
		{
			_popup.Hide();
		}
		else
		{
			_popup.Hide(true);
		}
	}

	private void OnFPLUIPopupHidden(FPLUIPopup sender)
	{
		if(OnPopupHidden != null)
		{
			OnPopupHidden(this);
		}
	}
}
