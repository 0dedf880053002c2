using UnityEngine;

/// <summary>
/// Pause screen, opened from the in-game screen; the game stays frozen while it shows. It leads
/// back to the game, to the options, or home to the main menu.
/// </summary>
public class PauseMenuScreen : PolarBowlerMenuScreen
{
	public FPLUIButton resumeButton;
	public FPLUIButton optionsButton;
	public FPLUIButton homeButton;

	/// <summary>
	/// The game freezes once this screen is up, so the in-game screen's outro has played out.
	/// </summary>
	public override void Start()
	{
		base.Start();
		_menuController.GamePaused = true;
		Time.timeScale = 0f;
		resumeButton.OnClick += ResumeGame;
		optionsButton.OnClick += OpenOptions;
		homeButton.OnClick += GoHome;
	}

	private void ResumeGame(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		Unpause();
		_menuController.Goto(MenuManager.Screens.INGAME_REGULAR);
	}

	/// <summary>
	/// The game stays frozen while the in-game options are open; their back button returns here.
	/// </summary>
	private void OpenOptions(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_menuController.Goto(MenuManager.Screens.OPTIONS_INGAME);
	}

	private void GoHome(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		Unpause();
		ReturnToMainMenu();
	}

	private void Unpause()
	{
		Time.timeScale = 1f;
		_menuController.GamePaused = false;
		GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>().UnpauseGame();
	}
}
