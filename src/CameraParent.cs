using UnityEngine;

/// <summary>
/// The root of the camera rig that the character makes again from its prefab for each throw.
/// </summary>
public class CameraParent : MonoBehaviour
{
	public FollowBall followBallCamera;     /**< The game camera in the rig */
	public Transform pullDragArea;          /**< Where the arcade pull is dragged */
}
