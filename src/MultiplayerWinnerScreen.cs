/*
 * Shows the winner of a two-player game, the player with the higher sum of final bowling score and
 * polar bonus. Start wires the buttons, fills the name and the bowling, bonus and total count-up
 * frames, and starts a looping count-up sound. FixedUpdate stops that sound once the total frame
 * reports its count-up has ended. Home returns to the main menu with the camera path and
 * scoreboard reset, and Restart goes back to in-game regular play.
 */
using UnityEngine;

public class MultiplayerWinnerScreen : PolarBowlerMenuScreen
{
    /*
     * CONSTANTS
     */
    private const int LAST_SCORE_INDEX = 9;
    private const string PLAYER2_TXT = "Player2Text";

    public FPLUIAnimatedButton restartRegularButton;
    public FPLUIAnimatedButton homeRegularButton;

    public BELVONIAText playerName;
    public BELVONIAText regularScoreFrame;
    public BELVONIAText bonusScoreFrame;
    public BELVONIAText totalPolarScoreFrame;

    public Camera ScoreCamera;

    private BELVONIASoundChannel _countAudioChannel;

    /// <summary>
    /// The in-game camera is turned off before the score camera is turned on; Exit reverses both.
    /// </summary>
    public override void Start()
    {
        CreateButtons();
        SetScores();
        ActivateIngameCamera(false);
        ActivateCamera(true);
    }

    public override void Exit()
    {
        ActivateCamera(false);
        ActivateIngameCamera(true);
        base.Exit();
    }

    private void ActivateCamera(bool pActivate)
    {
        ScoreCamera.enabled = pActivate;
        ScoreCamera.gameObject.active = pActivate;
        ScoreCamera.gameObject.SetActiveRecursively(pActivate);
    }

    private void ActivateIngameCamera(bool pActivate)
    {
        FollowBall followBall = GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>();
        followBall.IngameCamera.enabled = pActivate;
    }
    
    /// <summary>
    /// Example: 150+40 = 190 for player 1 against 160+20 = 180 for player 2 shows player 1's 150,
    /// 40 and 190. The comparison is strict, so equal totals take the player 1 branch.
    /// </summary>
    private void SetScores()
    {
        int p1Score = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScoreBonus();
        int p2Score = RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.GetTotalPolarScoreBonus();

        playCountUpSFX();

        if(p2Score > p1Score)
        {
            // Player 2 is shown with a localized label, while player 1 is shown with the player
            // alias.
            playerName.Text = BELVONIALocalizer.LocalizeText(PLAYER2_TXT);
            regularScoreFrame.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);
            bonusScoreFrame.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.GetTotalPolarScoreBonus(), false);
            totalPolarScoreFrame.GetComponent<TextScroller>().AddValue(p2Score, true);
        }
        else
        {
            // Unity's object-to-bool test skips an unassigned or destroyed name field.
            if(playerName)
                playerName.Text = PlayerAliasHelper.GetTrimmedPlayerAlias();
            regularScoreFrame.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);
            bonusScoreFrame.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScoreBonus(), false);
            totalPolarScoreFrame.GetComponent<TextScroller>().AddValue(p1Score, true);
        }
    }

    private void playCountUpSFX()
    {
        _countAudioChannel = BELVONIASoundManager.Instance.PlaySFX(Definitions.COUNT_UP, BELVONIASoundChannel.Priorities.Normal);
        _countAudioChannel.Channel.loop = true;
    }

    /// <summary>
    /// The only per-step work is watching for the end of the total count-up.
    /// </summary>
    public virtual void FixedUpdate ()
    {
        checkForAnimationEnded();
    }

    private void checkForAnimationEnded()
    {
        // The flag is cleared after reading so the stop runs once per finished count-up.
        if(totalPolarScoreFrame.GetComponent<TextScroller>().AnimationEnded == true)
        {
            totalPolarScoreFrame.GetComponent<TextScroller>().AnimationEnded = false;
            if(_countAudioChannel != null)
            {
                stopSFXs();
            }
        }
    }

    private void stopSFXs()
    {
        if (_countAudioChannel != null)
        {
            // Looping is disabled before Stop.
            _countAudioChannel.Channel.loop = false;
            _countAudioChannel.Stop();
            Debug.Log("stop sound");
        }
    }

    private void CreateButtons()
    {
        restartRegularButton.OnClick += RestartRegularButton;
        homeRegularButton.OnClick += HomeRegularButton;
    }

    /// <summary>
    /// Besides switching screens, this resets the game, stops the camera following the ball,
    /// returns it to its main path, rewinds the scoreboard to frame 0, hides the scoreboard and
    /// name, and marks the game as not started.
    /// </summary>
    private void HomeRegularButton(FPLUIAnimatedButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        _menuController.Goto(MenuManager.Screens.MAIN_MENU);
        ResetGame();
        GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>().StopFollow();
        GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().AddNewPoint();
        GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().ReturnToMainPath();
        ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0);
        ScoreboardManager.Singleton.DisableScoreBoard();
        ScoreboardManager.Singleton.DisablePlayerName();
        RegularGameplayManager.Singleton.IsGameStarted = false;
        stopSFXs();
    }

    /// <summary>
    /// A restart only resets the game and rewinds the scoreboard; camera and scoreboard visibility
    /// are left as they are.
    /// </summary>
    private void RestartRegularButton(FPLUIAnimatedButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        _menuController.Goto(MenuManager.Screens.INGAME_REGULAR);
        ResetGame();
        ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0);
        stopSFXs();
    }
}
