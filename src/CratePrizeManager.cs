/*
 * Builds a static table of crate prizes once, from the boosts and multipliers of the game mode
 * current at that time, and indexes into it.
 */
using UnityEngine;

public class CratePrizeManager 
 {
	
	private static CratePrize[] _prize;
	
	public static CratePrize[] AvailablePrizes
	{
		get
		{
			if(_prize == null)
			{
				 // Boosts fill the first slots and multipliers follow. Example: 3 boosts, one of
				 // them NONE, and 2 multipliers give 5 slots. The NONE slot stays null, and the
				 // multipliers sit at 3 and 4.
				 _prize 	 = new CratePrize[BoostManager.Singleton.GetAmountOfBoosts()
				 		  		 			+ MultiplierManager.Singleton.GetAmountOfMultipliers()];
				Boost tempBoost = null;
				
				for(int i = 0; i< BoostManager.Singleton.GetAmountOfBoosts(); ++i)
				{
					tempBoost = BoostManager.Singleton.GetBoostByIndex(i);
					if(tempBoost.boostID != Boost.POWER_TYPE.NONE)
					{
						_prize[i] = BoostManager.Singleton.GetBoostByIndex(i);
					}
				}
				
				for(int i = 0; i < MultiplierManager.Singleton.GetAmountOfMultipliers(); i++)
					_prize[i + BoostManager.Singleton.GetAmountOfBoosts()] = 
						MultiplierManager.Singleton.GetMultiplierByIndex(i);
			}
			
			return _prize;
		}
	}
	
	public static int GetAmountOfPrizes()
	{
		return AvailablePrizes.Length;
	}


	public static CratePrize GetPrizeByIndex(int pIndex)
	{
		if(pIndex < 0 || pIndex >= AvailablePrizes.Length)
			Debug.LogError("Out of bounds index received at CratePrizeManager "+ pIndex);
		
		return AvailablePrizes[pIndex];
	}
}
