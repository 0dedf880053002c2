using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the rack of ten pins and the scoring of each shot. Pin 1 stands on this object's position,
/// the rows go back along its forward axis, and pins 7 and 10 stand at the back corners (7 on the
/// left as the bear sees them).
/// </summary>
public class PinManager : MonoBehaviour
{
    private const int NUMBER_OF_PINS = 10;
    private const int LAST_ROUND = 9;

    public GameObject pinPrefab;        // a pin: Pin, Rigidbody and a collider, tagged Pin on the Pins layer
    public float pinSpacing = 0.6f;     // distance between neighbouring pins
    public Transform centerPoint;       // where the camera looks at the pins
    public string pinAnimation;         // clip the standing pins play in the cut scene
    public float maxSettleTime = 5f;    // seconds after the launch when the pins count as settled anyway

    private Pin[] _pins = new Pin[NUMBER_OF_PINS];
    private List<Pin> _shotPins = new List<Pin>();
    private float _physicsStartTime;
    private bool _physicsStarted;

    void Start()
    {
        if (_shotPins.Count == 0)
        {
            RestartAllPins();
        }
    }

    /// <summary>
    /// Where pin number (index + 1) stands: rows of 1, 2, 3 and 4 pins, left to right.
    /// </summary>
    private Vector3 GetPinSpot(int index)
    {
        int row = 0;
        int first = 0;
        while (index >= first + row + 1)
        {
            first += row + 1;
            row++;
        }
        int column = index - first;
        Vector3 local = new Vector3((column - row * 0.5f) * pinSpacing, 0f, row * pinSpacing * 0.866f);
        return transform.position + transform.rotation * local;
    }

    /// <summary>
    /// Lets the pins move; called when the bear is launched.
    /// </summary>
    public void StartPinsPhysics()
    {
        _physicsStarted = true;
        _physicsStartTime = Time.time;
        foreach (Pin pin in _pins)
        {
            if (pin)
            {
                pin.StartPhysics();
            }
        }
    }

    /// <summary>
    /// True once every pin has stopped, or when the settle time since the launch has run out.
    /// </summary>
    public bool ArePinsReadyToRestore()
    {
        if (_physicsStarted && Time.time - _physicsStartTime > maxSettleTime)
        {
            return true;
        }
        foreach (Pin pin in _pins)
        {
            if (pin && !pin.IsStill())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The pins that stood at the start of the shot and are down now.
    /// </summary>
    public int GetNumberOfPinsDropped()
    {
        int dropped = 0;
        foreach (Pin pin in _shotPins)
        {
            if (pin && pin.IsDown)
            {
                dropped++;
            }
        }
        return dropped;
    }

    /// <summary>
    /// Scores the shot just ended for the current player: writes the pins into the frame, works out
    /// the totals, the marks and the shot's performance, adds the shot's bonuses, and moves the
    /// player on by ten-pin rules (the tenth frame gives a third shot after a strike or spare).
    /// Returns true for a strike.
    /// </summary>
    public bool CalculatePins()
    {
        _physicsStarted = false;
        Player player = RegularGameplayManager.Singleton.CurrentPlayer;
        Game game = player.PlayerGame;
        int round = game.CurrentRound;
        int turn = game.CurrentTurn;
        RoundScore roundScore = game.PlayerScores[round];

        bool freshRack = turn == 1 ||
            (round == LAST_ROUND && (turn == 2 ? roundScore.IsStrike : (roundScore.GetShotScore(1) == NUMBER_OF_PINS || roundScore.IsSpare)));
        int standing = 0;
        foreach (Pin pin in _shotPins)
        {
            if (pin)
            {
                standing++;
            }
        }
        int dropped = GetNumberOfPinsDropped();
        bool cleared = standing > 0 && dropped == standing;
        bool strike = cleared && freshRack;
        bool spare = cleared && !freshRack;

        roundScore.SetShotScore(turn - 1, dropped);
        RoundScore.UpdateTotals(game.PlayerScores);
        game.LastScore = roundScore.TotalScore;

        if (strike || spare)
        {
            roundScore.Performance = RoundScore.SHOOT_PERFORMANCE.GOOD_SHOOT;
        }
        else if (dropped * 2 >= standing && dropped > 0)
        {
            roundScore.Performance = RoundScore.SHOOT_PERFORMANCE.REGULAR_SHOOT;
        }
        else
        {
            roundScore.Performance = RoundScore.SHOOT_PERFORMANCE.BAD_SHOOT;
        }

        // The bonuses read the shot's own round and turn, so they come before the turn moves on.
        int hitsByPin = 0;
        foreach (Pin pin in _shotPins)
        {
            if (pin && pin.IsDown)
            {
                game.AddTipItBonus(pin.TipTime, pin.gameObject);
            }
            if (pin && pin.HitByPin)
            {
                hitsByPin++;
            }
        }
        game.AddPinHitByPinBonus(hitsByPin);
        game.AddSpareDifficultBonus(_pins);
        game.CalculateAllBonus(dropped);

        bool roundFinished = false;
        if (round < LAST_ROUND)
        {
            if (turn == 1 && !strike)
            {
                game.CurrentTurn = 2;
            }
            else
            {
                roundFinished = true;
                game.CurrentRound = round + 1;
                game.CurrentTurn = 1;
            }
        }
        else if (turn == 1 || (turn == 2 && (roundScore.IsStrike || roundScore.IsSpare)))
        {
            game.CurrentTurn = turn + 1;
        }
        else
        {
            roundFinished = true;
            player.IsPlayerGameFinished = true;
        }

        if (roundFinished)
        {
            ScoreboardManager.Singleton.IsRoundFinished = true;
        }

        if (strike)
        {
            RegularGameplayManager.Singleton.CurrentPlayerLastShotResult = Definitions.STRIKE_SHOT_RESULT;
        }
        else if (spare)
        {
            RegularGameplayManager.Singleton.CurrentPlayerLastShotResult = Definitions.SPARE_SHOT_RESULT;
        }
        else
        {
            RegularGameplayManager.Singleton.CurrentPlayerLastShotResult = Definitions.REGULAR_SHOT_RESULT;
        }
        return strike;
    }

    /// <summary>
    /// Only pins 7 and 10 are left standing.
    /// </summary>
    public bool IsSplit7_10()
    {
        for (int i = 0; i < NUMBER_OF_PINS; i++)
        {
            bool isStanding = _pins[i] && !_pins[i].IsDown;
            if (isStanding != (i == 6 || i == 9))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the fallen pins and stands the others up where they are, for the next shot.
    /// </summary>
    public void RestartCurrentPins()
    {
        _physicsStarted = false;
        _shotPins.Clear();
        for (int i = 0; i < NUMBER_OF_PINS; i++)
        {
            Pin pin = _pins[i];
            if (!pin)
            {
                _pins[i] = null;
            }
            else if (pin.IsDown)
            {
                Destroy(pin.gameObject);
                _pins[i] = null;
            }
            else
            {
                pin.StandInPlace();
                _shotPins.Add(pin);
            }
        }
    }

    /// <summary>
    /// Sets up a full rack of new pins.
    /// </summary>
    public void RestartAllPins()
    {
        DestroyAllPins();
        if (pinPrefab == null)
        {
            Debug.LogError("PinManager has no pin prefab to set up the rack");
            return;
        }
        for (int i = 0; i < NUMBER_OF_PINS; i++)
        {
            GameObject pinObject = (GameObject)Instantiate(pinPrefab);
            pinObject.name = "pin_" + (i + 1);
            Pin pin = pinObject.GetComponent<Pin>();
            pin.Stand(GetPinSpot(i), transform.rotation);
            _pins[i] = pin;
            _shotPins.Add(pin);
        }
    }

    public void DestroyAllPins()
    {
        _physicsStarted = false;
        for (int i = 0; i < NUMBER_OF_PINS; i++)
        {
            if (_pins[i])
            {
                Destroy(_pins[i].gameObject);
            }
            _pins[i] = null;
        }
        _shotPins.Clear();
    }

    public void HideCurrentPins()
    {
        foreach (Pin pin in _pins)
        {
            if (pin)
            {
                MenuManager.SetVisible(pin.gameObject, false);
            }
        }
    }

    /// <summary>
    /// The standing pins play their cut-scene clip.
    /// </summary>
    public void PlayPinAnimation()
    {
        foreach (Pin pin in _pins)
        {
            if (pin && !pin.IsDown && pin.animation && !string.IsNullOrEmpty(pinAnimation))
            {
                pin.animation.Play(pinAnimation);
            }
        }
    }
}
