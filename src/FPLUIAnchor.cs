/*
 * Moves the object so its sprite sits against an edge or corner of the main camera's view, shifted
 * by anchorOffset. UpdateAnchor reads the view's corners in world space and runs one horizontal
 * and one vertical step, each of which rewrites a single axis of transform.position; corner values
 * run both steps. It runs once in Start and again whenever UpdateAnchor is called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FPLUIAnchor : BELVONIAAnimatedObject
{
	public enum UIAnchor
	{
		None,
		Left,
		Right,
		Top,
		Bottom,
		LeftTop,
		LeftButtom,
		RightTop,
		RightButtom
	}
	
	[SerializeField]
	protected BELVONIASprite _sprite;
	
	public UIAnchor anchor;
	
	public Vector2 anchorOffset;

	
	virtual protected void Start()
	{
		if( _sprite == null )
		{
			_sprite = GetComponent<BELVONIASprite>();
		}
		
 		UpdateAnchor();
	}
	
	
	public void UpdateAnchor()
	{
		if( _sprite && anchor != UIAnchor.None )
		{
			// Only the size of the bounds is used: the position is set to the border plus half the
			// size, which puts the sprite's edge on the border when its bounds are centred on the
			// transform.
			Bounds bounds = _sprite.GetWorldBounds();
	
			// Viewport (0,0) and (1,1) are the lower-left and upper-right corners of the view; the
			// Vector2 cast drops z.
			Vector2 bottomLeft = (Vector2)Camera.main.ViewportToWorldPoint( new Vector3( 0f, 0f ) );
			Vector2 topRight = (Vector2)Camera.main.ViewportToWorldPoint( new Vector3( 1f, 1f ) );

			float leftBorder = bottomLeft.x;
			float bottomBorder = bottomLeft.y;
			float rightBorder = topRight.x;
			float topBorder = topRight.y;
			
			if( anchor == UIAnchor.Left ||
				anchor == UIAnchor.LeftButtom || anchor == UIAnchor.LeftTop )
			{
				AnchorLeft( leftBorder, bounds.size.x );
			}
			if( anchor == UIAnchor.Right ||
				anchor == UIAnchor.RightButtom || anchor == UIAnchor.RightTop )
			{
				AnchorRight( rightBorder, bounds.size.x );
			}
			if( anchor == UIAnchor.Top || 
				anchor == UIAnchor.LeftTop || anchor == UIAnchor.RightTop )
			{
				AnchorTop( topBorder, bounds.size.y );
			}
			if( anchor == UIAnchor.Bottom ||
				anchor == UIAnchor.LeftButtom || anchor == UIAnchor.RightButtom )
			{
				AnchorBottom( bottomBorder, bounds.size.y );
			}
		}
	}
	
	
	private void AnchorLeft( float leftBorder, float width )
	{
		// Example: left border -5, width 2 and offset 0.5 give x = -5 + 1 + 0.5 = -3.5. In all
		// four methods a positive offset moves the sprite inward from its border.
		float x = leftBorder + width / 2f + anchorOffset.x;
		
		transform.position = new Vector3( x, transform.position.y, transform.position.z );
	}
	
	
	private void AnchorRight( float rightBorder, float width )
	{
		float x = rightBorder - width / 2f - anchorOffset.x;
		
		transform.position = new Vector3( x, transform.position.y, transform.position.z );
	}
	
	
	private void AnchorTop( float topBorder, float height )
	{
		float y = topBorder - height / 2f - anchorOffset.y;
		
		transform.position = new Vector3( transform.position.x, y, transform.position.z );
	}
	
	
	private void AnchorBottom( float bottomBorder, float height )
	{
		float y = bottomBorder + height / 2f + anchorOffset.y;
		
		transform.position = new Vector3( transform.position.x, y, transform.position.z );
	}
}
