using UnityEngine;

/// <summary>
/// A crate prize that multiplies the player's points on the next shot.
/// </summary>
public class Multiplier : MonoBehaviour, CratePrize
{
    public int multiplierValue = 2;
    public string multiplierLabel;             // localisation key of the prize message
    public Texture prizeTexture;
    public float _probabilityOfAppearance;     // chance, from 0.0 to 1.0, for a crate to give this prize

    public float ProbabilityOfAppearance
    {
        get { return _probabilityOfAppearance; }
        set { _probabilityOfAppearance = value; }
    }

    public string CratePrizeMessage()
    {
        return BELVONIALocalizer.LocalizeText(multiplierLabel);
    }

    /// <summary>
    /// The multiplier lasts until the player's bonuses are reset at the end of the next shot.
    /// </summary>
    public void AddToPlayerInventory(Player pPlayer)
    {
        pPlayer.PlayerGame.CurrentMultiplier = multiplierValue;
    }

    public void SetPrizeTexture(Renderer pRend)
    {
        if (prizeTexture)
        {
            pRend.material.mainTexture = prizeTexture;
        }
    }
}
