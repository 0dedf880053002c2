using UnityEngine;

/// <summary>
/// Base of the objects placed on a BELVONIAAnimatedSprite timeline. The timeline moves, scales, turns,
/// tints and shows them frame by frame; one whose position update is disabled keeps the position its
/// own code gives it.
/// </summary>
public class BELVONIAAnimatedObject : MonoBehaviour
{
	[SerializeField]
	private bool _isPositionUpdateDisabled;
	
	public bool IsPositionUpdateDisabled
	{
		get { return _isPositionUpdateDisabled; }
		set { _isPositionUpdateDisabled = value; }
	}
}
