/*
 * Holds one multiplier array for arcade play and one for regular play. It serves the arcade array
 * whenever MenuManager.currentIngame is ARCADE, and the regular one otherwise. The singleton is
 * found by object name on first access and cached.
 */
using UnityEngine;

public class MultiplierManager : MonoBehaviour {

    public Multiplier[] ArcadeGameMultipliers;
    public Multiplier[] RegularGameMultipliers;
	static MultiplierManager _multiplierManager;

	public static MultiplierManager Singleton
	{
		get
		{
			if(_multiplierManager == null)
				_multiplierManager = GameObject.Find("pb_multiplier_manager_pf").GetComponent<MultiplierManager>();
			return _multiplierManager;
		}
	}

	/// <summary>
	/// The mode is read on every call, so indices taken from GetAmountOfMultipliers stay valid only
	/// while the mode does not change.
	/// </summary>
	public Multiplier GetMultiplierByIndex(int index)
	{
        Multiplier[] multipliers = RegularGameMultipliers;
        if (MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
        {
            multipliers = ArcadeGameMultipliers;
        }
		if(index >= multipliers.Length) {
			Debug.LogError("Received out of bounds index parameter in GetMultiplierByIndex in MultiplierManager");
		}
		return multipliers[index];
	}
	
	public int GetAmountOfMultipliers()
	{
        int multiplierLength = RegularGameMultipliers.Length;
        if (MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
        {
            multiplierLength = ArcadeGameMultipliers.Length;
			
        }
		return multiplierLength;
	}
}
