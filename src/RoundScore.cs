using System.Collections.Generic;

/// <summary>
/// One frame of a player's game: the pins of each shot (two, three in the tenth frame; -1 while
/// not bowled), the running ten-pin total up to this frame, and the marks of the frame.
/// </summary>
public class RoundScore
{
    private const int MAX_PINS = 10;

    public enum SHOOT_PERFORMANCE
    {
        BAD_SHOOT,
        REGULAR_SHOOT,
        GOOD_SHOOT
    }

    private int[] _scores;
    private int _totalScore = -1;
    private bool _isStrike;
    private bool _isSpare;
    private int _strikeBonus;
    private SHOOT_PERFORMANCE _performance = SHOOT_PERFORMANCE.REGULAR_SHOOT;

    public RoundScore(int numberOfShots)
    {
        _scores = new int[numberOfShots];
        for (int i = 0; i < numberOfShots; i++)
        {
            _scores[i] = -1;
        }
    }

    public int[] Scores
    {
        get { return _scores; }
        set { _scores = value; }
    }

    /// <summary>
    /// The running total up to and including this frame, -1 while the frame has no shot.
    /// </summary>
    public int TotalScore
    {
        get { return _totalScore; }
        set { _totalScore = value; }
    }

    public bool IsStrike
    {
        get { return _isStrike; }
        set { _isStrike = value; }
    }

    public bool IsSpare
    {
        get { return _isSpare; }
        set { _isSpare = value; }
    }

    public int StrikeBonus
    {
        get { return _strikeBonus; }
        set { _strikeBonus = value; }
    }

    public SHOOT_PERFORMANCE Performance
    {
        get { return _performance; }
        set { _performance = value; }
    }

    public int GetShotScore(int shotIndex)
    {
        return _scores[shotIndex];
    }

    /// <summary>
    /// Writes the pins of one shot. A first shot of ten is a strike; two first shots that make ten
    /// without a strike are a spare (in the tenth frame too).
    /// </summary>
    public void SetShotScore(int shotIndex, int pins)
    {
        _scores[shotIndex] = pins;
        _isStrike = _scores[0] == MAX_PINS;
        _isSpare = !_isStrike && _scores[0] != -1 && _scores[1] != -1 && _scores[0] + _scores[1] == MAX_PINS;
    }

    /// <summary>
    /// Works out the running ten-pin totals of a game: each frame adds its pins, a strike the next
    /// two shots and a spare the next one, from the shots bowled so far. Frames without a shot get -1.
    /// </summary>
    public static void UpdateTotals(List<RoundScore> rounds)
    {
        List<int> shots = new List<int>();
        List<int> firstShot = new List<int>();
        foreach (RoundScore round in rounds)
        {
            firstShot.Add(shots.Count);
            foreach (int pins in round.Scores)
            {
                if (pins != -1)
                {
                    shots.Add(pins);
                }
            }
        }

        int total = 0;
        for (int i = 0; i < rounds.Count; i++)
        {
            RoundScore round = rounds[i];
            if (round.Scores[0] == -1)
            {
                round.TotalScore = -1;
                continue;
            }
            int first = firstShot[i];
            int framePins = 0;
            foreach (int pins in round.Scores)
            {
                if (pins != -1)
                {
                    framePins += pins;
                }
            }
            // The last frame holds its own bonus shots.
            if (i < rounds.Count - 1)
            {
                if (round.IsStrike)
                {
                    framePins += SumShots(shots, first + 1, 2);
                }
                else if (round.IsSpare)
                {
                    framePins += SumShots(shots, first + 2, 1);
                }
            }
            total += framePins;
            round.TotalScore = total;
        }
    }

    private static int SumShots(List<int> shots, int from, int count)
    {
        int sum = 0;
        for (int i = from; i < from + count && i < shots.Count; i++)
        {
            sum += shots[i];
        }
        return sum;
    }
}
