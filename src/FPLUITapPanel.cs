using UnityEngine;

[ExecuteInEditMode]
public class FPLUITapPanel : FPLUICheckBoxGroup
{	
	[SerializeField]
	protected BELVONIAAnimatedSprite _panelsAnimatedSprite;

	
	/// <summary>
	/// The group selects its first box in base.Start, so the panel sprite is found before it, for
	/// that first GotoAndStop.
	/// </summary>
	protected override void Start()
	{
		if( !_panelsAnimatedSprite )
		{
			_panelsAnimatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
		
		base.Start();
	}
	
	
	protected override void SetSelectedCheckBox( FPLUICheckBox checkBox )
	{
		base.SetSelectedCheckBox( checkBox );
		
		// The panel frame label must match the check box's GameObject name.
		_panelsAnimatedSprite.GotoAndStop( checkBox.name );
	}
}
