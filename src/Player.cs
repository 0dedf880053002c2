/*
 * Holds one player's boost inventory as a multiset, the player's Game and two status flags.
 */
using UnityEngine;

public class Player
{
    private MultiSet<Boost.POWER_TYPE> _boosts;
    private Game playerGame;
    private bool isPlayerGameFinished;
    private bool _collectedCrate;

    /// <summary>
    /// Created on first access, so reading Boosts never yields null, even after it was set to null.
    /// </summary>
    public MultiSet<Boost.POWER_TYPE> Boosts
    {
        get
        {
            if(_boosts == null)
            {
                _boosts = new MultiSet<Boost.POWER_TYPE>();
            }

            return _boosts;
        }

        set { _boosts = value; }
    }

    public bool IsPlayerGameFinished
    {
        get { return isPlayerGameFinished; } 
        set { isPlayerGameFinished = value; }
    }

    public Game PlayerGame
    {
        get { return playerGame; }
        set { playerGame = value; }
    }

    public bool CollectedCrate
    {
        get { return _collectedCrate; }
        set { _collectedCrate = value; }
    }

    /// <summary>
    /// The new Game starts with no rounds; ResetPlayer is what calls CreateAllRounds.
    /// </summary>
    public Player()
    {   
       playerGame = new Game();
    }

    public void AddBoost(Boost.POWER_TYPE pBoost)
    {
        Boosts.Insert(pBoost);
    }

    /// <summary>
    /// Removes one copy of the boost; asking for one the player lacks only logs a warning.
    /// </summary>
    public void UseBoost(Boost.POWER_TYPE pBoost)
    {
        if (Boosts.Exists(pBoost))
        {
            Boosts.RemoveOneOf(pBoost);
        }
        else
        {
            PolarBowlerUtils.PrintWarning("Player tried to use boost: " + pBoost + " but he doesn't have it !");
        }
    }

    public bool HasEmptyBoostInventory()
    {
        return Boosts.Empty();
    }

    public bool HasBoost(Boost.POWER_TYPE pBoost)
    {
        return Boosts.Exists(pBoost);
    }

    public int GetAmountOfBoost(Boost.POWER_TYPE pBoost)
    {
        return Boosts.GetAmountOf(pBoost);
    }

    /// <summary>
    /// Sums the counts of the five listed types; a type outside this list is not counted.
    /// </summary>
    public int GetTotalAmountOfBoost()
    {
        int countBoosts = 0;
        countBoosts += GetAmountOfBoost(Boost.POWER_TYPE.BALLON_POP_TYPE);
        countBoosts += GetAmountOfBoost(Boost.POWER_TYPE.INFLATE_TYPE);
        countBoosts += GetAmountOfBoost(Boost.POWER_TYPE.JET_PACK_TYPE);
        countBoosts += GetAmountOfBoost(Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE);
        countBoosts += GetAmountOfBoost(Boost.POWER_TYPE.SNOW_GUN_TYPE);

        return countBoosts;
    }

    /// <summary>
    /// Starts a fresh Game with its rounds and crate flags drawn, clears the finished flag and
    /// empties the boost inventory; CollectedCrate is left unchanged.
    /// </summary>
    public void ResetPlayer()
    {
        PlayerGame = new Game();
        PlayerGame.CreateAllRounds();

        IsPlayerGameFinished = false;
        Boosts.RemoveAllEntries();
    }
}
