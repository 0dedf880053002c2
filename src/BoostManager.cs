/*
 * Holds the arcade and regular boost sets and answers lookups from whichever set matches the
 * current game mode. It also keeps the currently selected boost and a selection flag that starts
 * as true.
 */
using UnityEngine;

public class BoostManager : MonoBehaviour 
{
	public Boost[] ArcadeGameBoosts;

	public Boost[] RegularGameBoosts;

	
	private Boost _selectedBoost; 


	/// <summary>
	/// Looked up by tag on first access, then cached in a static field.
	/// </summary>
	public static BoostManager Singleton{
		get{
			if(_boostManager == null){
				_boostManager = GameObject.FindGameObjectWithTag(
				               Definitions.BOOST_MANAGER_TAG).GetComponent<BoostManager>();      
			}
			return _boostManager;
		}
	}
	
	public bool IsBoostSelected
	{
		get{ return _isBoostSelected;}
		set{ _isBoostSelected = value;}
	}
	
	public Boost SelectedBoost
	{
		get{ return _selectedBoost;}
		set{ _selectedBoost = value;}
	}
	
	private static BoostManager _boostManager;
	
	private bool _isBoostSelected = true;
	
	/// <summary>
	/// Gets the boost by pType.
	/// </summary>
	/// <returns>
	/// The boost.
	/// </returns>
	/// <param name='pBoostType'>
	/// If it isn't found it will return null.
	/// </param>
	public Boost GetBoost(Boost.POWER_TYPE pBoostType)
	{
		// NONE returns null without logging. Otherwise the first boost with a matching boostID
		// wins, and when none matches an error is logged and null is returned.
		Boost result = null;
		
		if(pBoostType != Boost.POWER_TYPE.NONE)
		{
			Boost[] boostSet = RegularGameBoosts;	
			
			if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
				boostSet = ArcadeGameBoosts;
			
			
			foreach( Boost b	in boostSet)
			{
				if(b.boostID == pBoostType)
				{
					result = b;
					break;
				}
			}
			
			if(result == null)
				Debug.LogError("Get Boost in Boost Manager received invalid boost id: "+  
				               pBoostType + " for game type: " + MenuManager.currentIngame);
		}
		
		return result;
	}
	
	public Boost GetBoostByIndex(int pIndex)
	{
		Boost[] boostSet = RegularGameBoosts;
		
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
			boostSet = ArcadeGameBoosts;
		
		// An index past the end is logged, and then the array access itself throws. A negative
		// index skips the log and throws.
		if(pIndex >= boostSet.Length)
			Debug.LogError("Received out of bounds index parameter in GetBoostByIndex in BoostManager");
		
		return boostSet[pIndex];
	}
	
	/// <summary>
	/// Counts the same set that GetBoostByIndex indexes, so the two agree for a given game mode.
	/// </summary>
	public int GetAmountOfBoosts()
	{
		int result  = RegularGameBoosts.Length;
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
			result = ArcadeGameBoosts.Length;
		
		return result;
	}
}
