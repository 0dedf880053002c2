/*
 * Keeps one player's game state: ten rounds, nine with two shots and a last with three, plus which
 * rounds award a crate. It also accumulates bonus points for each shot. Gameplay code feeds the
 * bonus methods during a shot, then calls CalculateAllBonus and after it AddBumperBonus; together
 * they fill scoreDetails and sum everything into the polar score. ResetBonus clears only the
 * per-shot multipliers and pin lists, and the summed bonus fields are only ever added to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game
{
    public static int PIN_BONUS = 10; //Pin bonus points

    //Constants
    private const float MAX_DRAG_DISTANCE = 5.5f;
    private const float MIDDLE_DRAG_DISTANCE = 3.0f;
    public static int STTRIKE_BONUS = 5000; //Strike Bonus Point
    private const int MAX_PINS = 10;
    public static int BONUS_PER_BUMPER_HIT = 500;
    public static int BONUS_PER_TIP_TI_PIN = 1000;

    //complete round information
    private int _currentRound;
    
    //information about the round turn.
    private int _currentTurn = 1;
    private System.Collections.Generic.List<RoundScore> _playerScores;
    private int _currentMultiplier = 1;
    private int _polarScore;
    private int _currentpinHitBonus;
    private int _currentStrikeBonus;
    private int _currentBoostBonus;
    private int _currentSpareBonus;
    private int _currentTipItBonus;
    private int _currentBumperBonus;
    private System.Collections.Generic.List<bool> _boostsRound = new System.Collections.Generic.List<bool>();
    /// <summary>
    /// Number of rounds CreateAllRounds flags for a crate; it must be at most nine, the number of
    /// rounds that draw can pick.
    /// </summary>
    private int _boostPerRound = 5;
    private int _currentVelocityMultiplier = 1;
    private System.Collections.Generic.List<GameObject> _pinsKnockedDownByBoost = new System.Collections.Generic.List<GameObject>();
    private System.Collections.Generic.List<GameObject> _pinsWithTipItBonus = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Average horizontal spread of standing pins, recorded on turn 1 by AddSpareDifficultBonus and
    /// graded on turn 2.
    /// </summary>
    private float _bonusValue;
    //Score for this round.
    private int _lastScore;
    /// <summary>
    /// Per-shot breakdown keyed by bonus name, rebuilt by CalculateAllBonus and completed by
    /// AddBumperBonus.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> scoreDetails = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<int, string> scoreDetailsReversed = new System.Collections.Generic.Dictionary<int, string>();
    private int _multiplierBonus;
    private int _velocityBonus;
    private bool _islastRound;

    public Game()
    {
        _islastRound = false;
        _currentRound = 0;
        _currentTurn = 1;
        _playerScores = new System.Collections.Generic.List<RoundScore>();
    }

    public int CurrentRound
    {
        get { return _currentRound; }
        set 
        { 
            _currentRound = value;
        }
    }

    //Turn setters and getters 
    public int CurrentTurn//determine in which turn of the round are we player.
    {                                                                          
        get { return _currentTurn; }
        set { _currentTurn = value; }
    }

    public int LastScore
    {
        get { return _lastScore; }
        set { _lastScore = value; }
    }

    public int CurrentMultiplier
    {
        get {return _currentMultiplier; }

        set
        {
            if (value <= 0)
            {
                PolarBowlerUtils.PrintWarning("Setting non positive value to a player multiplier!");
            }
            _currentMultiplier = value;
        }
    }

    //Player scores
    public List<RoundScore> PlayerScores
    {
        get { return _playerScores; }
        set { _playerScores = value; }
    }

    /// <summary>
    /// On turn 1 outside the last round it reads the previous round's entry, so _currentRound must
    /// be above 0 there; otherwise it reads the current round.
    /// </summary>
    public RoundScore.SHOOT_PERFORMANCE GetLastShootPerformance()
    {
        if (!_islastRound)
        {
            if (_currentTurn == 1)
            {
                return _playerScores[_currentRound - 1].Performance;
            }
            return _playerScores[_currentRound].Performance;
        }
        return _playerScores[_currentRound].Performance;
    }

    public int GetTotalPolarScoreBonus()
    {
        return _polarScore;
    }

    /// <summary>
    /// Builds nine two-shot rounds and a three-shot tenth, then flags five distinct rounds at
    /// random for a crate, redrawing when an index is already flagged.
    /// </summary>
    public void CreateAllRounds()
    {
        _playerScores.Clear();
        _boostsRound.Clear();

        for (int i = 0; i < 9; i++)
        {
            _playerScores.Add(new RoundScore(2));
            _boostsRound.Add(false);
           
        }
        _playerScores.Add(new RoundScore(3));
        _boostsRound.Add(false); 

        int index;
        int boostCounter = 0;
        do
        {
            // The int overload of Random.Range excludes its maximum, so with ten rounds the draw
            // covers indices 0 to 8 and the tenth round is never flagged.
            index = UnityEngine.Random.Range(0, _boostsRound.Count - 1);
            if (!_boostsRound[index])
            {
                _boostsRound[index] = true;
                boostCounter++;
            }
            
        } while (boostCounter < _boostPerRound);

    }

    /// <summary>
    /// Reports whether the current round awards a crate and consumes the flag, so a second call for
    /// the same round returns false. Reaching round index 9 also marks the last round for
    /// GetLastShootPerformance. A round past the list returns true.
    /// </summary>
    public bool IsRoundWithBoost()
    {
        if (_boostsRound.Count > _currentRound)
        {
            if (_currentRound == 9)
            {
                _islastRound = true;
            }

            if (_boostsRound[_currentRound])
            {
                _boostsRound[_currentRound] = false;
                PolarBowlerUtils.PrintMessage("--------- SHOW CRATE -----------");
                return true;
            }
            return false;
        }
        else
        {
            return true;
        }

        
    }

    /// <summary>
    /// Adds this shot's velocity, multiplier and strike bonuses, then rebuilds scoreDetails. With 7
    /// pins and velocity multiplier 2, the velocity bonus grows by 1400. With a multiplier of 3,
    /// the multiplier bonus grows by 2100 - 700 = 1400, the part above the plain 700.
    /// </summary>
    public void CalculateAllBonus(int pNumberOfPins)
    {
        scoreDetails.Clear();
        scoreDetailsReversed.Clear();

        _velocityBonus += (pNumberOfPins * 100) * _currentVelocityMultiplier;

        if (_currentMultiplier != 1)
        {
            _multiplierBonus += (pNumberOfPins * 100) * _currentMultiplier - (pNumberOfPins * 100);
        }

        AddStrikeBonus(pNumberOfPins);

       PolarBowlerUtils.PrintMessage("multiplierBonus" + _multiplierBonus);
       PolarBowlerUtils.PrintMessage("velocityBonus" + _velocityBonus);
       PolarBowlerUtils.PrintMessage("pinHitBonus" + _currentpinHitBonus);
       PolarBowlerUtils.PrintMessage("strikeBonus" + _currentStrikeBonus);
       PolarBowlerUtils.PrintMessage("tipItBonus" + _currentTipItBonus);       
       PolarBowlerUtils.PrintMessage("spareBonus" + _currentSpareBonus);
       PolarBowlerUtils.PrintMessage("bumperBonus" + _currentBumperBonus);
       PolarBowlerUtils.PrintMessage("boostBonus" + _currentBoostBonus);
       
       scoreDetails.Add("multiplier",_multiplierBonus);
       scoreDetails.Add("boostBonus", _currentBoostBonus); 
       scoreDetails.Add("pinHitBonus", _currentpinHitBonus);
       scoreDetails.Add("strikeBonus", _currentStrikeBonus);
       scoreDetails.Add("spareBonus", _currentSpareBonus);
       scoreDetails.Add("tipItBonus", _currentTipItBonus);
       scoreDetails.Add("velocityMultiplier", _velocityBonus);
       // totalScore here still holds the previous sum; AddBumperBonus overwrites it.
       scoreDetails.Add("totalScore",_polarScore);
    }

    public System.Collections.Generic.Dictionary<string, int> GetTotalPolarScore()
    {
        return scoreDetails;
    }

    public System.Collections.Generic.Dictionary<int, string> GetTotalPolarScoreReversed()
    {
        return scoreDetailsReversed;
    }

    /// <summary>
    /// A ten-pin first shot is a strike, and it stacks after a strike in the previous round:
    /// strikes in rounds 0 and 1 store 5000, then 10000. Whatever StrikeBonus the round holds is
    /// added to the running total on every call, strike or not.
    /// </summary>
    public void AddStrikeBonus(int pNumberOfPins)
    {
        if (_currentRound != 0 && _currentTurn == 1 && pNumberOfPins == MAX_PINS && _playerScores[_currentRound - 1].IsStrike)
        {
            _playerScores[_currentRound].StrikeBonus = _playerScores[_currentRound - 1].StrikeBonus + STTRIKE_BONUS;
        }
        else if (_currentTurn == 1 && pNumberOfPins == MAX_PINS)
        {
            _playerScores[_currentRound].StrikeBonus = STTRIKE_BONUS;
        }

       _currentStrikeBonus += _playerScores[_currentRound].StrikeBonus;
    }

    public void AddPinHitByPinBonus(int pNumberOfHits)
    {
        _currentpinHitBonus += pNumberOfHits * PIN_BONUS;
    }

    public void ResetBonus()
    {
        _currentMultiplier = 1;
        _currentVelocityMultiplier = 1;
        _pinsKnockedDownByBoost.Clear();
        _pinsWithTipItBonus.Clear();
    }

    /// <summary>
    /// Each call adds the boost's value once per distinct pin recorded so far, so with Inflate the
    /// third distinct pin adds 900. Boost types without a case add nothing.
    /// </summary>
    public void AddPinHitByBoostBonus(Boost.POWER_TYPE pCurrentBoost, GameObject pCurrentPin)
    {
        int boostBonus = 0;

        if (!_pinsKnockedDownByBoost.Contains(pCurrentPin))
        {
            _pinsKnockedDownByBoost.Add(pCurrentPin);
        }

        switch(pCurrentBoost)
        {
            case Boost.POWER_TYPE.BALLON_POP_TYPE:
                boostBonus = 100;
                break;
            case Boost.POWER_TYPE.INFLATE_TYPE:
                boostBonus = 300;
                break;
            case Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE:
                boostBonus = 500;
                break;
        }

        for (int i = 0; i < _pinsKnockedDownByBoost.Count; i++)
        {
            _currentBoostBonus += boostBonus;
        }

    }

    /// <summary>
    /// Maps drag distance to a velocity multiplier: above 5.5 gives 5, strictly between 3 and 5.5
    /// gives 2, and anything else, including exactly 5.5, gives 1.
    /// </summary>
    public void AddVelovityBonus(float pSlingshootPower)
    {
        if (pSlingshootPower > MAX_DRAG_DISTANCE)
        {
             _currentVelocityMultiplier = 5;
        }
        else if (pSlingshootPower < MAX_DRAG_DISTANCE && pSlingshootPower > MIDDLE_DRAG_DISTANCE)
        {
            _currentVelocityMultiplier = 2;
        }
        else
        {
            _currentVelocityMultiplier = 1;
        }
    }

    /// <summary>
    /// On turn 1 it stores the mean distance of standing pins from their average x; on turn 2, when
    /// no pins stand, it grades that spread. Standing pins at x = -1 and 1 average 0 and each is 1
    /// away, so the spread is 1.0 and a later spare adds 2000.
    /// </summary>
    public void AddSpareDifficultBonus(Pin[] pPinsGroup)
    {
        float distanceFromCenter = 0.0f;
        float xMiddle = 0;
        float xMiddleSum = 0;
        int pinsConsidered = 0;

        foreach (Pin g in pPinsGroup)
        {
            if (g != null && !g.IsDown)
            {
                xMiddleSum += g.transform.position.x;
                pinsConsidered++;
            }
        }
        xMiddle = xMiddleSum / pinsConsidered;
        foreach (Pin g in pPinsGroup)
        {
            if (g != null && !g.IsDown)
            {
                distanceFromCenter += Mathf.Abs(xMiddle - g.transform.position.x);
            }
        }

        if (_currentTurn == 1)
        {
            _bonusValue = distanceFromCenter / pinsConsidered;
        }

        // Grades: at least 0.9 adds 2000, above 0.6 adds 1000, anything lower adds 500.
        if (_currentTurn == 2 && pinsConsidered == 0)
        {
            if (_bonusValue >= 0.9f)
            {
                _currentSpareBonus += 2000;
            }
            else if (_bonusValue < 0.9f && _bonusValue > 0.6)
            {
                _currentSpareBonus += 1000;
            }
            else
            {
                _currentSpareBonus += 500;
            }
        }
    }

    /// <summary>
    /// Counts only tips lasting over one second; each such call adds 1000 per distinct pin recorded
    /// so far, so the second distinct pin adds 2000.
    /// </summary>
    public void AddTipItBonus(float pTimer, GameObject pPin)
    {
        if (pTimer > 1)
        {
            if (!_pinsWithTipItBonus.Contains(pPin))
            {
                _pinsWithTipItBonus.Add(pPin);
            }
          
            _currentTipItBonus += _pinsWithTipItBonus.Count * BONUS_PER_TIP_TI_PIN;
        }
    }

    /// <summary>
    /// Must follow CalculateAllBonus in the same shot, since Dictionary.Add throws if "bumperBonus"
    /// is already present and only CalculateAllBonus clears it. With no dropped pins, the previous
    /// bumper bonus is kept. The sum of all bonuses becomes both roundScore and totalScore.
    /// </summary>
    public void AddBumperBonus(int pBumperHits, int pDroppedPins)
    {
        int roundScore = 0;
        if (pDroppedPins > 0)
        {
            _currentBumperBonus = pBumperHits * BONUS_PER_BUMPER_HIT;
        }
        scoreDetails.Add("bumperBonus", _currentBumperBonus);

        roundScore = _velocityBonus + _multiplierBonus +
            _currentStrikeBonus + _currentpinHitBonus +
            _currentBoostBonus + _currentSpareBonus + _currentBumperBonus + _currentTipItBonus;
      

        _polarScore = roundScore;
        scoreDetails["roundScore"]= roundScore;
        scoreDetails["totalScore"]= _polarScore;
    }
}
