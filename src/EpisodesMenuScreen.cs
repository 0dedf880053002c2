/*
 * Menu for choosing the game mode. Regular sets the mode, opens the regular in-game screen and
 * moves the camera to the bear. Arcade sets the mode, records environment select as the screen to
 * return to and loads the arcade scene by name. Back returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class EpisodesMenuScreen : PolarBowlerMenuScreen
{
	public BELVONIAAnimatedSprite scene;
	
	public FPLUIAnimatedButton backButton;
	public FPLUIAnimatedButton regularBowlingButton;
	public FPLUIAnimatedButton arcadeBowlingButton;
	
	public List<BELVONIAText> mainMenuLabels;
	
	public override void Start()
	{
		base.Start();
		CreateButtons();
	}
	
	private void CreateButtons()
	{
		backButton.OnClick += LoadMainMenuScreen;
		regularBowlingButton.OnClick += OnButtonPressed;
		arcadeBowlingButton.OnClick += OnButtonPressed;
	}
	
    void LoadMainMenuScreen(FPLUIAnimatedButton sender)
	{
		_menuController.Goto(MenuManager.Screens.MAIN_MENU);
	}
	
	protected override void OnButtonPressed(FPLUIAnimatedButton sender)
	{
		if(sender == regularBowlingButton)
		{
			MenuManager.currentIngame = MenuManager.Ingames.REGULAR;
			_menuController.Goto(MenuManager.Screens.INGAME_REGULAR);

			GotoBearCameraPosition();
		}
		else if(sender == arcadeBowlingButton)
		{
			MenuManager.currentIngame = MenuManager.Ingames.ARCADE;
			MenuManager.saveScreen = MenuManager.Screens.ENV_SELECT;
			Application.LoadLevel("pb_arcade_bowling_ingame");
		}
	}
	
	/// <summary>
	/// Reactivates every label object in mainMenuLabels, children included.
	/// </summary>
	private void EnableCurrentLabels()
	{
		foreach (BELVONIAText text in mainMenuLabels)
		{
			text.gameObject.SetActiveRecursively(true);
		}
	}
}
