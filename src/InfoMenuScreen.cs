using UnityEngine;

/// <summary>
/// Information page opened from the options (INFO_SCREEN from the menu, INFO_INGAME_SCREEN during a
/// game); its back button returns to the options it came from.
/// </summary>
public class InfoMenuScreen : PolarBowlerMenuScreen
{
	public FPLUIButton backButton;

	public override void Start()
	{
		base.Start();
		backButton.OnClick += GoBack;
	}

	private void GoBack(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_menuController.Goto(RegularGameplayManager.Singleton.IsGameStarted ? MenuManager.Screens.OPTIONS_INGAME : MenuManager.Screens.OPTIONS);
	}
}
