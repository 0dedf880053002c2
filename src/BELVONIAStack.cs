using System.Collections.Generic;

/// <summary>
/// Undo and redo history of mementos. A new step pushed after an undo drops the steps that could
/// have been redone.
/// </summary>
public class BELVONIAStack
{
	private List<BELVONIAMemento> _undoSteps = new List<BELVONIAMemento>();
	private List<BELVONIAMemento> _redoSteps = new List<BELVONIAMemento>();

	public void Push(BELVONIAMemento memento)
	{
		foreach(BELVONIAMemento redoStep in _redoSteps)
		{
			redoStep.Release();
		}
		_redoSteps.Clear();
		_undoSteps.Add(memento);
	}

	public void Undo()
	{
		if(_undoSteps.Count > 0)
		{
			BELVONIAMemento memento = _undoSteps[_undoSteps.Count - 1];
			_undoSteps.RemoveAt(_undoSteps.Count - 1);
			memento.Undo();
			_redoSteps.Add(memento);
		}
	}

	public void Redo()
	{
		if(_redoSteps.Count > 0)
		{
			BELVONIAMemento memento = _redoSteps[_redoSteps.Count - 1];
			_redoSteps.RemoveAt(_redoSteps.Count - 1);
			memento.Redo();
			_undoSteps.Add(memento);
		}
	}
}
