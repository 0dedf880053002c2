/*
 * Controls a bowling ball with a bear riding it, from the slingshot drag to the end of the shot
 * and the reset. Each FixedUpdate first reads drag input through ApplyShootMechanic until the ball
 * is launched. While the ball rolls, it then applies impulses, caps or boosts speed, steers and
 * samples the terrain friction under the ball. Once the motor velocity reaches exactly zero it
 * counts the shot and arms a timed restore. The restore either restarts the pins or calls Restore,
 * which resets the transforms and rebuilds the camera, bear and slingshot from prefabs. LateUpdate
 * keeps the separate visual bear on bearTrasnform and runs its spin and rotate-back on rotating
 * terrain, and the CHARACTER_STATE value picks the bear animation each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour 
{
    protected const string _pinManagerTag = "PinManager";

	/// <summary>
	/// Set by the steering, drag and flight logic; UpdateAnimation maps each value to one bear
	/// animation, and forces SPEED_BOOST or BALLOON_POP while those boost flags are on.
	/// </summary>
	public enum CHARACTER_STATE{
		IDLE,
		STEER_RIGHT,
		STEER_LEFT,
		ROTATING,
		SPEED_BOOST,
		JUMPING,
		DRAGGING,
		COVER_EYES,
        BALLOON_POP,
    }

    protected CharacterMotor _motor;
    protected CharacterController _controller ;
	
	protected float _acceleration = 0;
	
	/// <summary>
	/// Speed limit only while the speed power-up is active; UpdateSettings can overwrite it from
	/// PlayerPrefs.
	/// </summary>
	public float maxSpeedMagnitude = 80f;
	/// <summary>
	/// Cap applied in CalculateAcceleration when no speed power-up is active: a speed of 90 is
	/// rescaled to 70 along the same direction.
	/// </summary>
	private float _maxRegularSpeedMagnitude = 70f;
	
    /// <summary>
    /// Target spin rate on rotating terrain; _currentRotationSpeed eases toward it at
    /// _rotationAcceleration and drops back to 0 whenever spinning stops.
    /// </summary>
    protected float rotationSpeed = 5;
    protected float _currentRotationSpeed = 5;
    protected float _rotationAcceleration = 2; 

    protected bool _speedBoostPowerActive = false;
    protected bool _balloonPopBoostPowerActive = false;

    protected bool _speedBoostActive;
    protected float _speedBoostFinishTime;
    protected Vector3 _beforeBoostVelocity;

    /// <summary>
    /// Snapshot of the intended velocity; FixedUpdate writes it back into the motor once whenever
    /// _crash is set.
    /// </summary>
    protected Vector3 _moveSpeed;
    /// <summary>
    /// Speed captured when a path starts; it sets the path travel time and the speed the ball
    /// resumes with when the path is removed.
    /// </summary>
    protected float _lastSpeed = 0;
	
	/// <summary>
	/// Raised by ApplyImpulse and by wall bounces, so that the next flight step copies _moveSpeed
	/// into the motor and clears the flag.
	/// </summary>
	protected bool _crash = false;
	
	protected bool _steeringAllowed = true;
	
	protected bool _readyToRestore = false;
	
	/// <summary>
	/// _shoot is true from launch until Restore; _shooted is true only between releasing the drag
	/// and the launch on the following ApplyShootMechanic call.
	/// </summary>
	protected bool _shoot = false;
	protected bool _shooted = false;
	
	/// <summary>
	/// _dragPivot means the press started on the pivot area; _dragBall means the finger reached the
	/// active area and the sling follows it.
	/// </summary>
	protected bool _dragBall = false;
	protected bool _dragPivot = false;
	
	
	protected HudControlsScreen _controls;
	
	/// <summary>
	/// Copied from the winning terrain's rotatePlayer in CalculateFriction; while true, steering is
	/// skipped and LateUpdate spins the bear.
	/// </summary>
	protected bool _rotate = false;
	/// <summary>
	/// Starts true with a zero direction and zero force, so the first ApplyImpulse keeps the
	/// velocity direction (lerp with t = 0) but still raises _crash.
	/// </summary>
	protected bool _impulse = true;
	
	/// <summary>
	/// FixedUpdate passes the speed clamped to this range as the field of view: speed 30 gives 50,
	/// 65 gives 65, 100 gives 80.
	/// </summary>
	protected float _maxFieldOfView = 80;
	protected float _minFieldOfView = 50;
	
	/// <summary>
	/// +1 after right steering input, -1 after left; it sets the sign of the LateUpdate spin.
	/// </summary>
	protected int _steeringLastDir = 1;
	
	/// <summary>
	/// Scales the negated drag x into the platformReference x: a drag point at x = 2 moves it to
	/// -18.
	/// </summary>
	protected float _slingShootAngleOfView = 9;
    /// <summary>
    /// Launch acceleration is the drag distance from _initailPosition times this value: pulling
    /// back 1.5 units gives 60.
    /// </summary>
    protected float _slingShootForceMultiplier = 40;
	
	
	/// <summary>
	/// Overwritten by the highest-priority FrictionTerrain found under the ball, and also used as
	/// the motor's max ground acceleration.
	/// </summary>
	protected float _friction = 0.1f;
	
	/// <summary>
	/// True while the visual bear animates back to bearTrasnform's rotation after a spin;
	/// LateUpdate polls it until IsDoneRotatingBack.
	/// </summary>
	protected bool _rotatingBack = false;

	protected bool _isFirstGameTurn = true;

	/// <summary>
	/// Stored by GiveImpulse and consumed once by ApplyImpulse during flight.
	/// </summary>
	protected Vector3 _impulseDirection;
	protected float _impulseForce;

	/// <summary>
	/// While true a SinglePath component moves the character, and FixedUpdate skips flight physics
	/// and end-of-shot detection.
	/// </summary>
	protected bool _isOnPath = false;

	protected CHARACTER_STATE _currentState = CHARACTER_STATE.IDLE;
	
	public CratesController cratesController;

	/// <summary>
	/// Compared with the mouse position during a drag to choose DRAGGING or IDLE; it starts as the
	/// initial world position.
	/// </summary>
	protected Vector3 _fingerLastPosition;


	public Transform dynamicComponents;
	public Transform lookPoint;

	public Transform limiZReference;
	
	/// <summary>
	/// Captured in Start; the launch force is measured from it.
	/// </summary>
	protected Vector3 _initailPosition;

	public Transform gunPosition;

	public Transform[] leftLookPoints;
	public Transform[] rightLookPoints;
	
	public Transform activeDragArea;
	public Transform inactiveBottonDragArea;
	public Transform inactiveRightDragArea;
	public Transform inactiveLeftDragArea;
	public Transform pivotDragArea;
	public Transform dragTransformation;
	
	public Camera mainCamera;
	
	public Transform platformReference;

	public GameObject staticEnviroment;

	public Transform dragAreaParent;

	protected bool _strikeRestore;
	
	/// <summary>
	/// Set when a crate is touched; Restore reads it to end the player's turn and then clears it.
	/// </summary>
	protected bool _didCollectCrater = false;

	public Transform ballJoint;

	public	Transform sprintJoint;

	public	Transform bearTrasnform;

	public Transform parentTransform;
	
	protected Vector3 _lookingPoint;
	
	/// <summary>
	/// A list, so an event can be added more than once; HasDoneEvent only tests presence.
	/// </summary>
	protected List<GameEvent> _gameEvents = new List<GameEvent>();
	
	public enum GameEvent
	{
		SNOWBALL_BOOST_USED = 0,
		BALLOON_POP_BOOST_USED = 1,
		
		//Bowling events
		SPLIT_7_10 = 2,
		FALL_IN_GUTTER = 3,
	}

	public CameraParent cameraParent;
	
	public bool levelDone = false;
	
	/// <summary>
	/// Time the restore was armed; CheckIfRestoreNeeded waits _restoreWaitTime past it.
	/// </summary>
	protected float _startTime;
	
	public BearTube visualBear;
	
	/// <summary>
	/// Seconds the velocity effect stays on after Shoot; UpdateAnimation switches it off once
	/// Time.time passes _endVelocityEffectTime.
	/// </summary>
	protected float _velocityEffectTime = 0.5f;
	protected float _endVelocityEffectTime;
	

	protected float _arcadeWaitTime = 2f;
	protected float _regularBowlingWaitTime = 1.5f;
	/// <summary>
	/// Replaced in Start by 2 s in arcade mode or 1.5 s otherwise.
	/// </summary>
	protected float _restoreWaitTime = 1f;


	public FollowBall followBallCamera;

	/// <summary>
	/// Templates that Restore instantiates after it destroys the current camera, bear and
	/// slingshot.
	/// </summary>
	public BearTube polarBearPrefab;
	public CameraParent cameraPrefab;
	public SlingShoot slingShootPrefab;
	public SlingShoot slingShootInstance;


	protected Transform _oldParent;

    protected PinManager _pinManager;

	public enum POWERUPS_TYPE
	{
		NONE,
		SPEED_POWERUP,
		SNOWBALL_GUN,
        BALLOON_POP,
		SNOW_BALL_TRHOW
	}

	/// <summary>
	/// DeactivatePowerUp only clears the speed flag when this holds SPEED_POWERUP.
	/// </summary>
	protected POWERUPS_TYPE _activePowerUp = POWERUPS_TYPE.NONE;

	/// <summary>
	/// False from the start of a spin until the bear has rotated back; steering runs only when this
	/// is true and _rotate is false.
	/// </summary>
	protected bool _doneRotating = true;

	/// <summary>
	/// Gates ApplyShootMechanic; Start sets it false.
	/// </summary>
	protected  bool _readyToPlay = false;

	/// <summary>
	/// Incremented when the ball stops and compared with HudControlsScreen.numberShoots to decide
	/// between restarting the pins and a plain Restore.
	/// </summary>
	protected int _shootsTaken = 0;

	protected int _availableShoots = 3;

	public int ShootsTaken
	{
		get
		{
			return _shootsTaken;
		}
		set
		{
			_shootsTaken = value;
		}
	}

	public bool StrikeRestore
	{
		get
		{
			return _strikeRestore;
		}
	}

	public bool DidCollectCrate
	{
		get
		{
			return _didCollectCrater;
		}
	}

	public int AvailableShoots
	{
		get
		{
			return _availableShoots;
		}

		set
		{
			_availableShoots = value;
		}
	}


    /// <summary>
    /// Looks up the pin manager by tag on the first get and caches it; an object with that tag and
    /// a PinManager must exist at that point, because GetComponent is called on the search result
    /// directly.
    /// </summary>
    public PinManager MyPinManager
    {
        get
        {
            if (_pinManager == null)
            {
                _pinManager = GameObject.FindGameObjectWithTag(Definitions.PIN_MANAGER_TAG).GetComponent < PinManager>();
            }
            return _pinManager;
        }
        set
        {
            _pinManager = value;
        }
    }

    public int BumperHits
    {
        get
        {
            return _bumperHits;
        }
    }

    public float speedBoostultiplier = 1.5f;
    public float speedBoostTime = 1f;

    public float speedPowerUpFuelTime = 3f;

    /// <summary>
    /// When set, Start adds a SpeedPoweUp component to this object.
    /// </summary>
    public bool tapPowerUpControl = false;

    /// <summary>
    /// Calls UpdateFriction on every FrictionTerrain in the object and its children; a null or
    /// destroyed object does nothing.
    /// </summary>
    public void UpdateFriction(GameObject pObject)
	{
		if(pObject)
		{
			FrictionTerrain[] frictionTerrains = pObject.GetComponentsInChildren<FrictionTerrain>();
			foreach(FrictionTerrain friction in frictionTerrains)
			{
				if(friction.GetComponent<FrictionTerrain>())
				{
					friction.UpdateFriction();
				}
			}
		}
	}


    public bool HasDoneEvent(GameEvent eventType)
    {
        return _gameEvents.Contains(eventType);
    }

    public void ClearEvents()
    {
        _gameEvents.Clear();
    }

    public void AddEvent(GameEvent newEvent)
    {
        _gameEvents.Add(newEvent);
    }
	
	/// <summary>
	/// Start reads the sibling CharacterController and CharacterMotor, so both must be on this
	/// object before any flight method runs.
	/// </summary>
	public virtual void Start()
	{
        //Initial State
		_currentState = CHARACTER_STATE.IDLE;
		
        //Stores for position to use in mask check
		_initailPosition = transform.position;
		_fingerLastPosition = _initailPosition;

        //If we have to add speed powerUp tap
        if(tapPowerUpControl)
        {
            gameObject.AddComponent(typeof(SpeedPoweUp));
        }


		_controller = gameObject.GetComponent<CharacterController>();
		_motor = gameObject.GetComponent<CharacterMotor>();
        _motor.movement.velocity = Vector3.zero;
		
		//Character will stand still until they're ready to play.
        SetReadyToPlay(false);

		//If arcade set in menu
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
		{
			_restoreWaitTime = _arcadeWaitTime;
		}
		else
		{
			_restoreWaitTime = _regularBowlingWaitTime;
		}
	}
	

	/// <summary>
	/// With the speed power-up on and the speed under maxSpeedMagnitude, it turns the velocity
	/// toward the visual bear's forward (t = deltaTime × 10) at the same speed and multiplies it by
	/// SpeedPoweUp.ACCELERATION; the lerped direction is not renormalized, so a large turn shortens
	/// it. At or above the boost cap nothing is changed; without the boost only the regular cap
	/// applies.
	/// </summary>
	protected void CalculateAcceleration()
	{
		//If powerUp speed is activated
        if(_speedBoostPowerActive)
        {
            _currentState = CHARACTER_STATE.SPEED_BOOST;
            if(_motor.movement.velocity.magnitude < maxSpeedMagnitude)
            {
                Vector3 direction = _motor.movement.velocity.normalized;
                float magnitude = _motor.movement.velocity.magnitude;


                Vector3 currentForward = visualBear.transform.forward.normalized;

                Vector3 newSpeed = Vector3.Lerp(direction, currentForward, Time.deltaTime * 10f) * magnitude;

                _motor.movement.velocity = newSpeed * SpeedPoweUp.ACCELERATION;

                // During a spin the steering frame follows the spinning visual bear, so the
                // boosted direction and the bear stay aligned.
                if(_rotate)
                {
                    bearTrasnform.rotation = visualBear.transform.rotation;
                }
            }
        }
        else if(_motor.movement.velocity.magnitude > _maxRegularSpeedMagnitude)
        {
            _motor.movement.velocity = _motor.movement.velocity.normalized * _maxRegularSpeedMagnitude;
        }
        
	}

	/// <summary>
	/// Grounded steering turns the velocity about Y by multiplier × deltaTime × orientation
	/// degrees. It rolls the camera, faces the character along a blend of its forward and its
	/// motion, and leans the bear. When a steer button is held it returns early, skipping the state
	/// update and the final bear LookAt.
	/// </summary>
	protected void SteeringMechanic()
	{
		Vector3 rotation = mainCamera.transform.rotation.eulerAngles;
		
		// si esta en el piso y puede dar vuelta
		if(_steeringAllowed && _controller.isGrounded)
		{
			//Si la orientacion es mayor a 0 alguna direccion fue seleccionada y hay que girar
			if(_controls.GetOrientation()!=0)
			{
				// For example, multiplier 90, a 0.02 s step and orientation 1 turn the velocity by
				// 1.8 degrees this step.
				Vector3 newVelocity=Quaternion.Euler(0, _controls.GetMultiplier()*Time.deltaTime*_controls.GetOrientation(), 0) * _motor.movement.velocity;
				// A ball at speed 1 or less is not turned, though the camera and bear still react.
				if(_motor.movement.velocity.magnitude>1)
				{
	            _motor.movement.velocity = newVelocity;
			    }
	            rotation.z = _controls.GetCameraRotation();

				if(_controls.GetOrientation() > 0)
				{
					followBallCamera.SteerRight(_controls.GetBasicMultiplier());
				}
				else
				{
					followBallCamera.SteerLeft(_controls.GetBasicMultiplier());
				}
			}
			else
			{
				rotation.z = 0;
				followBallCamera.NoSteer();
			}
		}
		else
		{
			rotation.z = 0;
			followBallCamera.NoSteer();
		}
		
		// Eases the camera roll toward the target using deltaTime as t instead of snapping.
		mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation,Quaternion.Euler(rotation),Time.deltaTime);
		
		_moveSpeed = _motor.movement.velocity;


        Vector3 lookMoveSpeedPoint = transform.position + _moveSpeed.normalized*5;
        // Keeps the look target at or above world height 0.
        lookMoveSpeedPoint.y = Mathf.Max(lookMoveSpeedPoint.y,0);


        Vector3 lookForwardPoint = transform.position + transform.forward.normalized*5;
        lookForwardPoint.y = Mathf.Max(lookForwardPoint.y,0);

        // With a 0.02 s step t is 0.06, so the facing stays near the current forward and swings
        // toward the travel direction over many steps.
        Vector3 finalPoint = Vector3.Lerp(lookForwardPoint,lookMoveSpeedPoint,Time.deltaTime * 3);
		

	    transform.LookAt(finalPoint);

		_lookingPoint = finalPoint;

		// si esta en el piso y puede girar
		if(_steeringAllowed && _controller.isGrounded)
		{
			if(_controls.IsSteeringRight())
			{

                visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.STEER_RIGHT);
                bearTrasnform.localRotation = Quaternion.Lerp(bearTrasnform.localRotation ,Quaternion.Euler(bearTrasnform.localRotation.x,_controls.GetBearAngleRotation(),bearTrasnform.localRotation.z),Time.deltaTime * 2.5f);
				_steeringLastDir = 1;
				// COVER_EYES is never replaced by steering states.
				if(_currentState != CHARACTER_STATE.COVER_EYES)
				{
					_currentState = CHARACTER_STATE.STEER_LEFT;
				}
				return;
			}
			else if(_controls.IsSteeringLeft()) // si aprieta los botones para girar la bola
			{

				bearTrasnform.localRotation = Quaternion.Lerp(bearTrasnform.localRotation ,Quaternion.Euler(bearTrasnform.localRotation.x,-_controls.GetBearAngleRotation(),bearTrasnform.localRotation.z),Time.deltaTime * 2.5f);
				_steeringLastDir = -1;
				if(_currentState != CHARACTER_STATE.COVER_EYES)
				{
					_currentState = CHARACTER_STATE.STEER_RIGHT; 
				}
				return;
			}
		}
		
		//Check state
		if(_controller.isGrounded)
		{
			if(_currentState != CHARACTER_STATE.COVER_EYES)
			{
				_currentState = CHARACTER_STATE.IDLE;
			}
		}
		else
		{
			// Airborne always becomes JUMPING, even over COVER_EYES.
			_currentState = CHARACTER_STATE.JUMPING;
		}

		// Turns the bear gradually from its own forward toward the look target.
		_lookingPoint = Vector3.Lerp(bearTrasnform.position + bearTrasnform.forward,finalPoint,Time.deltaTime);
		bearTrasnform.LookAt(_lookingPoint);
	}
	/// <summary>
	/// Blends the travel direction toward the stored impulse direction by _impulseForce and scales
	/// the result by the old speed. Example: velocity (0,0,10), direction (1,0,0), force 0.5 give
	/// (5,0,5), a speed of about 7.07, because the blend is not renormalized.
	/// </summary>
	protected void ApplyImpulse()
	{
		
		if(_impulse)
		{
			float magnitude = _motor.movement.velocity.magnitude;
			Vector3 direction = Vector3.Lerp(_motor.movement.velocity.normalized, _impulseDirection, _impulseForce);
			
			
			_motor.movement.velocity = direction * magnitude;
			_moveSpeed = _motor.movement.velocity;
			_crash = true;
			_impulse = false;
		}
	}
	
	/// <summary>
	/// Only arms the impulse; it is applied on the next flight step in FixedUpdate.
	/// </summary>
	public void GiveImpulse(Vector3 pDirection, float pForce)
	{
		_impulse = true;
		_impulseDirection = pDirection;
		_impulseForce = pForce;
	}
	
	/// <summary>
	/// Casts down from 2 units above the ball for up to 100 units and takes every Terrain or Floor
	/// hit that has a FrictionTerrain. A hit replaces the previous one when its priority is not
	/// lower, so a tie goes to the later hit and a negative priority never wins. With no match,
	/// friction and steering keep their old values but _rotate becomes false.
	/// </summary>
	protected virtual void CalculateFriction()
	{
		//default position plus check in the floor
		RaycastHit[] allHits = Physics.RaycastAll(new Ray(transform.position  + Vector3.up*2f,Vector3.down),100);
		
		int lastPriority = 0;
		bool rotateBall = false;
		
		foreach(RaycastHit hit in allHits)
		{
			string currentHitLayer = LayerMask.LayerToName(hit.transform.gameObject.layer);
			if(currentHitLayer == "Terrain" || currentHitLayer == "Floor")
			{
				FrictionTerrain frictionTerrain = hit.transform.gameObject.GetComponent<FrictionTerrain>();
				if(frictionTerrain && frictionTerrain.priority >= lastPriority)
				{
					lastPriority = frictionTerrain.priority;
					_friction = frictionTerrain.friction;
					_steeringAllowed = frictionTerrain.allowStearing;
					_motor.movement.maxGroundAcceleration = _friction;
					rotateBall = frictionTerrain.rotatePlayer;
				}
			}
		}
		
		_rotate = rotateBall;
		
		if(_rotate)
		{
            // Steering stays off from here until LateUpdate finishes the rotate-back.
            _doneRotating = false;
		}
	}

    /// <summary>
    /// Reset to 0 on every Shoot and exposed through BumperHits.
    /// </summary>
    protected int _bumperHits = 0;

	//Sets variable so Update() applies speed
	protected virtual void Shoot(float pAcceleration)
	{
		// y is zeroed after scaling, so a tilted forward vector gives a horizontal speed below
		// pAcceleration.
		_moveSpeed = dynamicComponents.forward * pAcceleration;
		_moveSpeed.y = 0;

		EnableVelocityEffect(true);

        _endVelocityEffectTime = Time.time + _velocityEffectTime;
		
		_motor.movement.velocity = _moveSpeed;

		_controls.DisableBoostButton();

		_controls.MoveToCurrentFrameScore(RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentRound);


        // When a boost is selected, the launch counts it and charges it to the current player.
        if(BoostManager.Singleton.SelectedBoost != null)
        {
            RegularGameplayManager.Singleton.NumberOfBoostUsed++;
            RegularGameplayManager.Singleton.CurrentPlayer.UseBoost(BoostManager.Singleton.SelectedBoost.boostID);
        }
        _controls.bumperButton.SetActiveRecursively(false); 

		
        // Once true, FixedUpdate stops calling ApplyShootMechanic, which ends drag input until
        // Restore.
        _shoot = true;

        _bumperHits = 0;

        _isFirstGameTurn = false;
        
	}
	
	protected bool _enabledSlingshootAnimation = false;

	protected Vector3 _initialBearPos;

	/// <summary>
	/// Records where the bear was at launch and raises the slingshot animation flag.
	/// </summary>
	protected void CreateSlingShootAnimation(float pAcceleration)
	{
		_initialBearPos = visualBear.transform.position;

		_enabledSlingshootAnimation = true;
	}
	
	/// <summary>
	/// Drag flow: pressing on the pivot sets _dragPivot, moving onto the active area switches to
	/// _dragBall, and dragging moves the sling joints. Releasing while _dragBall computes
	/// _acceleration and sets _shooted, and the next call launches the ball.
	/// </summary>
	protected virtual void  ApplyShootMechanic()
	{
		if(_shooted && !_shoot)
		{
            // Moves the parent under the ball joint horizontally while keeping its own height.
            Vector3 ballPosition = ballJoint.position;
            ballPosition.y = parentTransform.position.y;
            parentTransform.position = ballPosition;
			
			_shoot = true;
			if(_controls)
			{
				_controls.ActivateControls();
			}
			
			followBallCamera.StartFollow(_acceleration);
			
			_shooted = false;
			Shoot(_acceleration);
			
			
			CreateSlingShootAnimation(_acceleration);
			
		}
		
		// Check if we're dragging
		if(Input.GetMouseButtonDown(0))
		{
			Ray screenToWorldRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(screenToWorldRay.origin, screenToWorldRay.direction*100, Color.yellow);

			RaycastHit rayHit;

			// The mask holds only the one named layer (1 shifted by its index), so other colliders
			// are ignored.
			if(Physics.Raycast(screenToWorldRay, out rayHit,Mathf.Infinity,1 <<  LayerMask.NameToLayer(Definitions.ACTIVATE_DRAG_LAYER)))
			{
				if(rayHit.transform == pivotDragArea)
				{
					this._dragPivot = true;
				}
			}
		}

		// if we've stopped dragging
		if(Input.GetMouseButtonUp(0))
		{
			_currentState = CHARACTER_STATE.IDLE;
			if(_dragBall)
			{
				_dragBall = false;
				_dragPivot = false;
				// Pulling the ball 2 units from its start gives 2 × 40 = 80.
				_acceleration = (_initailPosition - transform.position).magnitude * _slingShootForceMultiplier;
				
				followBallCamera.PrepareFollow();
				
				_shooted = true;

                visualBear.StartTraceAnimation();
			}
			else
			{
				_dragBall = false;
				_dragPivot = false;
			}
			
		}

		if(_dragPivot)
		{
			Ray screenToWorldRay = mainCamera.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(screenToWorldRay.origin, screenToWorldRay.direction*100, Color.yellow);
			
			RaycastHit rayHit;


			if(Physics.Raycast(screenToWorldRay, out rayHit,Mathf.Infinity,1 <<  LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
				// Over the pivot the pivot drag simply continues.
				if(rayHit.transform == pivotDragArea)
				{
				}
				else if(rayHit.transform == activeDragArea )
				{
					_dragBall = true;
					_dragPivot = false;
				}
			}
		}
		
		if(_dragBall)
		{
			// Requieres layermask to be set to drag
			Ray screenToWorldRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit rayHit;
			
			Debug.DrawRay(screenToWorldRay.origin, screenToWorldRay.direction*100, Color.yellow);
			
			// Check collider of interface to drag only on certain positionss
			if(Physics.Raycast(screenToWorldRay, out rayHit,Mathf.Infinity,1 <<  LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
				if(rayHit.transform == activeDragArea)
				{
					// Same mouse position as the last step means the finger is held still, which
					// shows IDLE.
					if(_fingerLastPosition != Input.mousePosition)
					{
						_currentState = CHARACTER_STATE.DRAGGING;
					}
					else
					{
						_currentState = CHARACTER_STATE.IDLE;
					}
					_fingerLastPosition = Input.mousePosition;
					// Location of box			
					ballJoint.position = new Vector3(rayHit.point.x, ballJoint.position.y, rayHit.point.z);
					
					parentTransform.position = new Vector3(rayHit.point.x, parentTransform.position.y, rayHit.point.z);
					
					
					// orientation of the joint that points player
					platformReference.position = new Vector3(-rayHit.point.x * _slingShootAngleOfView,platformReference.position.y,platformReference.position.z);
					
					// The character faces the spring joint, aiming the launch opposite the pull.
					transform.LookAt(sprintJoint.position);
				}
				else if(rayHit.transform != inactiveBottonDragArea && rayHit.transform != inactiveRightDragArea && 	rayHit.transform != inactiveLeftDragArea)
				{
					
					if(rayHit.transform == pivotDragArea)
					{
						
						//We dragged to the pivot without exiting the black drag zones
						
						//won't move
				        transform.LookAt(transform.position + Vector3.forward);
						// Returning to the pivot switches back to pivot dragging so the player can
						// pull again.
						_dragBall = false;
						_dragPivot = true;
						
						// resets the intial placement
						parentTransform.GetComponent<ResetScript>().Reset(false,false,true);
						ballJoint.gameObject.GetComponent<ResetScript>().Reset(false,false,true);
					}
					else
					{
						_dragBall = false;
						_dragPivot = false;
						
						// resets the intial placement
						parentTransform.GetComponent<ResetScript>().Reset(false,false,true);
						ballJoint.gameObject.GetComponent<ResetScript>().Reset(false,false,true);
					}
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Vector3.Angle returns 0 to 180 between forward and the pin-to-ball vector, so the test
	/// passes for a tagged Pin within 5 degrees of straight ahead and under 100 units away.
	/// </summary>
	protected bool ArePinInFront()
	{
		GameObject[] pins = GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG);
		
		float MAX_DISTANCE = 100f;
		
		foreach(GameObject pin in pins)
		{
			float distanceToPin = Vector3.Distance(transform.position,pin.transform.position);

			float angle = Vector3.Angle(transform.forward,transform.position - pin.transform.position);
			
			Pin pinScript = pin.GetComponent<Pin>();
			if(pinScript && Mathf.Abs(angle) > 175 && Mathf.Abs(angle) < 195 &&	 distanceToPin < MAX_DISTANCE)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same test with a 45 degree cone: a pin 30 degrees off-axis gives an angle of 150 and is
	/// counted.
	/// </summary>
	protected int GetPinInFront()
	{
		int pinsInFront = 0;
		
		GameObject[] pins = GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG);
		
		float MAX_DISTANCE = 100f;
		
		foreach(GameObject pin in pins)
		{
			float distanceToPin = Vector3.Distance(transform.position,pin.transform.position);
			
			float angle = Vector3.Angle(transform.forward,transform.position - pin.transform.position);
			
			Pin pinScript = pin.GetComponent<Pin>();
			if(pinScript && Mathf.Abs(angle) > 135 && Mathf.Abs(angle) < 215 &&	 distanceToPin < MAX_DISTANCE)
			{
				
				pinsInFront++;
			}
		}
		return pinsInFront;
	}
	
	
	
	
	
	
	/// <summary>
	/// Boost flags override the stored state, and the balloon pop check runs last, so it wins when
	/// both are on.
	/// </summary>
	protected void UpdateAnimation()
	{
        if(_shoot && Time.time > _endVelocityEffectTime)
        {
            EnableVelocityEffect(false);
        }
        if(_speedBoostPowerActive)
        {
            _currentState = CHARACTER_STATE.SPEED_BOOST;
        }
        if(_balloonPopBoostPowerActive)
        {
            _currentState = CHARACTER_STATE.BALLOON_POP;
        }
		switch(_currentState)
		{
			case CHARACTER_STATE.IDLE:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.IDLE);
				break;
			case CHARACTER_STATE.ROTATING:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.COVER_EYES);
				break;
					
			case CHARACTER_STATE.DRAGGING:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.SCOOCH_BACK);
				break;
		
			case CHARACTER_STATE.STEER_LEFT:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.STEER_LEFT);
				break;
			case CHARACTER_STATE.STEER_RIGHT:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.STEER_RIGHT);
				break;
			case CHARACTER_STATE.JUMPING:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.HANDS_UP);
				break;
			case CHARACTER_STATE.SPEED_BOOST:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.EARS_DOWN);
				break;
			case CHARACTER_STATE.COVER_EYES:
				visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.COVER_EYES);
				break;
            case CHARACTER_STATE.BALLOON_POP:
                visualBear.ChangeAnimation(BearTube.BEAR_ANIMATION.BALLOON_POP);
                break;
		}
	}
	
	/// <summary>
	/// Order matters: delayed boosts, then drag input, then flight physics, field of view, stop
	/// detection, restore timing and animation.
	/// </summary>
	public virtual void FixedUpdate()
	{
		CheckForBoostActivation();
        if(!_shoot && _readyToPlay)
		{
	    	ApplyShootMechanic();
		}
		
		
		
        if(_shoot && !_isOnPath && followBallCamera.IsDonePreparing() && !levelDone)
		{
			ApplyImpulse();
			
			if(_crash)
			{
				_crash=false;
				// Reapplies the velocity set by an impulse or a wall bounce.
				_motor.movement.velocity = _moveSpeed;
			}
			
			CalculateAcceleration();

			if( !_rotate && _doneRotating)
			{
				SteeringMechanic();
			}
			// Friction is sampled after steering, so a new _rotate takes effect from the next
			// step.
			CalculateFriction();
		}

        if(!_powerUpSpecialCamera)
        {
            followBallCamera.SetNormalFieldOfView(Mathf.Max(Mathf.Min(_motor.movement.velocity.magnitude, _maxFieldOfView),_minFieldOfView));
        }
		
		// Only an exact zero speed counts as stopped; levelDone keeps this branch to one pass per
		// shot.
		if(_motor.movement.velocity.magnitude == 0f && _controls && _shoot && !_isOnPath && !levelDone)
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
	
	/// <summary>
	/// After the wait, if the shots taken have reached the HUD's shot count, it restarts the pins
	/// and, when the scoreboard reports the round finished, resets the count and ends the level;
	/// otherwise it calls Restore. The first branch does not clear _readyToRestore, so it runs
	/// again on later steps.
	/// </summary>
	public virtual void CheckIfRestoreNeeded()
	{
		if(_readyToRestore && _startTime + _restoreWaitTime < Time.time)
		{
            if (HudControlsScreen.numberShoots <= _shootsTaken)
			{
                MyPinManager.RestartAllPins();

                if (ScoreboardManager.Singleton.IsRoundFinished)
                {
                    _shootsTaken = 0;
                    _controls.OnLevelEnded();
                }
			}
			else
			{
				Restore();
			}
		}
	}
	
	/// <summary>
	/// Spin yaw per frame is direction × speed × spin rate × deltaTime: speed 40, rate 5 and 0.016
	/// s give 3.2 degrees.
	/// </summary>
	public virtual void LateUpdate()
	{
        if(!levelDone)
        {
    		//Has to be on late update or bear rotation won't update in time and mess up everything
            visualBear.transform.position = bearTrasnform.position;
    		
    		if(_rotate)
    		{
				_currentState = CHARACTER_STATE.ROTATING;
    			_currentRotationSpeed = Mathf.Lerp(_currentRotationSpeed, rotationSpeed, Time.deltaTime * _rotationAcceleration);
            
                visualBear.transform.Rotate(0, _steeringLastDir * _motor.movement.velocity.magnitude * _currentRotationSpeed * Time.deltaTime, 0, Space.Self);
    		}
    		else
    		{
    			
    
    			_currentRotationSpeed = 0;
				
				// After a spin ends, RotateBack starts the bear's turn back and sets
				// _rotatingBack; _doneRotating returns only when the bear reports completion.
				if(_doneRotating)
				{
					visualBear.transform.rotation = bearTrasnform.rotation;
				}
				else
				{
					if(_rotatingBack)
					{
						if(visualBear.IsDoneRotatingBack())
						{
							_doneRotating = true;
							_rotatingBack = false;
						}
					}
					else
					{
    					RotateBack();
    				}
    			}
    		}
        }
	}


    private void RotateBack()
    {
        visualBear.RotateTo(bearTrasnform.rotation.eulerAngles);

        _doneRotating = false;
        _rotatingBack = true;
    }
	
	/// <summary>
	/// A zero rigidbody velocity gives a zero vector here, not a fallback direction.
	/// </summary>
	public Vector3 ForwardVector()
	{
		if(!rigidbody.isKinematic)
		{
			return rigidbody.velocity.normalized;
		}
		return transform.forward;
	}


    /// <summary>
    /// Walls reflect the velocity about the hit normal at half speed: (10,0,0) against normal
    /// (-1,0,0) becomes (-5,0,0). Ice blocks are pushed against the normal with a force of mass ×
    /// speed × 2 at the contact point. Only _moveSpeed is set to the reflection, without touching
    /// the motor velocity or _crash.
    /// </summary>
    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if(hit.gameObject.layer == LayerMask.NameToLayer(Definitions.CHARACTER_RAMPS_COLLIDER))
        {
            Debug.Log("Hit curve collider");
        }
        //bounce back from walls
        if(hit.gameObject.tag == Definitions.WALL_TAG)
        {
            Vector3 direction = _motor.movement.velocity;
        _moveSpeed = Vector3.Reflect(direction,hit.normal) * 0.5f;
            _motor.movement.velocity = _moveSpeed;

            _crash = true;
        }
        if(hit.gameObject.tag == Definitions.ICE_BLOCK_TAG)
        {
            Vector3 originalDirection = _motor.movement.velocity;
            
            hit.rigidbody.AddForceAtPosition(hit.normal * -1 * rigidbody.mass * _motor.movement.velocity.magnitude * 2f ,hit.point);

            _moveSpeed = Vector3.Reflect(originalDirection,hit.normal);
        }
    }
	
	/// <summary>
	/// A border hit arms the timed restore and removes any ConstantForce; a pin hit pushes the pin
	/// at each contact point in proportion to the relative speed and this rigidbody's mass, and
	/// turns on its gravity.
	/// </summary>
	public void OnCollisionEnter(Collision pCol)
	{
		//check if bear falls out
		if(pCol.gameObject.tag == Definitions.BORDER_TAG)
		{
			_startTime = Time.time;
			_readyToRestore = true;
			Destroy(gameObject.GetComponent<ConstantForce>());
		}
		if(pCol.gameObject.tag == Definitions.PIN_TAG)
		{
			// Adds fondo to rigidbodies to make pin tumble over
			foreach(ContactPoint contact in pCol.contacts)
			{
				pCol.rigidbody.AddForceAtPosition(contact.normal * -1 * pCol.relativeVelocity.magnitude *  rigidbody.mass, contact.point);
				pCol.rigidbody.useGravity = true;
			}
		}
		
	}


	
	/// <summary>
	/// Keeps a lifetime crate count in PlayerPrefs that starts from 0 when the key is missing, then
	/// plays the special hitbox sound.
	/// </summary>
	private void ReportNewCrateCollected()
	{
		int collected = 0;
		if(PlayerPrefs.HasKey(Definitions.COLLECTED_CRATES_KEY))
		{
			collected = PlayerPrefs.GetInt(Definitions.COLLECTED_CRATES_KEY);
		}
		collected++;
		
		Debug.Log("Collected crates (all time): " + collected);
		
		PlayerPrefs.SetInt(Definitions.COLLECTED_CRATES_KEY, collected);

        BELVONIASoundManager.Instance.PlaySFX(Definitions.SPECIAL_HITBOX);
	}

    public virtual void OnTriggerEnter(Collider pCol)
    {
		if(pCol.gameObject.tag == Definitions.GOLD_PIN_TAG)
		{
			if(pCol.gameObject.GetComponent<Collectable>())
			{
				pCol.gameObject.GetComponent<Collectable>().OnCollisionWithCharacter();
			}
		}
		
		
		if(pCol.gameObject.tag == Definitions.CRATER_TAG)
		{
			RegularGameplayManager.Singleton.CratePickedUp++;
			
			visualBear.PlayCollectAnimation();
            _didCollectCrater = true;
            

			ReportNewCrateCollected();
			
			if(pCol.gameObject.GetComponent<Collectable>())
			{
				pCol.gameObject.GetComponent<Collectable>().OnCollisionWithCharacter();
			}
            
        }


        if(pCol.gameObject.tag == Definitions.BOOST_TAG)
		{
			// The Boost component is expected on the trigger's parent.
			_boostToActivate = pCol.transform.parent.GetComponent<Boost>();

            // Kinematic boosts fire after waitTimeToActivate; CheckForBoostActivation polls the
            // deadline at the start of each FixedUpdate.
            if(_boostToActivate.isKinematicBoost)
            {
                _waitingForBoostTime = true;
                _activateBoostTime = Time.time + _boostToActivate.waitTimeToActivate;

                visualBear.PlayKinematicAnimation(_boostToActivate.previousAnimation, _boostToActivate.completeKinematicTime);
            }
            else
            {
                _boostToActivate.ActivatePower();
            }
        }
    }


	/// <summary>
	/// Always records the type; only the speed power-up raises a flag, and NONE or SNOWBALL_GUN
	/// start no animation.
	/// </summary>
	public void ActivatePowerUp(POWERUPS_TYPE pPower)
	{
		_activePowerUp = pPower;
		
		if(pPower == POWERUPS_TYPE.SPEED_POWERUP)
		{
			_speedBoostPowerActive = true;

            visualBear.StartJetBoostAnimation();
		}
        else if(pPower == POWERUPS_TYPE.BALLOON_POP)
        {
            visualBear.StartBalloonPopAnimation();
        }
        else if(pPower == POWERUPS_TYPE.SNOW_BALL_TRHOW)
        {
            visualBear.StartSnowBallThrowAnimation();
        }
	}

	protected bool _waitingForBoostTime = false;
	protected float _activateBoostTime = 0;
	protected Boost _boostToActivate;

    public void CheckForBoostActivation()
    {
        // Fires once per armed boost, because the waiting flag is cleared before activation.
        if(_boostToActivate && _waitingForBoostTime && _activateBoostTime < Time.time)
        {
            _waitingForBoostTime = false;
            _boostToActivate.ActivatePower();
        }
    }
	
	public void DeactivatePowerUp()
	{
        _powerUpSpecialCamera = false;
		if(_activePowerUp == POWERUPS_TYPE.SPEED_POWERUP)
		{
			_speedBoostPowerActive = false;
			visualBear.StoptJetBoostAnimation();
		}
	}



    /// <summary>
    /// Each value is applied only when its debug key exists in PlayerPrefs; gravity also needs the
    /// motor.
    /// </summary>
    public void UpdateSettings()
    {
        if(PlayerPrefs.HasKey(DebugPanel.PREF_KEY.GRAVITY.ToString()) && _motor)
            _motor.movement.gravity = PlayerPrefs.GetFloat(DebugPanel.PREF_KEY.GRAVITY.ToString());

        if(PlayerPrefs.HasKey(DebugPanel.PREF_KEY.JET_MAX_SPEED.ToString()))
            maxSpeedMagnitude = PlayerPrefs.GetFloat(DebugPanel.PREF_KEY.JET_MAX_SPEED.ToString());

        followBallCamera.UpdateSettings();
    }
	
	// --CHARACTER ON PATH FUNCTIONALITY ++++
	public void RemovePath()
	{
		RemovePath(transform.forward);
	}

	/// <summary>
	/// Re-enables the controller, removes the path component and resumes at the speed recorded when
	/// the path began.
	/// </summary>
	public void RemovePath(Vector3 pDirection)
	{
		_controller.enabled = true;
		Destroy(gameObject.GetComponent<SinglePath>());
		_isOnPath = false;
		_motor.movement.velocity = pDirection * _lastSpeed;
	}

	/// <summary>
	/// Reparents the follow camera under the character, copies the path settings and sets the
	/// travel time to distance over current speed: 50 units at speed 25 gives 2. A speed of zero
	/// makes the float division give infinity instead of an exception.
	/// </summary>
	public void AddPath(SinglePath pPath)
	{
		SinglePath singlePath = gameObject.AddComponent<SinglePath>();
		_isOnPath = true;
		
		followBallCamera.StartFollowPath();
		_oldParent = followBallCamera.gameObject.transform.parent;
		followBallCamera.gameObject.transform.parent = transform;
		
		//Copies VALUES between clases
		singlePath.CopyComponent(pPath);
		singlePath.paused = false;
		singlePath.SetInitialLocation(visualBear.transform.position);
		_lastSpeed = _motor.movement.velocity.magnitude;
		singlePath.time = singlePath.CalculateDistance() / _lastSpeed;
		
		singlePath.moveToEnd();
	}
	
	//RESTORE LEVEL AND SET STATE FOR RESET ++++

    public virtual void Restore()
	{
        //Remove velocity effects
        _balloonPopBoostPowerActive = false;

		// Stops the ball, respawns or clears crates, clears flight flags, and ends the turn if a
		// crate was collected (otherwise it changes the boost). It then resets the transforms,
		// rebuilds the camera, bear and slingshot from prefabs, and rewires every reference that
		// pointed into the destroyed instances.
		_motor.movement.velocity = Vector3.zero;
		
		//RECREATE CRATES
        GenerateRandomCrater();

        //Restart pins

        print("RESTORE PINS");
        
        levelDone = false;
        
		_shoot = false;
		// Bear ready to knock down pins
		
		_readyToRestore = false;

        _currentState = CHARACTER_STATE.IDLE;

		if(_controls)
		{
			_controls.DeactivateControls();
		}

		if(_controls)
		{
			if(_didCollectCrater)
			{
				RegularGameplayManager.Singleton.PlayerTurnDidEnd(_didCollectCrater, this);
				_didCollectCrater = false;
			}
			else
			{
				_controls.ChangeBoost();
			}
		}
		
		// reseteas todos los transformations del bowl

		transform.rotation = Quaternion.Euler(Vector3.zero);
  
        dynamicComponents.GetComponent<ResetScript>().ResetObject();
		
		
		// reset ball
		
		parentTransform.GetComponent<ResetScript>().ResetObject();
		gameObject.GetComponent<ResetScript>().ResetObject();
		
		bearTrasnform.GetComponent<ResetScript>().ResetObject();
		
		
		if(platformReference && platformReference.GetComponent<ResetScript>())
		{
			platformReference.GetComponent<ResetScript>().ResetObject();
		}
		
		
		Destroy(cameraParent.gameObject);
		Destroy(visualBear.gameObject);
		Destroy(slingShootInstance.gameObject);
		
		// Also removes any object tagged as the main camera, so the camera that comes with the new
		// camera prefab is the one in use.
		if(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA) !=null)
		{
			Destroy(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA));
		}
		
		cameraParent = ((GameObject)Instantiate(cameraPrefab.gameObject)).GetComponent<CameraParent>();
		visualBear = ((GameObject)Instantiate(polarBearPrefab.gameObject)).GetComponent<BearTube>();
		slingShootInstance = ((GameObject)Instantiate(slingShootPrefab.gameObject)).GetComponent<SlingShoot>();
		
		// parents to BOWLER
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
		{
		    // Outside arcade mode the new camera is left unparented.
		    cameraParent.transform.parent = dynamicComponents;
		}
		slingShootInstance.transform.parent = dynamicComponents;
		
        // These references must be reassigned after instantiation, because the old ones pointed
        // into destroyed objects.
        followBallCamera = cameraParent.followBallCamera;

		followBallCamera.limitZTransform = limiZReference;

		mainCamera = followBallCamera.camera;
		
		// set initial values for slingshot
		ballJoint = slingShootInstance.ballJoint;
		
		sprintJoint = slingShootInstance.springJoint;
		
		if(MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
		{
			// Outside arcade mode activeDragArea keeps its previous reference.
			activeDragArea = cameraParent.pullDragArea;
			dragTransformation = activeDragArea;
		}

        followBallCamera.target = transform;

      	followBallCamera.targetCameraTransform = lookPoint;

        followBallCamera.newParent = transform;
	}
    public void PauseGame()
    {
    }

    public void UnpauseGame()
    {
    }
	
	public virtual void Restart()
	{
	}
	
	public void EnableVelocityEffect(bool pValue)
	{
        visualBear.SwitchVelocityEffect(pValue);
	}
	
	/// <summary>
	/// Does nothing without a current player or a crates controller; rounds with a boost get a
	/// random crate, others have their crates removed.
	/// </summary>
	public void GenerateRandomCrater()
	{

        if(RegularGameplayManager.Singleton.CurrentPlayer != null)
        {
            if(cratesController)
            {
                if(RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.IsRoundWithBoost())
                {
                    cratesController.CreateRamdomCrater();
                }
                else
                {
                    cratesController.DestroyCurrentCraters();
                }
            }
        }
	}
	
	/// <summary>
	/// True from launch until Restore, while BearWasShoot is true only between release and launch.
	/// </summary>
	public bool IsShoting()
	{
		return _shoot;
	}
	
	public bool BearWasShoot()
	{
		return _shooted;
	}
	

    protected bool _powerUpSpecialCamera = false;


    public virtual void SetReadyToPlay(bool pValue)
	{
		_readyToPlay = pValue;
	}
	
	public bool IsReadyToPlay()
	{
		return _readyToPlay;
	}
	
	public BearTube GetBear()
	{
		return visualBear;
	}
	
	public bool IsDragging()
	{
		return _dragBall;
	}
	
	public bool IsDraggingPivot()
	{
		return _dragPivot;
	}

    public bool IsFirstTimeGame()
	{
		return _isFirstGameTurn;
	}

	public void SetControls(HudControlsScreen pControls)
	{
		_controls = pControls;
	}
	
	/// <summary>
	/// Refreshes friction on every FrictionTerrain under staticEnviroment.
	/// </summary>
	public virtual void UpdateFriction()
	{
		UpdateFriction(staticEnviroment);
	}
}
