/// <summary>
/// One undoable step kept by a BELVONIAStack. Release drops what the step holds once it can no
/// longer be undone or redone.
/// </summary>
public abstract class BELVONIAMemento
{
	public abstract void Undo();

	public abstract void Redo();

	public abstract void Release();
}
