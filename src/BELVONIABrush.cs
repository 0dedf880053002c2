/*
 * Paints as the brush is dragged, either by stamping the brush texture into a DrawingBuffer
 * texture or by creating copies of a sprite prefab along the drag path. A stroke begins in
 * StartDragging, adds stamps in UpdateDragging whenever the brush has moved, and ends in
 * EndDragging, which resets _lastBrushPosition so the next stroke does not join onto this one.
 * Undo entries go onto Stack: a pixel snapshot before a buffer stroke, and the list of created
 * objects after a GameObjects stroke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BELVONIABrush : FPLUIDraggable
{
	public BELVONIASprite prefab;
	public DrawingBuffer drawingBuffer;

	static private Color TRANSPARENT_COLOR = new Color(0,0,0,0);

	public BELVONIAStack Stack
	{
		get { return _stack; }
		set { _stack = value; }
	}

	public DrawingMode Mode
	{
		get { return _drawingMode; }
		set { _drawingMode = value; }
	}

	public enum DrawingMode
	{
		GameObjects,
		Buffer
	}
	
	private Texture2D _brushTexture;
	/// <summary>
	/// Vector3.zero means no stamp yet in the current stroke, so the next Draw stamps a single
	/// point instead of a line.
	/// </summary>
	private Vector3 _lastBrushPosition = Vector3.zero;
	private DrawingMode _drawingMode;
	private BELVONIAStack _stack;
	/// <summary>
	/// Holds the objects created during the current stroke; StartDragging makes a new list instead
	/// of clearing this one because the previous GameObjects memento still refers to it.
	/// </summary>
	private List<GameObject> _lastDrawnGameObjects = new List<GameObject>();

	protected override void Start ()
	{
		_sprite.Color = TRANSPARENT_COLOR;
		_brushTexture= (Texture2D)prefab.Texture.material.mainTexture;
	}

	protected override void StartDragging()
	{
		switch (_drawingMode)
		{
			// The snapshot is taken before any painting, so undoing restores the canvas as it was
			// when the stroke began.
			case DrawingMode.Buffer: _stack.Push(new BELVONIADrawingBufferMemento(drawingBuffer)); break;
		}

		_lastDrawnGameObjects = new List<GameObject>();

		Vector2 p = FPLUIUtils.GetMousePosition();
		transform.position = new Vector3(p.x,p.y,transform.position.z);
		base.StartDragging();
	}

	protected override void EndDragging()
	{
		_lastBrushPosition = Vector2.zero;
		base.EndDragging();
		switch (_drawingMode)
		{
			case DrawingMode.GameObjects : _stack.Push(new BELVONIAGameObjectsMemento(_lastDrawnGameObjects)); break;
		}
	}

	protected override void UpdateDragging()
	{
		// The position is read before the base class moves the brush, so Draw runs only on frames
		// where the drag actually moved it.
		Vector3 lastPosition = transform.position;
		base.UpdateDragging();

		if (transform.position != lastPosition)
		{
			Draw(transform.position);
		}
	}
	
	private void Draw(Vector3 position)
	{
		switch (_drawingMode)
		{
			case DrawingMode.Buffer : DrawToBuffer(_sprite); break;
			case DrawingMode.GameObjects : DrawGameObject(position); break;
		}
	}

	private void DrawGameObject(Vector3 position)
	{
		if(_lastBrushPosition==Vector3.zero)
		{
			_lastBrushPosition = position;
			GameObject g = DrawGameObjectAtPosition(position);
			_lastDrawnGameObjects.Add(g);
		}
		else
		{
			Vector3 lastPosition = _lastBrushPosition;
			_lastBrushPosition = position;
			List<GameObject> l = DrawGameObjectLine(lastPosition, _lastBrushPosition, 0.02f);
			_lastDrawnGameObjects.AddRange(l);
		}
	}

	public List<GameObject> DrawGameObjectLine(Vector3 position1 , Vector3 position2, float distance)
	{
		List<GameObject> l = new List<GameObject>();
		
		// step is the fraction of the segment covered by distance: a 0.1-unit segment with
		// distance 0.02 gives about 0.2, so about five objects at factors 0 to 0.8, and the end
		// point is left as the next segment's start. A zero-length segment gives an infinite step
		// and one object.
		float step = distance / (position1 - position2).magnitude;
		float factor = 0.0f;

		while (factor < 1.0f)
		{
			Vector3 p = Vector3.Lerp(position1,position2,factor);
			GameObject g = DrawGameObjectAtPosition(p);
			l.Add(g);
			factor += step;
		}

		return l;
	}

	private GameObject DrawGameObjectAtPosition(Vector3 position)
	{
		BELVONIASprite s = (BELVONIASprite)Instantiate(prefab);
		s.transform.parent = transform.parent;
		s.transform.position = position;
		return s.gameObject;
	}
	
	private void DrawToBuffer(BELVONIASprite sprite)
	{
		// The world position is passed with the buffer's half-extents on either side, which treats
		// the buffer as centred on the world origin; those results are then passed with 0 and the
		// texture size to get pixel coordinates.
		float positionX = BELVONIAMath.InverseLinearBezier(
			sprite.transform.position.x , 
			-(drawingBuffer.WorldBounds.size.x/2), 
			drawingBuffer.WorldBounds.size.x/2 );
		
		float positionY = BELVONIAMath.InverseLinearBezier(
			sprite.transform.position.y ,
			-(drawingBuffer.WorldBounds.size.y/2), 
			drawingBuffer.WorldBounds.size.y/2 );
		
		float posX = BELVONIAMath.LinearBezier(
			0 , 
			drawingBuffer.Texture.width , 
			positionX );
		
		float posY =  BELVONIAMath.LinearBezier(
			0 , 
			drawingBuffer.Texture.height , 
			positionY );

		if(_lastBrushPosition == Vector3.zero)
		{
			_lastBrushPosition = new Vector3(posX,posY,0);
			DrawingUtils.DrawTexture(_brushTexture, drawingBuffer.Texture, _lastBrushPosition);
			drawingBuffer.Texture.Apply(false);
		}
		else
		{
			Vector3 lastPos = _lastBrushPosition;
			_lastBrushPosition = new Vector2(posX,posY);
			// Stamp spacing is the brush width / 5 in integer pixels, so a 52-pixel brush stamps
			// every 10 pixels, and at least 1 pixel for a brush narrower than 5 pixels.
			DrawingUtils.DrawTextureLine(_brushTexture, drawingBuffer.Texture , lastPos , _lastBrushPosition ,Mathf.Max(1, _brushTexture.width/5));
			drawingBuffer.Texture.Apply(false);
		}

	}

}
