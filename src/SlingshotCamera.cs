using UnityEngine;

/// <summary>
/// A camera that stays where the game camera stands while the player pulls the sling: behind the
/// bear, looking down the lane. The drag rays are cast through it, so they do not shift while the
/// game camera follows the pull. It takes that place from CameraTarget once the target has found
/// the character, and again each time a new target is set.
/// </summary>
public class SlingshotCamera : MonoBehaviour
{
	private FollowBall _cameraTarget;
	private bool _placed;

	public FollowBall CameraTarget
	{
		get { return _cameraTarget; }
		set
		{
			_cameraTarget = value;
			_placed = false;
		}
	}

	public Camera ObjectCamera
	{
		get { return GetComponent<Camera>(); }
	}

	void LateUpdate()
	{
		// The target finds the character and its camera in its Start; before that it knows no
		// slingshot place.
		if (!_placed && _cameraTarget && _cameraTarget.GetCamera())
		{
			transform.position = _cameraTarget.CameraSlingShotPosition();
			transform.LookAt(_cameraTarget.CameraSlingShotLookPoint());
			_placed = true;
		}
	}
}
