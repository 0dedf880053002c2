using UnityEngine;
using System;

/// <summary>
/// Boost is the base class for the game power up.
/// </summary>
public class Boost : MonoBehaviour, CratePrize
{
    private const string BALLON_POP_TXT = "BallonPopCompleteText";
    private const string INFLATE_BOOST_TXT = "InflateBoostCompleteText";
    private const string SNOW_BALL_TXT = "SnowBallThrowBoostCompleteText";
    private const string BALLON_POP = "Ballon Pop";
    private const string INFLATE = "Inflate";
    private const string SNOW_BALL = "Snowball Throw";

    /// <summary>
    /// Explicit numbers cover 0 to 3; SNOW_BALL_THROW_TYPE follows as 4 and NONE as 5.
    /// </summary>
    public enum POWER_TYPE
    {
        JET_PACK_TYPE = 0,
        BALLON_POP_TYPE = 1,
        SNOW_GUN_TYPE = 2,
        INFLATE_TYPE = 3,
        SNOW_BALL_THROW_TYPE,
        NONE
    }

    public POWER_TYPE boostID;
    public string boostName;
    public string boostLabel;
    public Character _mainCaracter;
    public int counter = 1;
    public float powerTime;
    public float cameraMoment = 1f;
    public Texture prizeTexture;
    public String previousAnimation;
    public float waitTimeToActivate;
    public float completeKinematicTime = 0;
    public bool isKinematicBoost;
    public bool timeBasedPower = true;     //this is false if the power is not based on time.
    public float _probabilityOfAppearance;   // A chance for a box to give this boost as a prize. Values can range between 0.0 to 1.0 (inclusive) with 1.0 being guaranteed

    /// <summary>
    /// ProbabilityOfAppearance is a chance for a box to give this boost as a prize. Values can range between 0.0 to 1.0 (inclusive) with 1.0 being guaranteed
    /// Invalid values will log a warning in the console.
    /// </summary>
    public float ProbabilityOfAppearance {
        get { return _probabilityOfAppearance; }
        set {
            // Zero is refused here as well, so the range is 0 exclusive to 1 inclusive, despite
            // the field comment. The value is stored anyway after the warning.
            if (value <= 0.0 || value > 1.0)
            {
                Debug.LogWarning("Invalid ProbabilityOfAppearance assigned to " + boostName + " boost.  Probability should be a value between 0 (exclusive) and 1 (inclusive)");
            }

            _probabilityOfAppearance = value;
        }
    }

    protected bool _isDone;
    protected bool _available;
    protected POWER_TYPE _type;

    /// <summary>
    /// Throws if no object carries the player tag or that object has no Character component.
    /// </summary>
    public virtual void Start()
    {
        _mainCaracter = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
    }

    public virtual POWER_TYPE GetPowerType()
    {
        return _type;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Time only runs down while the power is available, so releasing the button pauses the
        // countdown. Powers that are not time based never end here.
        if (!_isDone && timeBasedPower)
        {
            if (_mainCaracter && _available)
            {
                powerTime -= Time.deltaTime; //taken by time
                if (powerTime <= 0)
                {
                    // Set before PowerEnded so that the power ends only once.
                    _isDone = true;
                    PowerEnded();
                }
            }
        }
    }

    //Triggers the power
    public virtual void ActivatePower(){
		if (!_isDone) {
			OnButtonPressed();
		}
    }
    
    //This function ends the powerUp and deactivates it
    public virtual void DeactivatePower()
    {
        OnButtonReleased();
    }

    public virtual void OnButtonReleased()
    {
        _available = false;
    }

    public virtual void OnButtonPressed()
    {
        _available = true;
    }

    public virtual void PowerEnded()
    {
        DeactivatePower();
    }

    public void AddToPlayerInventory(Player pPlayer)
    {
        pPlayer.AddBoost(boostID);
    }

    /// <summary>
    /// The match is on the exact boostName text; any other name returns an empty string.
    /// </summary>
    public String CratePrizeMessage()
    {
        string lMessage = string.Empty;
        switch (boostName)
        {
            case BALLON_POP:
                lMessage = BELVONIALocalizer.LocalizeText(BALLON_POP_TXT);
            break;
            case INFLATE:
                lMessage = BELVONIALocalizer.LocalizeText(INFLATE_BOOST_TXT);
            break;
            case SNOW_BALL:
                lMessage = BELVONIALocalizer.LocalizeText(SNOW_BALL_TXT);
            break;
        }

        return lMessage;
    }

    /// <summary>
    /// Without a prizeTexture the renderer keeps its current material texture.
    /// </summary>
    public void SetPrizeTexture(Renderer pRend)
    {
        if (prizeTexture)
        {
            pRend.material.mainTexture = prizeTexture;
        }
    }
}
