/*
 * Undo entry for a buffer stroke: keeps a copy of the buffer's pixels and swaps it with the
 * current pixels on each Undo, so a second call restores the other state, which is why Redo just
 * calls Undo.
 */
using UnityEngine;

public class BELVONIADrawingBufferMemento : BELVONIAMemento
{
	private DrawingBuffer _buffer;
	
	private Color[] _bufferPixels;
	
	public BELVONIADrawingBufferMemento (DrawingBuffer buffer )
	{
		_buffer = buffer;
		_bufferPixels = _buffer.Texture.GetPixels();
	}

	public override void Undo()
	{
		Color[] b =  _buffer.Texture.GetPixels();
		_buffer.Texture.SetPixels(_bufferPixels);
		_buffer.Texture.Apply(false);
		_bufferPixels = b;
	}

	public override void Redo()
	{
		Undo();
	}

	public override void Release()
	{
		_buffer = null;
		_bufferPixels = null;
	}
}
