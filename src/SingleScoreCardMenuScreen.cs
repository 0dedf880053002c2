using UnityEngine;

/// <summary>
/// Single-player scorecard: shows the final score (bowling score of the last frame plus the polar
/// bonus) and lets the player restart or go home.
/// </summary>
public class SingleScoreCardMenuScreen : PolarBowlerMenuScreen
{
	private const int LAST_SCORE_INDEX = 9;

	public BELVONIAText score;

	public FPLUIButton restartButton;
	public FPLUIButton homeButton;
	public FPLUIAnimatedButton restartRegularButton;
	public FPLUIAnimatedButton homeRegularButton;

	public override void Start()
	{
		base.Start();
		RegularGameplayManager.Singleton.DisableScoreboard();

		Game game = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame;
		score.Text = (game.PlayerScores[LAST_SCORE_INDEX].TotalScore + game.GetTotalPolarScoreBonus()).ToString();

		CreateButtons();
	}

	/// <summary>
	/// A scorecard may carry either pair of buttons, so only the assigned ones are wired.
	/// </summary>
	protected void CreateButtons()
	{
		if(restartButton)
		{
			restartButton.OnClick += RestartGame;
		}
		if(homeButton)
		{
			homeButton.OnClick += HomeButton;
		}
		if(restartRegularButton)
		{
			restartRegularButton.OnClick += RestartRegularGame;
		}
		if(homeRegularButton)
		{
			homeRegularButton.OnClick += HomeRegularButton;
		}
	}

	protected virtual void RestartGame(FPLUIButton sender)
	{
		RestartMatch();
	}

	protected virtual void HomeButton(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		ReturnToMainMenu();
	}

	protected virtual void RestartRegularGame(FPLUIAnimatedButton sender)
	{
		RestartMatch();
	}

	protected virtual void HomeRegularButton(FPLUIAnimatedButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		ReturnToMainMenu();
	}

	private void RestartMatch()
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_menuController.Goto(MenuManager.Screens.INGAME_REGULAR);
		ResetGame();
		ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0);
	}
}
