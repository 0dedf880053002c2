/*
 * Drives the player's bear in a slingshot bowling game. Update runs the drag-and-release input in
 * ApplyShootMechanic while the player may shoot, and FixedUpdate moves the released bear through
 * the motor, handles steering, speed-based field of view and sound, and decides when a turn is
 * over. Dragging moves the parent transform, ball joint and spring joint together inside a clamped
 * rectangle. A valid release records an acceleration and sets _shooted, which the next
 * ApplyShootMechanic call turns into the launch. After a turn is scored, Restore rebuilds the
 * camera, bear and slingshot objects from prefabs and rewires the fields that hold them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using WildTangent.Analytics;

public class RegularCharacter : Character
{
    protected const string CAMERA_NAME = "camera_3d";
	protected const string VISUAL_BEAR_NAME = "visual_bear";
    protected const string SLINGSHOOT_NAME = "slinghoot";
    private const int TOTAL_NUMBER_OF_PINS = 10;
    private const string PLAYER2_TXT = "Player2Text";
    /// <summary>
    /// Speed below which constant-force mode latches; once latched, each physics step holds the
    /// speed at 2.5 times this value, which is 10.
    /// </summary>
    private const float MIN_VELOCITY = 4f;
    /// <summary>
    /// The raycast hit x is multiplied by this before clamping, so a hit at x = 2 places the bear
    /// at x = 3.6, while the camera follows the unscaled x.
    /// </summary>
    private const float SLINGSHOT_DRAG_SCALE_FACTOR = 1.8f;
    /// <summary>
    /// A release closer than this along z to the start position resets the slingshot instead of
    /// firing.
    /// </summary>
    private const float MINIMUM_Z_DRAG_DISTANCE_FOR_SHOOT = 2.0f;
	/// <summary>
	/// Bounds of the rectangle the dragged bear is clamped to in world x and z; the x bounds apply
	/// to the scaled x.
	/// </summary>
	private const float MAXIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING = 5f;
	private const float MINIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING = -5f;
	private const float MAXIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING = 4.95f;
	private const float MINIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING = -9.15f;
	
	public ScoreboardManager scoreManager; 
	public Transform finishLineReference;
	public Camera levelPreviewCamera;
	
	public Texture2D tempTexture;
	public BELVONIAText playerName;
	public ReturnBear bearReturn;
	public Texture player1Texture;
	public Texture player2Texture;
	public Transform resetArea;
	public SlingshotCamera slingshotCamera;
	public Transform validDragArea;
    protected LineRenderer _trayectoryLine;
    private bool _trayectoryEnabled;
    /// <summary>
    /// Read at Start; ResetShoot restores it and dragging widens the view from it.
    /// </summary>
    private float _initialFieldOfView;
    /// <summary>
    /// Ball joint position read at Start and used as the reference point for widening the field of
    /// view while dragging; Restore does not update it when it swaps in a new slingshot.
    /// </summary>
    private Vector3 _initialPosition;
    /// <summary>
    /// Latched once speed falls under MIN_VELOCITY while constant force applies; cleared by Restore
    /// and by the end-lane trigger.
    /// </summary>
    private bool _reachMinVelocity;
    /// <summary>
    /// Ball-minus-camera offset captured when a drag starts; its z keeps the camera at a scaled
    /// distance behind the bear while dragging.
    /// </summary>
    private Vector3 _cameraBearOffset;
    private AchievementChecker _achievementChecker;
    /// <summary>
    /// Keeps the stretch loop from being restarted on every physics step of a drag.
    /// </summary>
    private bool _stretchAudioPlaying;
    /// <summary>
    /// Set on the first gutter contact so NumberOfGutters counts once per shot; cleared at the end
    /// of Restore.
    /// </summary>
    private bool _isInGutter;
    /// <summary>
    /// Set when the sliding sound starts above speed 1 and cleared when the shot ends, so the sound
    /// starts once per slide.
    /// </summary>
    private bool _slideSoundPlaying;
    private BELVONIASoundChannel _stretchAudioChannel;

    protected float _defaultFriction = 10f;
	/// <summary>
	/// Amount added to the field of view per world unit between the drag hit point and the start
	/// ball position.
	/// </summary>
	private float _fielOfViewSentitibity= 1.1f;
    /// <summary>
    /// Cleared by the end-lane trigger so the bear is no longer held at a constant speed; Restore
    /// sets it again.
    /// </summary>
    private bool _applyConstantForce = true;


    public bool isInGutter
    {
        get { return _isInGutter; }
        set { _isInGutter = value; }
    }

	/// <summary>
	/// Sets up localization before the name label is filled, reads the start ball position and
	/// field of view that ResetShoot and dragging rely on, hides the trajectory line and name
	/// label, runs base setup, and creates an achievement checker bound to this character.
	/// </summary>
	public override void Start()
	{
		DetectLanguage();
		slingshotCamera.CameraTarget = followBallCamera;
		_initialPosition = ballJoint.position;
		_initialFieldOfView = followBallCamera.GetCamera().fieldOfView;
        _trayectoryLine = this.gameObject.GetComponent<LineRenderer>();
        if (_trayectoryLine)
            _trayectoryLine.enabled = false;
		SetMainPlayerName ();
		if(playerName)
		{
			playerName.gameObject.SetActiveRecursively(false);
		}
        
		if (!_trayectoryLine)
		{
			Debug.LogWarning("No line renderer was attached to the player to paint the tube trayectory");
		}
		base.Start();
        AchievementManager.Instance.LoadAllAchievements();
        _achievementChecker = new AchievementChecker();
        _achievementChecker.MainCharacter = this;
    }


	private void SetMainPlayerName()
	{
		if(playerName)
		{
			playerName.Text = PlayerAliasHelper.GetTrimmedPlayerAlias ();
		}
	}

    

	/// <summary>
	/// Uses the system language enum's name as the localizer key and falls back to English when
	/// PolarBowlerUtils reports that name unsupported.
	/// </summary>
	private void DetectLanguage()
	{
        string currentLanguage = Application.systemLanguage.ToString();

		if(PolarBowlerUtils.IsLanguageSupported(currentLanguage))
        {
            BELVONIALocalizer.InitializeLocalization(currentLanguage);
        }
        else
        {
            BELVONIALocalizer.InitializeLocalization("English");
        }
	}

	
    /// <summary>
    /// Cancels a drag by clearing the drag flags and last finger position, resetting the parent's
    /// rigidbody through its ResetScript, resetting the ball joint if it has one, and restoring the
    /// start field of view and camera position.
    /// </summary>
    private void ResetShoot()
    {
        this._fingerLastPosition = Vector3.zero;
        this._dragBall = false;
        this._dragPivot = false;
        this.parentTransform.GetComponent<ResetScript>().Reset(reset: false, triggerChildObjects: false, resetRigidBody: true);
        if (this.ballJoint.gameObject.GetComponent<ResetScript>())
        {
            this.ballJoint.gameObject.GetComponent<ResetScript>().ResetObject();
        }
        // Runs after the ball joint reset so the spring joint lines up with the ball's restored
        // position.
        this.sprintJoint.position = this.ballJoint.position;
        this.followBallCamera.ChangeCameraFielOfView(this._initialFieldOfView);
        this.followBallCamera.UpdateStartCameraPosition();
    }

    /// <summary>
    /// Called from Update only before launch. Each call fires a shot queued by the previous
    /// release, starts a drag on press, resolves the drag on release, and moves the bear while a
    /// drag is active.
    /// </summary>
    protected override void ApplyShootMechanic()
	{
		// _shooted is set by a valid release further down, so the launch happens on the following
		// call; _shoot then becomes true, which stops Update from calling this method again.
		if(_shooted && !_shoot)
		{
            // Moves the parent onto the ball joint's x and z while keeping its own height, so the
            // launch starts from where the bear was released.
            var ballPosition = ballJoint.position;
            ballPosition.y = parentTransform.position.y;
            
            parentTransform.position = ballPosition;

			_shoot = true; 
			if(_controls)
			{
				_controls.ActivateControls();
			}
            CreateSlingShootAnimation(_acceleration);
            followBallCamera.StartFollow(_acceleration);
            _shooted = false;
            MyPinManager.StartPinsPhysics();
            Shoot(_acceleration);
		}


		if(Input.GetMouseButtonDown(0) && _controls.ValidateButtonPosition(Input.mousePosition))
		{
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow);
			Debug.Log("Dragging");

			if(!_dragBall)
			{
                Debug.Log("Dragging1");
                // Captured once per drag, because the camera's z is derived from this offset for
                // the rest of the drag.
                _cameraBearOffset = ballJoint.position -  followBallCamera.IngameCamera.transform.position;
				_dragBall = true;
				if(_trayectoryEnabled)
				{
					_trayectoryLine.enabled = true;
				}
                // Pressing during the first left-right tutorial step moves the tutorial to the
                // second step and restarts its gesture animation.
                if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.LEFT_RIGHT_STEP_01)
                {
                    TutorialManager.Singleton.StopGestureAnimation();
                    TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.LEFT_RIGHT_STEP_02;
                    TutorialManager.Singleton.StartGestureAnimation();
                }
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			if(_trayectoryLine && _trayectoryEnabled)
			{
				_trayectoryLine.enabled = false;
			}
			// Every release returns to idle, which lets FixedUpdate stop the stretch loop unless a
			// shot is queued.
			_currentState = CHARACTER_STATE.IDLE;
			RaycastHit hit;
            // The ray uses the last drag position, not the release position; it is zeroed right
            // after, so a release before any drag update casts from screen point (0,0).
            Ray releaseRay = slingshotCamera.ObjectCamera.ScreenPointToRay(_fingerLastPosition);
            _fingerLastPosition = Vector3.zero;
			Debug.Log("Release");

			// A short pull cancels the shot: a start z of 0 and a release at z -1.5 differ by 1.5,
			// which is under 2.
			if(Mathf.Abs(_initailPosition.z - transform.position.z) < MINIMUM_Z_DRAG_DISTANCE_FOR_SHOOT)
			{
				ResetShoot();
			}


            else if (Physics.Raycast(releaseRay, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
                // ResetShoot clears _dragBall, so the firing branch below cannot run after this,
                // and the else branch finds both flags already false.
                if(hit.transform == resetArea)
                {
                    ResetShoot();
                }

				if(_dragBall && hit.transform == activeDragArea)
				{
                    Debug.Log(hit.transform.gameObject.name);
					_dragBall = false;
					_dragPivot = false;
                    UpdateTutorialPhase();
                    RegularGameplayManager.Singleton.BearShot = true;
                    // The velocity bonus uses the same pull length as the launch strength below.
                    RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.AddVelovityBonus(((_initailPosition - transform.position)).magnitude);
					// Launch strength is the pull length times the multiplier: a 5-unit pull with
					// a multiplier of 3 gives 15.
					_acceleration = (_initailPosition - transform.position).magnitude * _slingShootForceMultiplier;
                    followBallCamera.PrepareFollow();
                    // Queues the launch for the next call of this method.
                    _shooted = true;
                    visualBear.StartTraceAnimation();
                    Debug.Log("Shoot");
                    BELVONIASoundManager.Instance.PlaySFX(Definitions.SLIDING_RELEASE);
				}
				else
				{
					// A release outside the active drag area cancels a drag in progress; both
					// flags are cleared either way.
					if(_dragBall || _dragPivot) 
					{
						ResetShoot();
					}
					_dragBall = false;
					_dragPivot = false;
				}
					
				
			}
			else
			{
				// A release that hits nothing on the drag layer cancels a drag in progress the
				// same way.
				if(_dragBall || _dragPivot) 
				{
					ResetShoot();
				}
				_dragBall = false;
				_dragPivot = false;
			}
		}
		
		if(_dragBall)
		{
            Ray dragRay = slingshotCamera.ObjectCamera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(dragRay.origin, dragRay.direction * 100, Color.yellow);
			RaycastHit hit;
            if (Physics.Raycast(dragRay, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer(Definitions.DRAG_LAYER)))
			{
                // The bear's x is scaled while the camera keeps the raw hit x, so the camera moves
                // less sideways than the bear.
                float cameraXPosition = hit.point.x;
                float xPos = hit.point.x * SLINGSHOT_DRAG_SCALE_FACTOR;
                float zPos = hit.point.z;

				// Clamping x: a hit at x = 3 scales to 5.4 and is cut to 5, and the camera x
				// becomes 5 / 1.8 ≈ 2.78, matching the scaled bound.
				if(xPos > MAXIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING)
				{
                    xPos = MAXIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING;
                    cameraXPosition = MAXIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING/SLINGSHOT_DRAG_SCALE_FACTOR;
				}
				else if (xPos < MINIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING)
				{
                    xPos = MINIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING;
                    cameraXPosition = MINIMUM_X_POSITION_ALLOWED_WHILE_DRAGGING/SLINGSHOT_DRAG_SCALE_FACTOR;
				}
				
				// z is not scaled; a hit at z = -10 is raised to -9.15.
				if(zPos > MAXIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING)
				{
					zPos = MAXIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING;
				}
				else if(zPos < MINIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING)
				{
					zPos = MINIMUM_Z_POSITION_ALLOWED_WHILE_DRAGGING;
				}
				
                // The bear moves only while the pointer is over the active drag area or the reset
                // area; other hits on the drag layer leave it where it was.
                if(hit.transform == activeDragArea || hit.transform == resetArea)
                {
                    // The view widens with distance from the start ball position: a hit 5 units
                    // away adds 5 × 1.1 = 5.5.
                    followBallCamera.ChangeCameraFielOfView(_initialFieldOfView + Vector3.Distance(_initialPosition, hit.point) * _fielOfViewSentitibity);
					// State is DRAGGING only on frames where the pointer moved since the previous
					// frame, which starts the stretch sound in FixedUpdate; a still pointer counts
					// as IDLE.
					if(_fingerLastPosition != Input.mousePosition)
                    {
						_currentState = CHARACTER_STATE.DRAGGING;
					}
					else
					{
						_currentState = CHARACTER_STATE.IDLE;
					}
					_fingerLastPosition = Input.mousePosition;
					
					parentTransform.position = new Vector3(xPos, parentTransform.position.y, zPos);
					ballJoint.position = new Vector3(xPos, ballJoint.position.y, zPos);
					// The spring joint follows only in x and keeps its own height and z;
					// FixedUpdate later compares the ball's z with it.
					sprintJoint.transform.position = new Vector3(xPos, sprintJoint.transform.position.y, sprintJoint.transform.position.z);
                    // Camera z is the bear z minus the captured offset z, scaled by 0.7: a bear z
                    // of -5 with an offset z of 10 puts the camera at -10.5.
                    followBallCamera.IngameCamera.transform.position = new Vector3(cameraXPosition, followBallCamera.IngameCamera.transform.position.y, (ballJoint.position.z - _cameraBearOffset.z) * 0.7f);
					if(_trayectoryLine && _trayectoryEnabled)
					{
						_trayectoryLine.enabled = true;
						// Draws the line from the bear 100 units along its forward direction.
						_trayectoryLine.SetPosition(0, visualBear.transform.position);
						_trayectoryLine.SetPosition(1, visualBear.transform.position + visualBear.transform.forward * 100);
					}
				}
			}
        }

    }

    /// <summary>
    /// Advances the tutorial when a shot fires. Phase 0 moves to the first left-right step, the
    /// second left-right step moves to steering, the steering step pauses the game on the bear, the
    /// crate step only stops the gesture, and the boost step finishes the tutorial and stores that
    /// in PlayerPrefs.
    /// </summary>
    private void UpdateTutorialPhase()
    {
        if((int)TutorialManager.Singleton.CurrentPhase == 0)
        {
            TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.LEFT_RIGHT_STEP_01;
            TutorialManager.Singleton.StopGestureAnimation();
        }
        else if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.LEFT_RIGHT_STEP_02)
        {
            TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.STEER_STEP;
            TutorialManager.Singleton.StopGestureAnimation();
        }
        else if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.STEER_STEP)
        {
            TutorialManager.Singleton.PauseGameAfterShoot(bearTrasnform);
        }
        else if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.CRATE_STEP)
        {
            TutorialManager.Singleton.StopGestureAnimation();
        }
        else if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.BOOST_STEP)
        {
            TutorialManager.Singleton.StopGestureAnimation();
            TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP;
            PlayerPrefs.SetInt(Definitions.TUTORIAL_STATE, (int)TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP);
        }
    }



	public void Update()
	{
		// Shot input is handled only before launch, while ready to play, and while neither the ad
		// system nor the brand boost manager blocks dragging.
		if(!_shoot && _readyToPlay && !AddSystemManager.Singleton.StopDrag && !BrandBoostManager.Singleton.StopDrag)
		{
			ApplyShootMechanic();
		}
    }



    private void playStretchLoop()
    {
        // The channel is kept so FixedUpdate can stop the loop when the drag goes idle.
        _stretchAudioChannel = BELVONIASoundManager.Instance.PlaySFX(Definitions.STRETCH_LOOP, BELVONIASoundChannel.Priorities.Normal);
    }

    private void PlaySlideSFX(BELVONIASoundChannel sender)
    {
        _stretchAudioChannel = BELVONIASoundManager.Instance.PlaySFX(Definitions.STRETCH_LOOP, BELVONIASoundChannel.Priorities.Normal, PlaySlideSFX);
    }


    /// <summary>
    /// Runs each physics step in this order: boost check, stretch sound, motor movement while the
    /// shot is live, speed-based field of view, end-of-shot detection, turn scoring after the wait,
    /// and the slingshot release animation.
    /// </summary>
    public override void FixedUpdate()
	{
        CheckForBoostActivation();
        if (_currentState == CHARACTER_STATE.DRAGGING)
        {
            if(!_stretchAudioPlaying)
            {
                _stretchAudioPlaying = true;
                playStretchLoop();
            }
        }
        else if (_currentState == CHARACTER_STATE.IDLE && !_shooted)
        {
            // The stretch loop is only stopped when no shot is queued.
            if(_stretchAudioChannel != null && _stretchAudioPlaying)
            {
                _stretchAudioChannel.Stop();
            }
            _stretchAudioPlaying = false;
        }

		// Movement runs only after launch, once the follow camera has finished preparing, and
		// until the turn is marked done.
		if(_shoot && followBallCamera.IsDonePreparing() && !levelDone)
		{
			// Holding space puts the motor to sleep and skips the steering and force steps for
			// this frame; the first step after it is released wakes the motor.
			if(Input.GetKey(KeyCode.Space))
			{
				_motor.sleep = true;
				return;
			}
			else if(_motor.sleep)
			{ 
				_motor.sleep = false;
				return;
			} 
			
			// In constant-force mode the bear slows freely until under 4, after which each step
			// sets its speed to 10, along its current direction while steering is allowed or
			// straight along +z otherwise.
			if(_applyConstantForce)
			{
				if(_reachMinVelocity)
				{
					if(_steeringAllowed)
					{
						_motor.movement.velocity = _motor.movement.velocity.normalized	* MIN_VELOCITY * 2.5f;
					}
					else
					{
						_motor.movement.velocity = Vector3.forward * MIN_VELOCITY * 2.5f;
					}
				}
				else if (_motor.movement.velocity.magnitude < MIN_VELOCITY)
				{
					_reachMinVelocity = true;
				}
			}
			
			// A wall hit stored a reflected velocity in _moveSpeed; it is applied again here,
			// once, on the next step.
			if(_crash)
			{
				_crash = false;
				_motor.movement.velocity = _moveSpeed;
			}
		
			CalculateAcceleration();
			
			// Steering only runs when no rotation is in progress and the last one has finished.
			if(!_rotate && _doneRotating)
			{
				SteeringMechanic();
			}
			
			// Here this sets friction to _defaultFriction, which is 10 unless changed.
			CalculateFriction();
		}

		
		if(!_powerUpSpecialCamera)
		{
			// Field of view follows speed clamped between the min and max: with bounds of 40 and
			// 60, speed 75 gives 60 and speed 20 gives 40.
			followBallCamera.SetNormalFieldOfView(Mathf.Max(Mathf.Min(_motor.movement.velocity.magnitude, _maxFieldOfView), _minFieldOfView));
		}
		// The shot ends when speed drops under 1 after launch; setting levelDone makes this run
		// once, counts the shot, and stamps _startTime for the restore wait.
		if(_motor.movement.velocity.magnitude < 1f &&
            _controls && 
            _shoot &&
            !levelDone) 
		{
            visualBear.StopTraceAnimation();
			levelDone = true;
			++_shootsTaken;
			_readyToRestore = true;
			visualBear.StopOpaqueAnimation();
            _startTime = Time.time;
            _slideSoundPlaying = false;
        }

        // Starts the sliding sound once per slide; the flag is cleared only when the shot ends
        // above.
        if (_motor.movement.velocity.magnitude > 1f && !_slideSoundPlaying )
        {
            PlaySlideSFX();
            _slideSoundPlaying = true;
        }

		// Scoring is skipped once the scoreboard reports the game finished; a missing scoreManager
		// does not block it.
		if (_readyToRestore && (scoreManager == null || !scoreManager.isGameFinished())) 
		{
			int currentRound = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentRound;
			int currentTurn = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentTurn;
			
			
			_controls.pauseButton.IsDisable = true;   //Avoid pause when falling the pins 
			// Scoring waits _restoreWaitTime seconds after the shot ended and until the pins are
			// ready; until then the block is retried each step with the pause button disabled.
			if(_startTime + _restoreWaitTime < Time.time)
			{
				if(MyPinManager.ArePinsReadyToRestore())
				{
					// A true result from CalculatePins sets _strikeRestore unless the current
					// player's game is already finished.
					if(MyPinManager.CalculatePins() && !RegularGameplayManager.Singleton.CurrentPlayer.IsPlayerGameFinished)
					{
						_strikeRestore = true;
					}
					
					AddUsedBoostEvent();
                    _achievementChecker.Check(currentRound, currentTurn);
                    RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.AddBumperBonus(_bumperHits, MyPinManager.GetNumberOfPinsDropped());
					
					// When the shots taken reach the per-frame limit, the level ends and the shot
					// count resets only if the scoreboard says the round is finished.
					if(HudControlsScreen.numberShoots <= _shootsTaken)
					{
						_strikeRestore = false;
						if(ScoreboardManager.Singleton.IsRoundFinished)
                        {
                            _shootsTaken = 0;
                            _controls.OnLevelEnded();
                        }

					}
					else if(_strikeRestore)
					{
						_strikeRestore = false;
                        if (RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentRound != 9 || RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentTurn != 3)
                        {
                            _controls.OnLevelEnded();
                        }
                    }
					
					// The selected boost is consumed each turn: its object is destroyed and the
					// selection cleared before the controls look up power-ups again.
					if(BoostManager.Singleton.SelectedBoost != null)
					{
						Destroy(BoostManager.Singleton.SelectedBoost.gameObject);
					}
					BoostManager.Singleton.SelectedBoost = null;
					_controls.SearchPlayerPowerUps();
					// Cleared before the turn is handed to the gameplay manager, so this scoring
					// block runs once per shot.
					_readyToRestore = false;
					RegularGameplayManager.Singleton.PlayerTurnDidEnd(_didCollectCrater, this);
                    RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.ResetBonus();
				}
			}
		}
        // Slingshot release animation: while the ball joint is behind the spring joint in z, it
        // moves by how far the visual bear moved since the last step plus 0.137826 along z; once
        // it reaches the spring joint the animation stops.
        if(_enabledSlingshootAnimation)
        {
            if(ballJoint.position.z < sprintJoint.position.z)
            {
                Vector3 distanceToMove = visualBear.transform.position  + Vector3.forward * 0.137826f - _initialBearPos;
                ballJoint.position = ballJoint.position + distanceToMove;
                _initialBearPos = visualBear.transform.position;
            }
            else
            {
                _enabledSlingshootAnimation = false;
            }
        }

        UpdateAnimation();
    }

    private void PlaySlideSFX()
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.POLAR_SLIDING, BELVONIASoundChannel.Priorities.Normal);
    }

    /// <summary>
    /// Only the balloon-pop and snowball boosts add game events; balloon pop also raises the
    /// all-time counter in PlayerPrefs.
    /// </summary>
    private void AddUsedBoostEvent()
	{
		
		if(BoostManager.Singleton.SelectedBoost != null)
		{
			switch(BoostManager.Singleton.SelectedBoost.GetPowerType())
			{
			case Boost.POWER_TYPE.JET_PACK_TYPE:
				break;
			
			case Boost.POWER_TYPE.BALLON_POP_TYPE:
				_gameEvents.Add(GameEvent.BALLOON_POP_BOOST_USED);
				ReportBalloonPopped();
				break;
			
			case Boost.POWER_TYPE.SNOW_GUN_TYPE:
				break;
			
			case Boost.POWER_TYPE.INFLATE_TYPE:
				break;
			
			case Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE:
				_gameEvents.Add(GameEvent.SNOWBALL_BOOST_USED);
				break;					
			
			default:
				break;
			}
		}
		

	}

	/// <summary>
	/// Starts from 0 when the key is absent and stores one more than the saved count.
	/// </summary>
	private void ReportBalloonPopped()
	{
		int numPoppedBalloons = 0;

		if(PlayerPrefs.HasKey(Definitions.POPPED_BALLONS_KEY))
		{
			numPoppedBalloons = PlayerPrefs.GetInt(Definitions.POPPED_BALLONS_KEY);
		}
		
		++numPoppedBalloons;
		Debug.Log("Balloons popped (all time): " + numPoppedBalloons);
		PlayerPrefs.SetInt(Definitions.POPPED_BALLONS_KEY, numPoppedBalloons);

	}
	
	/// <summary>
	/// Besides recording the event, a gutter fall deactivates the player controls.
	/// </summary>
	private void ReportFellInGutter()
	{
		AddEvent(GameEvent.FALL_IN_GUTTER);
		_controls.DeactivateControls();
	}
	
	public void TakeCameraToReturnCave()
	{	
		followBallCamera.GotoBearReturnCave();
	}

	
	public void StartReturnBearProcess()
	{
		followBallCamera.ActivateBearReturnProcess();
	}
	
	/// <summary>
	/// When enabled, refreshes the first player's name and, if a scoreboard exists and no shot is
	/// live, resets the current pins.
	/// </summary>
	public override void SetReadyToPlay(bool pValue)
	{

		_readyToPlay = pValue;
		if(pValue)
		{
			if(RegularGameplayManager.Singleton.CurrentPlayerIndex == 0)
			{
                SetMainPlayerName ();
			}
			
			
			if(scoreManager && !_shoot)
			{
				MyPinManager.RestartCurrentPins();
			}
		} 
	}
	
	public override void UpdateFriction()
	{
	}
	
	protected override void CalculateFriction()
	{
		_friction = _defaultFriction;
	}

	/// <summary>
	/// Runs only in multiplayer with a name label: it syncs the scoreboard frame to the current
	/// round and switches the name and bear textures, using the player alias for index 0 and the
	/// localized PLAYER2_TXT entry for any other index.
	/// </summary>
	public void ChangePlayer()
	{
		if(playerName && !RegularGameplayManager.Singleton.IsSinglePlayer)
		{
			ScoreboardManager.Singleton.CurrentFrame =  RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.CurrentRound;
			if(RegularGameplayManager.Singleton.CurrentPlayerIndex == 0)
			{
				SetMainPlayerName();
				visualBear.ChangePlayerTexture(player1Texture);
				bearReturn.ChangePlayerTexture(player1Texture);
			}
			else
			{
				playerName.Text =  BELVONIALocalizer.LocalizeText(PLAYER2_TXT);
				visualBear.ChangePlayerTexture(player2Texture);
				bearReturn.ChangePlayerTexture(player2Texture);
			}
			
		}		
	}
	
	/// <summary>
	/// Resets the whole game: player index, shot count, crater flag, all pins, the scoreboard and
	/// the manager's statistics counters, then switches to the first player and restores as a
	/// restart, which skips the ad check.
	/// </summary>
	public override void Restart()
	{
		_isFirstGameTurn = true;
		RegularGameplayManager.Singleton.CurrentPlayerIndex = 0;
		_shootsTaken = 0;
		_didCollectCrater = false;
		
		MyPinManager.RestartAllPins();
		
		scoreManager.ResetScoreBoard();
		
		RegularGameplayManager.Singleton.NumberOfBoostUsed = 0;
		RegularGameplayManager.Singleton.CrateDropped = 0;
		RegularGameplayManager.Singleton.CratePickedUp = 0;
		RegularGameplayManager.Singleton.NumberOfBoostCollected = 0;
		RegularGameplayManager.Singleton.NumberOfGutters = 0;
		RegularGameplayManager.Singleton.FramesWithBumperOn = 0;
		RegularGameplayManager.Singleton.FramesWithAltControl = 0;
		
		
		ChangePlayer();
		
		Restore(true);
	}
	
	
	/// <summary>
	/// Prepares the next shot: increments the played-frames counter, resets movement flags and
	/// velocity, places crates by tutorial phase, clears turn state, then destroys and
	/// re-instantiates the camera, bear and slingshot objects and rewires the references to them.
	/// </summary>
	public void Restore(bool pIsRestart)
	{
		++AddSystemManager.currentFramesPlayer;
		if(!pIsRestart)
		{
			AddSystemManager.Singleton.CheckForNextAd();
		}
		
		_balloonPopBoostPowerActive = false;
        _steeringAllowed = true;
		_applyConstantForce = true;
        _reachMinVelocity = false;
		_motor.movement.velocity = Vector3.zero;
        RegularGameplayManager.Singleton.BearShot = false;
        // The crate step places the tutorial crate; a finished tutorial places a random one; other
        // phases place none.
        if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.CRATE_STEP)
        {
            cratesController.GenerateTutorialCrate();
        }
        else if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP)
        {
            GenerateRandomCrater();
        }

        levelDone = false;
		_shoot = false;
        _readyToRestore = false;
		_currentState = CHARACTER_STATE.IDLE;
		
		if(_controls)
		{
			_controls.DeactivateControls();

		}
		
		if(_didCollectCrater)
		{
			_didCollectCrater = false;
		}

        // Transforms are reset through their ResetScripts only when a scoreManager exists and the
        // game is not finished.
        if (scoreManager != null && !scoreManager.isGameFinished())
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
            dynamicComponents.GetComponent<ResetScript>().ResetObject();
            parentTransform.GetComponent<ResetScript>().ResetObject();
            gameObject.GetComponent<ResetScript>().ResetObject();
            bearTrasnform.GetComponent<ResetScript>().ResetObject();
        }
        
		//Clean components and start again
		GameObject.Destroy(cameraParent.gameObject);
        GameObject.Destroy(visualBear.gameObject);
        GameObject.Destroy(slingShootInstance.gameObject);

		//Avoid trigger destruction error instantiating again when there is a camera
		if(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA) != null)
		{
			GameObject.Destroy(GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA));
		}
       
		// The new objects get fixed names, and ballJoint and sprintJoint now point into the new
		// slingshot, while _initialPosition still holds the value read at Start.
		cameraParent = (GameObject.Instantiate(cameraPrefab.gameObject) as GameObject).GetComponent<CameraParent>();
		visualBear = (GameObject.Instantiate(polarBearPrefab.gameObject) as GameObject).GetComponent<BearTube>();
        slingShootInstance = (GameObject.Instantiate(slingShootPrefab.gameObject) as GameObject).GetComponent<SlingShoot>();
		cameraParent.name = CAMERA_NAME;
		visualBear.name = VISUAL_BEAR_NAME;
        slingShootInstance.name = SLINGSHOOT_NAME;
		
		
		// followBallCamera is reassigned first because the slingshot camera target and mainCamera
		// are taken from it.
		followBallCamera = cameraParent.followBallCamera;
		followBallCamera.limitZTransform = limiZReference;
        slingshotCamera.CameraTarget = followBallCamera;
		mainCamera = followBallCamera.camera;
        ballJoint = slingShootInstance.ballJoint;
        sprintJoint = slingShootInstance.springJoint;
        
		
		followBallCamera.target = transform;
		followBallCamera.targetCameraTransform = lookPoint;
		followBallCamera.newParent = transform;
        followBallCamera.bearReturn = bearReturn;
        bearReturn.Reset();

        // The gesture hint restarts for every tutorial phase except steering and finished.
        if (TutorialManager.Singleton.CurrentPhase != TutorialManager.TUTORIAL_STEPS.STEER_STEP &&
            TutorialManager.Singleton.CurrentPhase != TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP)
        {
            TutorialManager.Singleton.StartGestureAnimation();
        }

        _isInGutter = false;
	}

    /// <summary>
    /// Between turns Restore runs as a non-restart, so the ad check is performed.
    /// </summary>
    public override void Restore()
	{
		Restore(false);
	}
		
	/// <summary>
	/// Limit colliders and gutters both end steering and the trace and shadow effects; gutters also
	/// count once per shot, switch to the splash effect and deactivate controls.
	/// </summary>
	public override void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.gameObject.tag == Definitions.LIMIT_COLLIDERS_TAG)
		{
			_steeringAllowed = false;
            visualBear.StopTraceAnimation();
            visualBear.HideShadowEffect();
		}
		
		
		if(hit.gameObject.tag == Definitions.GUTTERS_TAG)
		{
            if(!_isInGutter)
            {
                _isInGutter = true;
                RegularGameplayManager.Singleton.NumberOfGutters += 1;
            }
            _steeringAllowed = false;
            visualBear.StopTraceAnimation();
            visualBear.HideShadowEffect();
            visualBear.StopTrailAnimation();
            visualBear.SwitchVelocityEffect(false);
            visualBear.SwitchSplashEffect(true);
			ReportFellInGutter();
		}
        if (hit.gameObject.tag == Definitions.WALL_TAG)
        {
            // Wall hits reflect the velocity about the contact normal and force at least 20
            // forward z: incoming (3,0,15) against normal (-1,0,0) reflects to (-3,0,15), then z
            // becomes 20.
            Vector3 incoming = _motor.movement.velocity;
            _moveSpeed = Vector3.Reflect(incoming, hit.normal);
            _moveSpeed.z = Mathf.Max(Mathf.Abs(_moveSpeed.z), 20.0f);
            _motor.movement.velocity = _moveSpeed;
            // _crash makes the next FixedUpdate apply _moveSpeed once more.
            _crash = true;
            _bumperHits++;
            // Any wall not named leftBumper plays the right-bumper sound.
            if (hit.gameObject.name == "leftBumper")
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.BUMPER_HIT_LEFT);
            }
            else
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.BUMPER_HIT_RIGHT);
            }
        }
    }
	

	public override void OnTriggerEnter(Collider pCol)
	{
		// The end lane stops constant-force mode, so the bear slows freely from here.
		if(pCol.gameObject.tag == Definitions.END_LANE_TAG)
		{
			_applyConstantForce = false;
            _reachMinVelocity = false;
        }
		
		if(pCol.gameObject.tag == Definitions.START_OPAQUE_TAG)
		{
			visualBear.StartOpaqueAnimation();
		}
		
		// The bear covers its eyes when the pin check trigger finds pins ahead.
		if(pCol.gameObject.tag == Definitions.PIN_CHECK_COLLIDER_TAG)
		{
			if(ArePinInFront())
			{
				_currentState = CHARACTER_STATE.COVER_EYES;
			}


		}

        if(pCol.gameObject.tag == Definitions.PIN_COUNT_COLLIDER_TAG)
        {
            // With speed over 10, the count from GetPinInFront picks the sound: 9 or more plays
            // the big hit, 4 to 8 the medium hit, fewer plays nothing.
            int downPins = GetPinInFront();
            if (downPins > 8 && _motor.movement.velocity.magnitude > 10f)
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.PINS_BIG_HIT, BELVONIASoundChannel.Priorities.Highest);
            }
            else if (downPins <= 8 && downPins >= 4 && _motor.movement.velocity.magnitude > 10f)
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.PINS_MEDIUM_HIT, BELVONIASoundChannel.Priorities.Highest);
            }
        }

        // Base trigger handling runs after these tag checks.
        base.OnTriggerEnter(pCol); 
	}
}
