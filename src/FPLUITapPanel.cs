using UnityEngine;

[ExecuteInEditMode]
public class FPLUITapPanel : FPLUICheckBoxGroup
{	
	[SerializeField]
	protected BELVONIAAnimatedSprite _panelsAnimatedSprite;

	
	/// <summary>
	/// The group selects its first box in base.Start, before the panel sprite is found. So that
	/// first GotoAndStop needs the sprite already assigned.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		
		if( !_panelsAnimatedSprite )
		{
			_panelsAnimatedSprite = GetComponent<BELVONIAAnimatedSprite>();
		}
	}
	
	
	protected override void SetSelectedCheckBox( FPLUICheckBox checkBox )
	{
		base.SetSelectedCheckBox( checkBox );
		
		// The panel frame label must match the check box's GameObject name.
		_panelsAnimatedSprite.GotoAndStop( checkBox.name );
	}
}
