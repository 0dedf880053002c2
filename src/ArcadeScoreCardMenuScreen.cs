/*
 * Score card for arcade play: Start shows the static score and builds the buttons. Restart in the
 * editor goes to the in-game editor screen. The other buttons record a screen in
 * MenuManager.saveScreen before loading a scene by name.
 */
using UnityEngine;

public class ArcadeScoreCardMenuScreen : SingleScoreCardMenuScreen
{
    /// <summary>
    /// Static, so it keeps its value across scene loads; Start reads it only once, so a later
    /// change does not update the text.
    /// </summary>
    public static int scoreToDisplay = 0;
	// Use this for initialization
	public override void Start ()
    {
        score.Text = scoreToDisplay + "";
        CreateButtons();
	}

    protected override void RestartGame(FPLUIButton sender)
    {
        _menuController.Goto(MenuManager.Screens.INGAME_EDITOR_SCREEN);
    }

    protected override void HomeButton(FPLUIButton sender)
    {
        MenuManager.saveScreen = MenuManager.Screens.LEVEL_EDITOR_SCREEN;
        Application.LoadLevel("pb_level_editor_window");
    }

    protected override void RestartRegularGame(FPLUIAnimatedButton sender)
    {
        MenuManager.saveScreen = MenuManager.Screens.INGAME_EDITOR_SCREEN;
        Application.LoadLevel("pb_arcade_bowling_preview");
    }

    protected override void HomeRegularButton(FPLUIAnimatedButton sender)
    {
        MenuManager.saveScreen = MenuManager.Screens.LEVEL_EDITOR_SCREEN;
        Application.LoadLevel("pb_level_editor_window");
    }
}
