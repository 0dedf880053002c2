/*
 * Keeps the text's alpha equal to the linked sprite's alpha, checked when the renderer becomes
 * visible and on every FixedUpdate; with no sprite set nothing changes.
 */
using UnityEngine;


[ExecuteInEditMode]
public class BELVONIATextTransparencySynchronizer : MonoBehaviour
{
	public BELVONIASprite sprite;
	
	[SerializeField]
	private BELVONIAText _text;
	
	
	private void Awake()
	{
		if( _text == null )
		{
			_text = GetComponent<BELVONIAText>();
		}
	}
	
	
	private void OnBecameVisible()
	{
		UpdateTextColor();
	}
	
	
	private void FixedUpdate()
	{
		UpdateTextColor();
	}

	
	private void UpdateTextColor()
	{
		if( sprite )
		{
			// Assigning Color rebuilds every vertex colour of the text, so it is only written when
			// the alphas differ.
			if( sprite.Color.a != _text.Color.a )
			{
				Color color = _text.Color;
				color.a = sprite.Color.a;
				_text.Color = color;
			}
		}	
	}

}
