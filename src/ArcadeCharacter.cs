/*
 * Drives the arcade-mode slingshot character. The player presses the pivot drag area, slides onto
 * the active drag area and pulls the ball joint back. On release, the launch acceleration comes
 * from the pull distance, and the next Update launches the shot. While the shot is in flight,
 * FixedUpdate moves the character until its speed reaches zero, then counts the shot and starts a
 * timer. When the timer expires, either OnShootsFinished is raised or Restore rebuilds the camera,
 * bear and slingshot from prefabs for the next turn. The methods coordinate through shared flags
 * such as _shoot, _shooted, _dragPivot, _dragBall, levelDone and _readyToRestore.
 */
using UnityEngine;
using System;

public class ArcadeCharacter : Character
{
	public Transform rotatingPlatform;
	private bool _finishedShooting;
	private int _dragState;
	private Vector3 _previousMousePosition;

	public event Action OnShootsFinished;

	public event Action BeforeShooting;

	public event Action OnRestore;

	protected override void Shoot(float pAcceleration)
	{
		// Velocity is the forward direction scaled by the acceleration times 1.8, with the
		// vertical part zeroed so the launch stays on the ground plane; with a level forward and
		// acceleration 10, the speed is 18.
		_moveSpeed = dynamicComponents.forward * pAcceleration * 1.8f;
		_moveSpeed.y = 0;
		_motor.movement.velocity = _moveSpeed;

		if(_controls != null)
		{
			_controls.DisableBoostButton();
		}
		else
		{
			Debug.LogWarning("Controls in the scene are null");
		}


		// Setting _shoot stops Update from calling ApplyShootMechanic and lets FixedUpdate start
		// moving the character.
		_shoot = true;
	}

	public override void CheckIfRestoreNeeded()
	{
		// Acts only after FixedUpdate has recorded a stop (_readyToRestore) and _restoreWaitTime
		// seconds have passed since _startTime.
		if (_readyToRestore && _startTime + _restoreWaitTime < Time.time)
		{
			// Once the shots taken reach HudControlsScreen.numberShoots, no restore happens, and
			// _finishedShooting makes OnShootsFinished fire a single time.
			if (HudControlsScreen.numberShoots <= _shootsTaken)
			{
				if (!_finishedShooting)
				{
					_finishedShooting = true;

					if (OnShootsFinished != null)
					{
						OnShootsFinished ();
					}
				}
			}
			else
			{
				Restore ();
			}
		}
	}

	public ArcadeScreenArea getCurrentScreenArea ()
	{
		// Viewport x runs from 0 at the left edge to 1 at the right, so x = 0.35 gives LEFT, 0.65
		// gives RIGHT and 0.5 gives CENTER.
		float left = 0.4f;
		float right = 0.6f;

		ArcadeScreenArea screenArea = ArcadeScreenArea.CENTER;
		Vector3 viewportPoint = mainCamera.ScreenToViewportPoint(Input.mousePosition);
		if (viewportPoint.x <= left )
		{
			screenArea = ArcadeScreenArea.LEFT;
			Debug.Log("Left of the screen");
		}else if (viewportPoint.x >= right)
		{
			screenArea = ArcadeScreenArea.RIGHT;
			Debug.Log("Right of the screen");
		}

		return screenArea;
	}

	public void  Update ()
	{
		if (Input.GetMouseButton(0))
		{
			// These wider 0.2/0.8 bands only produce log output and change no state.
			float left = 0.2f;
			float right = 0.8f;

			Vector3 viewportPoint = mainCamera.ScreenToViewportPoint(Input.mousePosition);
			if (viewportPoint.x <= left)
			{
				Debug.Log("Left of the screen");
			}else if (viewportPoint.x >= right)
			{
				Debug.Log("Right of the screen");
			}
		}

		// Drag input is processed only before the launch and once _readyToPlay is set.
		if (!_shoot && _readyToPlay)
		{
			ApplyShootMechanic();
		}
	}
	private void ChangeParentPosition(Vector3 newPosition)
	{
		// Keeps the parent's current height so it moves only on the horizontal plane.
		newPosition.y = parentTransform.position.y;
		parentTransform.position = newPosition;
	}

	public override void FixedUpdate()
	{
		// Movement runs only while a shot is in flight, off any path, with the follow camera ready
		// and the turn not yet ended.
		if (_shoot && !_isOnPath && followBallCamera.IsDonePreparing() && !levelDone)
		{
			ApplyImpulse();
			
			if (_crash)
			{
				// After a crash, the velocity is set back to the launch velocity stored in
				// _moveSpeed.
				_crash = false;
				_motor.movement.velocity = _moveSpeed;
			}
			
			CalculateAcceleration();
			
			if (!_rotate && _doneRotating)
			{
				SteeringMechanic();		
			}
			
			CalculateFriction();
		}

		if(!_powerUpSpecialCamera)
		{
			// Field of view follows the speed, clamped between _minFieldOfView and
			// _maxFieldOfView.
			followBallCamera.SetNormalFieldOfView(Mathf.Max(Mathf.Min(_motor.movement.velocity.magnitude, _maxFieldOfView), _minFieldOfView));
		}

		// An exact zero speed ends the turn; levelDone makes sure each shot is counted once and
		// the restore timer starts once.
		if(_motor.movement.velocity.magnitude == 0 && _controls && _shoot && 
		   !_isOnPath && !levelDone)
		{
			levelDone = true;
			_shootsTaken++;
			_readyToRestore = true;
			_startTime = Time.time;
			
			visualBear.StopTraceAnimation();
		}
		
		CheckIfRestoreNeeded();

		UpdateAnimation();
	}

	private void ShootMechanicHelper()
	{
		// _dragState goes 1 on press, 2 while held still, 3 while moving, 4 on release, and 4
		// returns to 0 on the next call.
		if (_dragState == 4 )
		{
			_dragState = 0;
		}
		
		if (Input.GetMouseButtonDown(0) && _dragState == 0)
		{
			_dragState = 1;
			Debug.Log ("mouse button down");
		}
		if (Input.GetMouseButton(0))
		{
			if (_dragState == 1 || _dragState == 2 || _dragState == 3)
			{
				if(_previousMousePosition == Input.mousePosition)
				{
					_dragState = 2;
				}
				else
				{
					_dragState = 3;
				}
				Debug.Log ("mouse button");
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			_dragState = 4;
			Debug.Log ("mouse button up");
		}
		
		_previousMousePosition = Input.mousePosition;
	}

	protected override void ApplyShootMechanic()
	{
		// The launch happens on the call after release: release sets _shooted, and here the parent
		// moves to the ball joint, the camera starts following and Shoot sets _shoot.
		if(_shooted && !_shoot)
		{
			ChangeParentPosition(ballJoint.position);
			
			if(_controls)
			{
				_controls.ActivateControls();
			}
			
			CreateSlingShootAnimation(_acceleration);
			
			followBallCamera.StartFollow(_acceleration);
			_shooted = false;
			
			Shoot(_acceleration);
		}

		if ( Input.GetMouseButton(0))
		{
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow); 

			RaycastHit hit;
			// A press on the pivot area, checked against the activate-drag layer, starts the pivot
			// stage of the drag.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(Definitions.ACTIVATE_DRAG_LAYER)))
			{
				if(hit.transform == pivotDragArea)
				{
					_dragPivot = true;
					Debug.Log ("Dragging mechanic started");
				}   
			}
		}
		
		if ( Input.GetMouseButtonUp(0))
		{
			// On release, acceleration is the pull distance from _initailPosition times
			// _slingShootForceMultiplier, so a 2-unit pull with a multiplier of 5 gives 10.
			_currentState = CHARACTER_STATE.IDLE;
			
			if(_dragBall)
			{
				_dragBall = false;
				_dragPivot = false;
				
				_acceleration = (_initailPosition - transform.position).magnitude * _slingShootForceMultiplier;
				
				if(BeforeShooting != null)
				{
					BeforeShooting();
				}
				
				followBallCamera.PrepareFollow();
				_shooted = true;
				
				visualBear.StartTraceAnimation();

			}
			else
			{
				_dragPivot = false;
			}
		}
		if(_dragPivot)
		{
			//raycast for pivot
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow);
			RaycastHit hit;
			
			// During the pivot stage, moving onto the active drag area switches to dragging the
			// ball.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
				if(hit.transform == pivotDragArea)
				{
					// do nothing
				}
				else if(hit.transform == activeDragArea)
				{
					Debug.Log ("Slingshot will be dragged");
					_dragBall = true;
					_dragPivot = false;
				}   
			}
		}

		if(_dragBall)
		{
			//raycast for ball
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow);
			RaycastHit hit;
			
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
				if(hit.transform == activeDragArea)
				{
					Debug.Log ("Dragging the slingshot");
					
					// The state becomes DRAGGING only when the pointer moved since the last frame
					// and IDLE otherwise.
					if(_fingerLastPosition != Input.mousePosition)
					{
						_currentState = CHARACTER_STATE.DRAGGING;
					}
					else
					{
						_currentState = CHARACTER_STATE.IDLE;
					}


					// While the ball is being dragged with the pointer in the left or right zone,
					// the platform turns about the world up axis, scaled by Time.deltaTime.
					if(rotatingPlatform != null)
					{
						ArcadeScreenArea areaOfTheScreen = getCurrentScreenArea();
						switch (areaOfTheScreen)
						{
						case ArcadeScreenArea.LEFT:
							rotatingPlatform.RotateAround(Vector3.up, 1f * Time.deltaTime);
							break;
						case ArcadeScreenArea.RIGHT:
							rotatingPlatform.RotateAround(Vector3.up, -1f * Time.deltaTime);
							break;
						}
					}

					_fingerLastPosition = Input.mousePosition;
					// The ball joint and parent follow the hit point horizontally at their own
					// heights; platformReference moves along x by the mirrored hit x times
					// _slingShootAngleOfView.
					ballJoint.position = new Vector3(hit.point.x, ballJoint.position.y, hit.point.z);
					parentTransform.position = new Vector3(hit.point.x, parentTransform.position.y, hit.point.z); //move parent so we can rotate later.
					platformReference.position = new Vector3(-hit.point.x * _slingShootAngleOfView, platformReference.position.y, platformReference.position.z);// move rotator in x around z axis
				}   
				else if(hit.transform == inactiveBottonDragArea)
				{
					// Over the bottom inactive area only x follows the pointer, and z stays at the
					// parent's z.
					ballJoint.position = new Vector3(hit.point.x , ballJoint.position.y, parentTransform.position.z);
				}
				else if(hit.transform == inactiveRightDragArea || hit.transform == inactiveLeftDragArea)
				{
					// Over a side inactive area only z follows the pointer, and x stays at the
					// parent's x.
					ballJoint.position = new Vector3(parentTransform.position.x, ballJoint.position.y, hit.point.z);
				}
				else if(hit.transform == pivotDragArea)
				{
					Debug.Log("Pivot drag area");

					// Returning to the pivot area faces the character along world forward and
					// resets the parent and joint, so the drag begins again from the pivot stage.
					transform.LookAt(transform.position + Vector3.forward);
					
					// start the chain again
					_dragBall = false;
					_dragPivot = true;
					
					parentTransform.GetComponent<ResetScript>().Reset(false, false, true);
					ballJoint.gameObject.GetComponent<ResetScript>().Reset(false, false, true);
					
				}else
				{
					Debug.Log ("Outside all areas");
					
					// Leaving every area cancels the drag, and the ResetScript calls are guarded
					// in case either component is absent.
					_dragBall = false;
					_dragPivot = false;
					
					if(parentTransform.GetComponent<ResetScript>() != null)
					{
						parentTransform.GetComponent<ResetScript>().Reset(false, false, true);
					}
					
					if(ballJoint.gameObject.GetComponent<ResetScript>() != null)
					{
						ballJoint.gameObject.GetComponent<ResetScript>().Reset(false, false, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores all items for the next turn.
	/// </summary>
	public override void Restore()
	{
		// Clears the turn flags so FixedUpdate stops moving and Update accepts drag input again.
		_motor.movement.velocity = Vector3.zero;
		
		GenerateRandomCrater();
		levelDone = false;
		_shoot = false;
		_readyToRestore = false;
		_currentState = CHARACTER_STATE.IDLE;
		
		if(_controls)
		{
			_controls.DeactivateControls();

			// A collected crate reports the turn end to the gameplay manager and clears the flag;
			// otherwise the controls change the boost instead.
			if (_didCollectCrater)
			{
				RegularGameplayManager.Singleton.PlayerTurnDidEnd(_didCollectCrater, this);
				_didCollectCrater = false;
			}
			else
			{
				_controls.ChangeBoost();
			}
		}

		if (rotatingPlatform)
		{
			rotatingPlatform.rotation = Quaternion.Euler(Vector3.zero);
		}
		
		// Reset rotation of the character
		transform.rotation = Quaternion.Euler(Vector3.zero);

		dynamicComponents.GetComponent<ResetScript>().ResetObject();
		// ball pivot
		
		parentTransform.GetComponent<ResetScript>().ResetObject();
		
		this.gameObject.GetComponent<ResetScript>().ResetObject();
		
		// Polar Bear
		bearTrasnform.GetComponent<ResetScript>().ResetObject();

		if (platformReference && platformReference.GetComponent<ResetScript>())
		{
			platformReference.GetComponent<ResetScript>().ResetObject();
		}
		
		// Parents, names and the slingshot position are captured before destruction so the new
		// instances can take the same place in the hierarchy.
		Transform cameraParentParent = cameraParent.gameObject.transform.parent; 
		Transform polarBearParent = visualBear.gameObject.transform.parent;
		
		Vector3 slingShootParnetPosition = slingShootInstance.transform.position;
		string nameCameraParent = cameraParent.gameObject.name;
		string namePolarBear = visualBear.gameObject.name;
		string nameSlingShoot = slingShootInstance.gameObject.name;
		
		Destroy(cameraParent.gameObject);
		Destroy(visualBear.gameObject);
		Destroy(slingShootInstance.gameObject);
		
		
		// Any object tagged as the main camera is destroyed too, since the camera prefab is
		// instantiated again below.
		if(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA) != null)
		{
			Destroy(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA));
		}
		
		// Fresh copies come from the prefabs; each reference that pointed into the destroyed
		// objects is then reassigned from the new ones.
		cameraParent = ((GameObject)Instantiate(cameraPrefab.gameObject)).GetComponent<CameraParent>();
		visualBear = ((GameObject)Instantiate(polarBearPrefab.gameObject)).GetComponent<BearTube>();
		slingShootInstance = ((GameObject)Instantiate(slingShootPrefab.gameObject)).GetComponent<SlingShoot>();
		
		
		cameraParent.gameObject.name = nameCameraParent;
		visualBear.gameObject.name = namePolarBear;
		slingShootInstance.gameObject.name = nameSlingShoot;
		
		slingShootInstance.transform.parent = dynamicComponents;
		
		visualBear.transform.parent = polarBearParent;
		
		cameraParent.gameObject.transform.parent = cameraParentParent;
		
		slingShootInstance.transform.position = slingShootParnetPosition;
		
		cameraParent.pullDragArea = activeDragArea;
		followBallCamera = cameraParent.followBallCamera;
		
		followBallCamera.limitZTransform = limiZReference;
		
		mainCamera = followBallCamera.camera;
		
		ballJoint = slingShootInstance.ballJoint;
		sprintJoint = slingShootInstance.springJoint;
		
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
		{
			dragTransformation = activeDragArea;
		}
		
		followBallCamera.target = transform;
		followBallCamera.targetCameraTransform = lookPoint;
		followBallCamera.newParent = transform;

		Debug.Log ("Restored");

		// Subscribers to OnRestore run before the follow camera is initialized and its start
		// position updated.
		if (OnRestore != null)
		{
			OnRestore ();
		}

		followBallCamera.Initialize();
		
		followBallCamera.UpdateStartCameraPosition();
		
	}
	public override void OnTriggerEnter (Collider pCol)
	{
		// Sets _didCollectCrater, which Restore reads to decide between ending the turn through
		// the manager and changing the boost.
		if(pCol.gameObject.tag == Definitions.CRATER_TAG)
		{
		
			RegularGameplayManager.Singleton.CratePickedUp++;
			visualBear.PlayCollectAnimation();
			_didCollectCrater = true;
			ReportNewCrateCollected();

			if (pCol.gameObject.GetComponent<Collectable>())
				pCol.gameObject.GetComponent<Collectable>().OnCollisionWithCharacter();
		}
	}

	private void ReportNewCrateCollected()
	{
		Debug.Log("Collected crates (all time): ");
	}
	public enum ArcadeScreenArea{
		CENTER,
		LEFT,
		RIGHT
	}
}
