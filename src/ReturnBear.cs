using UnityEngine;

/// <summary>
/// The bear that carries the ball back after a throw. StartMoving sends it along its SinglePath
/// with the game camera riding along, looking at cameraLookPoint; ReturnFinished is set when it
/// gets to the end. Reset puts it back where it stood and gives the camera back to its rig.
/// </summary>
[RequireComponent(typeof(SinglePath))]
public class ReturnBear : MonoBehaviour
{
	public Transform cameraMovePoint;   /**< Where the game camera is put for the ride */
	public Transform cameraLookPoint;   /**< What the camera looks at during the ride */
	public Renderer bearRenderer;       /**< Shows the current player's texture */

	private FollowBall _followCamera;
	private bool _moving;
	private bool _returnFinished;
	private Vector3 _startPosition;
	private Quaternion _startRotation;

	public FollowBall FollowCamera
	{
		get { return _followCamera; }
		set { _followCamera = value; }
	}

	public bool ReturnFinished
	{
		get { return _returnFinished; }
	}

	void Awake()
	{
		_startPosition = transform.position;
		_startRotation = transform.rotation;
	}

	void Update()
	{
		if (!_moving)
		{
			return;
		}

		if (_followCamera)
		{
			_followCamera.OnGotoToReturnCaveUpdate();
		}

		if (GetComponent<SinglePath>().paused)
		{
			_moving = false;
			_returnFinished = true;
		}
	}

	public void StartMoving()
	{
		if (_followCamera)
		{
			_followCamera.CameraReturnBearZoomOutFinished();
		}

		SinglePath path = GetComponent<SinglePath>();
		path.SetInitialLocation(transform.position);
		path.moveToEnd();
		_moving = true;
		_returnFinished = false;
	}

	public void Reset()
	{
		GetComponent<SinglePath>().paused = true;
		transform.position = _startPosition;
		transform.rotation = _startRotation;
		_moving = false;
		_returnFinished = false;

		if (_followCamera)
		{
			_followCamera.RestoreParent();
		}
	}

	public void ChangePlayerTexture(Texture playerTexture)
	{
		bearRenderer.material.mainTexture = playerTexture;
	}
}
