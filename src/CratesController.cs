/*
 * Spawns crate objects at spot positions and keeps the spawned ones in a list so the next spawn
 * can remove them first.
 */
using UnityEngine;

public class CratesController : MonoBehaviour 
{
    private const int CRATE_TUTORIAL_SPOT = 22;
	public GameObject[] 				craterSpots;
	public GameObject[] 				cratersPrefabs;

	private System.Collections.Generic.List<GameObject> _currentSpots = new System.Collections.Generic.List<GameObject>();
	
	public void CreateRamdomCrater()
	{
		CreateRamdomCrater (1);
	}

	/// <summary>
	/// Does nothing unless both arrays are non-empty. It clears earlier crates and counts one drop
	/// per call whatever pQuantity is. Each crate gets its own random prefab and spot, so two may
	/// share a spot.
	/// </summary>
	public void CreateRamdomCrater(int pQuantity)
	{
		if(craterSpots.Length > 0 && cratersPrefabs.Length > 0)
		{
			DestroyCurrentCraters ();
			RegularGameplayManager.Singleton.CrateDropped ++; 
			for(int i = 0; i != pQuantity; i++)
			{
				_currentSpots.Add ((GameObject)Instantiate(cratersPrefabs[Random.Range(0,cratersPrefabs.Length)],craterSpots[Random.Range(0,craterSpots.Length)].transform.position,Quaternion.identity));
			}
		}
	}
	
	public void DestroyCurrentCraters()
	{
		for(int i = 0; i != _currentSpots.Count; i++)
		{
			DestroyImmediate(_currentSpots[i]);
		}
		_currentSpots.Clear ();
	}

    public void GenerateTutorialCrate()
    {
        _currentSpots.Add((GameObject)Instantiate(cratersPrefabs[0], craterSpots[CRATE_TUTORIAL_SPOT].transform.position, Quaternion.identity));
    }
}
