using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game score strip: ten frame cells with the marks of each shot (X, /, pins, blank while
/// not bowled) and each frame's running total once its bonus shots are known.
/// </summary>
public class ScoreboardManager : MonoBehaviour
{
    private const int MAX_PINS = 10;
    private const int NUMBER_OF_FRAMES = 10;

    public GameObject NormalBowlingFrameScorePrefab;
    public GameObject LastBowlingFrameScorePrefab;
    public Transform scoreboard;        // parent of the frame cells; this object when not set
    public float frameSpacing = 1f;     // distance between two cells
    public GameObject playerName;       // the current player's name label

    private static ScoreboardManager _singleton;
    private List<FrameScoreManager> _scoreManager = new List<FrameScoreManager>();
    private bool _isRoundFinished;
    private bool _isScoreboardCreated;
    private bool _isPlayerNameEnabled;
    private int _currentFrame;

    public static ScoreboardManager Singleton
    {
        get
        {
            if (_singleton == null)
            {
                GameObject obj = GameObject.FindGameObjectWithTag(Definitions.SCORE_BOARD_MANAGER_TAG);
                if (obj)
                {
                    _singleton = obj.GetComponent<ScoreboardManager>();
                }
            }
            return _singleton;
        }
    }

    public List<FrameScoreManager> ScoreManager
    {
        get { return _scoreManager; }
    }

    /// <summary>
    /// Set when a player's frame ends; the gameplay manager clears it when the next turn starts.
    /// </summary>
    public bool IsRoundFinished
    {
        get { return _isRoundFinished; }
        set { _isRoundFinished = value; }
    }

    public bool IsScoreboardCreated
    {
        get { return _isScoreboardCreated; }
    }

    public int CurrentFrame
    {
        get { return _currentFrame; }
        set { _currentFrame = value; }
    }

    public bool isGameFinished()
    {
        return RegularGameplayManager.Singleton.IsGameFinished();
    }

    /// <summary>
    /// Builds the ten cells: nine of two shots and the last one of three.
    /// </summary>
    public void CreateScore()
    {
        Transform parent = scoreboard ? scoreboard : transform;
        _scoreManager.Clear();
        for (int i = 0; i < NUMBER_OF_FRAMES; i++)
        {
            GameObject prefab = i < NUMBER_OF_FRAMES - 1 ? NormalBowlingFrameScorePrefab : LastBowlingFrameScorePrefab;
            GameObject cell = (GameObject)Instantiate(prefab);
            cell.transform.parent = parent;
            cell.transform.localPosition = new Vector3(i * frameSpacing, 0f, 0f);
            FrameScoreManager frame = cell.GetComponent<FrameScoreManager>();
            if (frame.frameNumber)
            {
                frame.SetFrameNumber(i + 1);
            }
            _scoreManager.Add(frame);
        }
        _isScoreboardCreated = true;
    }

    public void EnableScoreBoard()
    {
        MenuManager.SetVisible(gameObject, true);
        MenuManager.SetVisible(playerName, _isPlayerNameEnabled);
    }

    public void DisableScoreBoard()
    {
        MenuManager.SetVisible(gameObject, false);
    }

    public void EnablePlayerName()
    {
        _isPlayerNameEnabled = true;
        playerName.SetActiveRecursively(true);
        MenuManager.SetVisible(playerName, true);
    }

    public void DisablePlayerName()
    {
        _isPlayerNameEnabled = false;
        MenuManager.SetVisible(playerName, false);
    }

    /// <summary>
    /// Writes a player's frames into the cells and brings the current frame into view.
    /// </summary>
    public void FillAllScores(List<RoundScore> playerScores, int currentRound)
    {
        int shotsAfter = 0;
        for (int i = playerScores.Count - 1; i >= 0 && i < _scoreManager.Count; i--)
        {
            RoundScore round = playerScores[i];
            int[] shots = round.Scores;
            bool rackFresh = true;
            int bowled = 0;
            for (int shot = 0; shot < shots.Length; shot++)
            {
                string mark = string.Empty;
                if (shots[shot] != -1)
                {
                    bowled++;
                    if (rackFresh && shots[shot] == MAX_PINS)
                    {
                        mark = "X";
                    }
                    else if (!rackFresh && shots[shot - 1] + shots[shot] == MAX_PINS)
                    {
                        mark = "/";
                    }
                    else
                    {
                        mark = shots[shot].ToString();
                    }
                    rackFresh = mark == "X" || mark == "/";
                }
                _scoreManager[i].SetScore(shot, mark);
            }

            // A frame's total shows once its own shots and the shots its bonus needs are bowled.
            bool known;
            if (i == playerScores.Count - 1)
            {
                known = bowled == (round.IsStrike || round.IsSpare ? 3 : 2);
            }
            else if (round.IsStrike)
            {
                known = shotsAfter >= 2;
            }
            else
            {
                known = bowled == 2 && (!round.IsSpare || shotsAfter >= 1);
            }
            _scoreManager[i].SetTotalScore(known ? round.TotalScore.ToString() : string.Empty);
            shotsAfter += bowled;
        }
        _currentFrame = currentRound;
        ScrollManager scroll = GetComponent<ScrollManager>();
        if (scroll)
        {
            scroll.MoveToCurrentFrame(currentRound);
        }
    }

    /// <summary>
    /// Blanks every cell and goes back to the first frame.
    /// </summary>
    public void ResetScoreBoard()
    {
        foreach (FrameScoreManager frame in _scoreManager)
        {
            for (int shot = 0; shot < frame.ShotScoreManager.Length; shot++)
            {
                frame.SetScore(shot, string.Empty);
            }
            frame.SetTotalScore(string.Empty);
        }
        _currentFrame = 0;
        _isRoundFinished = false;
        ScrollManager scroll = GetComponent<ScrollManager>();
        if (scroll)
        {
            scroll.MoveToCurrentFrame(0);
        }
    }

    /// <summary>
    /// A new rack for a new game: the card starts over.
    /// </summary>
    public void RestartCurrentPins()
    {
        ResetScoreBoard();
    }
}
