/*
 * Returns a new list with the input's elements in random order, picked one by one via Unity's
 * Random; the input is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class BELVONIARandom{

	public static List<T> ShuffleList<T>(List<T> list)
	{
		List<T> tempList = new List<T>(list);
		List<T> shuffled = new List<T>();
		while (tempList.Count > 0)
		{
			int randomIndex = Random.Range(0, tempList.Count);
			T element = tempList[randomIndex];
			shuffled.Add(element);
			tempList.RemoveAt(randomIndex);
		}
		
		return shuffled;
	}
}
