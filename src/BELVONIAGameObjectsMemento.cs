/*
 * Undo entry for the objects of one stroke: Undo deactivates and Redo reactivates every object in
 * the held list, which is referenced, not copied; nothing is destroyed, and Release only drops the
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class BELVONIAGameObjectsMemento : BELVONIAMemento
{
	private List<GameObject> _gameObjects;

	public BELVONIAGameObjectsMemento (List<GameObject> gameObjects)
	{
		_gameObjects = gameObjects;
	}
	
	public override void Redo()
	{
		foreach(GameObject g in _gameObjects)
		{
			g.SetActiveRecursively(true);
		}
	}
	
	public override void Undo()
	{
		foreach(GameObject g in _gameObjects)
		{
			g.SetActiveRecursively(false);
		}
	}

	public override void Release()
	{
		_gameObjects = null;
	}
	
}
