/*
 * Screen shown while the bear returns after a shot. Initialize hides the gameplay scoreboard,
 * fills this screen's own frame rows from the current player's rounds, sets the polar score texts
 * and deactivates the penguin, which Exit reactivates. Update ends the scene on any click or once
 * the character reports the return finished. OnSkipButtonPressed then resets and restores the
 * character and hands control to RegularGameplayManager.BearReturnSceneEnded, guarded by _exit so
 * that hand-off runs once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BearReturnScreen : PolarBowlerMenuScreen 
{
    /// <summary>
    /// Pins in a frame; a shot equal to this is drawn as a strike, and two shots adding up to it as
    /// a spare.
    /// </summary>
    private const int _maxPins = 10;
    public FPLUIAnimatedButton skipButton;
    
    public GameObject NormalBowlingFrameScorePrefab;
    public GameObject LastBowlingFrameScorePrefab;
    public GameObject scoreboard;
    /// <summary>
    /// One row per frame, in frame order. FillAllScores writes rows 0 to 9, and
    /// DetermineStringScoreForFrame treats the row at Count - 1 as the last frame, so the
    /// last-frame strike rules apply only when there are exactly ten rows.
    /// </summary>
    public List<FrameScoreManager> _scoreManager = new List<FrameScoreManager>();

    public BELVONIAText polarScore;
    public BELVONIAText bonusScore;
    public BELVONIAText bowlingBonus;
    
    private float _initialTime;
    private bool _showedScores;
    private bool _startedAnimation;
    /// <summary>
    /// Seconds after Initialize; together with the extra 0.1 in Update, _showedScores turns true
    /// just after 2.1 s.
    /// </summary>
    private float _animationWaitTime = 2;
    /// <summary>
    /// Set on the first exit so the hand-off is not repeated while the click or the finished return
    /// still holds on later frames.
    /// </summary>
    private bool _exit;

    private RegularCharacter _mainCharacter;
    private GameObject _penguin;

    public override void Initialize()
    {
        ScoreboardManager.Singleton.DisableScoreBoard();
        GameObject playerObject = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);  
        if (playerObject)
        {
            _mainCharacter = playerObject.GetComponent<RegularCharacter>();
        }
        // Frame 9 is indexed directly in FillAllScores, so the player's round list needs at least
        // ten rounds.
        FillAllScores(RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.PlayerScores);
        _initialTime = Time.time;
        SetPolarScore();

        // Paired with Exit, which reactivates the same object; a penguin not found here is also
        // skipped there.
        _penguin = GameObject.FindGameObjectWithTag(Definitions.PENGUIN_TAG);
        if (_penguin)
        {
            _penguin.SetActiveRecursively(false);
        }
        _showedScores = false;
    }

    private void OnSkipButtonPressed(FPLUITap sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        _exit = true;
        _mainCharacter.bearReturn.Reset();
        if(_mainCharacter)
        {
            _mainCharacter.Restore();
        }
        // Set before BearReturnSceneEnded, which goes on to set up the next turn.
        RegularGameplayManager.Singleton.CurrentPlayerLastShotResult = Definitions.REGULAR_SHOT_RESULT;
        RegularGameplayManager.Singleton.BearReturnSceneEnded();
    }

    public override void Update()
    {
        if (_initialTime + _animationWaitTime + 0.1f < Time.time && !_showedScores)
        {
            _showedScores = true;
        }

        // A click anywhere, not only on skipButton, ends the scene; base.Update still runs
        // afterwards.
        if(Input.GetMouseButtonDown(0) || _mainCharacter.bearReturn.ReturnFinished)
        {
            if (!_exit)
            {
                OnSkipButtonPressed(skipButton);
            }
        } 
        
        base.Update();
    }

    /// <summary>
    /// Frames 0 to 8 get first shot, second shot and running total; frame 9 is handled after the
    /// loop with up to three shots. A shot score of -1 means not yet bowled and is drawn blank.
    /// </summary>
    public void FillAllScores(List<RoundScore> pPlayerScores)
    {        
        // With ten rounds, Count - 1 stops the loop after frame 8, leaving frame 9 for the block
        // below.
        for (int i = 0; i < pPlayerScores.Count - 1; i++)
        {
            //First shot
            if (pPlayerScores[i].GetShotScore(0) == _maxPins)
            {
                SetScoreForFrame(i, 0, "X");
            }
            else if (pPlayerScores[i].GetShotScore(0) == -1)
            {
                SetScoreForFrame(i, 0, "");
            }
            else
            {
                SetScoreForFrame(i, 0, pPlayerScores[i].GetShotScore(0) + "");
            }
            // Second shot
            if (pPlayerScores[i].IsSpare)
            {
                SetScoreForFrame(i, 1, "/");
            }
            else if (pPlayerScores[i].GetShotScore(1) == -1)
            {
                SetScoreForFrame(i, 1, "");
            }
            else
            {
                SetScoreForFrame(i, 1, pPlayerScores[i].GetShotScore(1) + "");
            }
            //Total score
            if (pPlayerScores[i].TotalScore == -1 ||
                (pPlayerScores[i].IsStrike && pPlayerScores[i + 1].Scores[0] == -1 && pPlayerScores[i + 1].Scores[1] == -1)  ||
                (pPlayerScores[i].IsStrike && !pPlayerScores[i + 1].IsStrike && pPlayerScores[i + 1].Scores[0] != -1 && pPlayerScores[i + 1].Scores[1] == -1)  ||
                (pPlayerScores[i].IsStrike && pPlayerScores[i + 1].IsStrike && ((i < 8 && pPlayerScores[i + 2].Scores[0] == -1) ||
                    (i == 8 && pPlayerScores[i + 1].Scores[1] == -1)))||
                (pPlayerScores[i].IsSpare && pPlayerScores[i + 1].Scores[0] == -1) ||
                (pPlayerScores[i].Scores[0] != -1 && pPlayerScores[i].Scores[1] == -1 && !pPlayerScores[i].IsStrike))
            {
                SetTotalScoreForFrame(i, "");
            }
            else
            {
                SetTotalScoreForFrame(i, pPlayerScores[i].TotalScore + "");
            }
        }
        //Last frame
        for (int i = 1; i <= 3; i++)
        {
            DetermineStringScoreForFrame(pPlayerScores, 9, i, pPlayerScores[9].GetShotScore(i - 1));
        }
        // Frame 9's total waits for the third ball after a strike or spare, and for the second
        // ball otherwise.
        if (pPlayerScores[9].TotalScore == -1 ||
                (pPlayerScores[9].IsStrike && pPlayerScores[9].Scores[2] == -1) ||
                (pPlayerScores[9].IsSpare && pPlayerScores[9].Scores[2] == -1) ||
                (pPlayerScores[9].Scores[0] != -1 && pPlayerScores[9].Scores[1] == -1 && !pPlayerScores[9].IsSpare && !pPlayerScores[9].IsStrike))
        {
            SetTotalScoreForFrame(9, "");
        }
        else
        {
            SetTotalScoreForFrame(9, pPlayerScores[9].TotalScore + "");
        }
    }

    /// <summary>
    /// pCurrentTurn is 1-based. A mark is drawn when the shot knocks all ten, or when from turn 2
    /// on it and the shot before it add up to ten, unless that earlier shot was itself a ten; so a
    /// 0 after a strike shows as 0, not a slash.
    /// </summary>
    private void DetermineStringScoreForFrame(List<RoundScore> scores, int pCurrentRound, int pCurrentTurn, int pScore)
    {
        string tmpPinFallenToScore = string.Empty + pScore;
        RoundScore roundScore = scores[pCurrentRound];

        if(pScore == _maxPins ||
           (pCurrentTurn > 1 && (roundScore.GetShotScore(pCurrentTurn - 2) + pScore == _maxPins) && (roundScore.GetShotScore(pCurrentTurn - 2) != _maxPins || roundScore.GetShotScore(pCurrentTurn - 1) == _maxPins)))
        {
            // X on turn 1, or in the last frame for a ten on turn 2 after a first-ball strike, or
            // for a ten on turn 3 after a second-ball ten or a spare; a last frame of 10, 10, 10
            // shows X X X.
            if(pCurrentTurn == 1 ||
               (pCurrentRound == (_scoreManager.Count - 1) &&
                pScore == _maxPins &&
                (
                  (pCurrentTurn == 2 && roundScore.GetShotScore(0) == _maxPins) ||
                  (pCurrentTurn == 3 && (roundScore.GetShotScore(1) == _maxPins || roundScore.IsSpare))
                )
               )
              )
            {
                tmpPinFallenToScore = "X";
            }
            else if(pCurrentTurn == 2 || !roundScore.IsSpare)
            {
                tmpPinFallenToScore = "/";
            }
        }

        // An unbowled shot was turned into the text "-1" by the concatenation above, so this
        // string test blanks it.
        if(tmpPinFallenToScore.Equals("-1"))
        {
            tmpPinFallenToScore = string.Empty;
        }
        SetScoreForFrame(pCurrentRound, pCurrentTurn - 1, tmpPinFallenToScore);
    }

    public void SetScoreForFrame(int pFrameNumber, int pShotNumber, string score)
    {
        if(pFrameNumber >= _scoreManager.Count)
        {
            Debug.LogError("Index out of bounds in Set Score For Frame in ScoreBoardManager. Max index: " + _scoreManager.Count + " Index received: " + pFrameNumber);
        }
        _scoreManager[pFrameNumber].SetScore(pShotNumber, score);
    }

    public void SetTotalScoreForFrame(int pFrameNumber, string score)
    {
        if(pFrameNumber >= _scoreManager.Count)
        {
            Debug.LogError("Index out of bounds in Set Total Score For Frame in ScoreBoardManager. Max index: " + _scoreManager.Count + " Index received: " + pFrameNumber);
        }
        _scoreManager[pFrameNumber].SetTotalScore(score);
    }

    private void HideScores(bool hide)
    {
        // Only texts under a child named Scores are toggled; without that child nothing changes.
        Transform scores = gameObject.transform.FindChild("Scores");
        if(scores != null)
        {
            BELVONIAText[] scoreTexts = scores.gameObject.GetComponentsInChildren<BELVONIAText>();
            if (scoreTexts != null)
            {
                for (int i = 0; i < scoreTexts.Length; i++)
                {
                    MenuManager.SetVisible(scoreTexts[i].gameObject, !hide);
                }
            }
        }
    }

    /// <summary>
    /// bowlingBonus shows LastScore, bonusScore the "totalScore" entry and polarScore their sum;
    /// for example 120 and 35 show 120, 35 and 155. The player comes from CurrentPlayerIndex and
    /// the dictionary from CurrentPlayer, which that index's setter keeps in step. The dictionary
    /// indexer throws if "totalScore" is absent.
    /// </summary>
    private void SetPolarScore()
    {
        Player player = RegularGameplayManager.Singleton.GetPlayer(RegularGameplayManager.Singleton.CurrentPlayerIndex);  
        Dictionary<string, int> scores = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.GetTotalPolarScore();
        int lastScore = player.PlayerGame.LastScore;
        bowlingBonus.Text = lastScore.ToString();
        bonusScore.Text = scores["totalScore"].ToString();
        polarScore.Text = (scores["totalScore"]+lastScore).ToString();
    }
    public override void Exit()
    {
        if (_penguin)
        {
            _penguin.SetActiveRecursively(true);
        }
        base.Exit();
    }
}
