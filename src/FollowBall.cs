using UnityEngine;
using System.Collections;

/// <summary>
/// Follow bowling ball and manage camera changings
/// </summary>
public class FollowBall : MonoBehaviour
{
	public Transform target;    /**< Target to follow */
	public Transform parentTransform; /**< Camera parent */
	/// <summary>
	/// When the camera's z reaches this object's z, following stops and the zoom out starts. If
	/// unset, the zoom out never starts on its own.
	/// </summary>
	public Transform limitZTransform; 
	public Transform targetCameraTransform;  /**< Pointing before fall */
	public Transform newParent;         /**< New camera parent for Bear Return */
	public SnowBallBullet snowBall;     /**< SnowBall projectile */
	public ReturnBear bearReturn;       /**< Bear Return ball */

	private float _afterShootCameraDistance = 20f; /**< after shoot camera distance from the target */
	private float _afterShootCameraHeight = 2f; /**< after shoot camera height from the target */
	private float _afterShootFieldOfView = 48f; /**< after shoot field of view */
	private float _afterShootCameraLookDistance = 30f;
	private float _beforeShootCameraDistance = 8f; /**< before shoot camera distance from the target */
	private float _beforeShootCameraHeight = 2.5f; /**< before shoot camera height from the target */
	private float _beforeShootFieldOfView = 48f; /**< before shoot field of view */
	private float _beforeShootCameraLookDistance = 30f;
	private float _zoomSpeed = 0.5f; /**< zoom speed in*/
	private float _zoomOutSpeed = 2f; /**< zoom speed out*/
	private float _zoomOutFieldOfView = 47f; /**< zoom out field of view*/
	private float _zoomOutY = 7f; /**< zoom out position y*/
	private float _zoomOutRotation = 15.46f; /**< zoom rotation look degree*/
	private float _maxCameraRotation = 20; /**< max rotation  changing*/
	private float _followSpeed = 3f; /**< camera speed following */

	private bool _start;    /**< mark when the camera has to start following or not */
	private bool _zoomOut;    /**< mark when the camera has to do the zoomout */
	private Vector3 _oldTargetPosition;  /**< old position of target, need to obtain delta movement */
	private Camera _camera;    /**< actual camera */
	private float _currentOffset;   /**< current ofset interpolated */
	private float _offset;              /**< ofset that need to do camera turn */
	private bool _donePreparing;         /**< mark when the camera finish the preparing */
	private bool _snowBallShoot;                /**< true if a snowball was thrown */
	private GameObject _shootObject;            /**< snowball projectile */
	private Character _mainCharacter;           /**< main character reference */
	private bool _followPath;                   /**< only follow path without rotation */
	private bool _followReturnBear;             /**< when the return bear process is activivated */
	PinManager _pinsManager;                    /**< reference to the pinmanager (created because of the zoom to look at the pins functionality */

	/**
	 * Current camera set/get
	 */ 
	public Camera IngameCamera
	{
		get{return _camera;}
		set{_camera = value;}
	}

	/**
	 * Initialize
	 */
	void Start()
	{
		this.Initialize();
	}

	/**
     * Initialize camera.
     */
	public void Initialize()
	{
		// The pin manager is optional. Without it the zoom out tilts to a fixed angle instead of
		// looking at the pins.
		if(GameObject.FindGameObjectWithTag(Definitions.PIN_MANAGER_TAG))
		{
			_pinsManager = GameObject.FindGameObjectWithTag(Definitions.PIN_MANAGER_TAG).GetComponent<PinManager>();
		}

		// Requires an object tagged Player with a Character component; otherwise this line throws.
		_mainCharacter = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
		_camera = this.gameObject.GetComponent<Camera>();
		this.UpdateSettings();
	}

	/// <summary>
	/// Runs in FixedUpdate but scales by Time.deltaTime, which Unity returns as the fixed step
	/// while in FixedUpdate.
	/// </summary>
	void FixedUpdate()
	{
		// Checks if the condition to start to zoom out are true.
		if (limitZTransform != null) 
		{
			if (this._start)
			{
				// Checked before the follow step, so on the frame the limit is crossed the camera
				// stops following and begins zooming the same step.
				if (this.transform.position.z >= limitZTransform.position.z)
				{
					this._start = false;
					this._zoomOut = true;
				}
			}
		}

		// Si empezamos.
		if (_start)
		{
			//Calculamos el delta de movimiento del cater
			if (!this._followPath) {
				// Only the target's vertical movement is applied; x and z snap to
				// targetCameraTransform, so that object sets the lane position.
				Vector3 deltaPosition = target.position - _oldTargetPosition;

				this.transform.position = new Vector3(
					targetCameraTransform.position.x,
					this.transform.position.y + deltaPosition.y,
					targetCameraTransform.position.z);
					
				_oldTargetPosition = target.position;
				
				if (_snowBallShoot) {
					Vector3 snowBallDirection = (_shootObject.transform.position - this.transform.position).normalized;
					
					// Turns toward the snowball a little each step. Once it faces within 10% of
					// forward's length (about 0.1 for a unit vector), it spawns the projectile and
					// goes back to normal follow.
					if (!EqualVector (transform.forward, snowBallDirection, 0.1f)) 
					{
						this.transform.LookAt (Vector3.Lerp (transform.position + transform.forward*5, _shootObject.transform.position, Time.deltaTime));
					} 
					else 
					{
						// Spawned at the character's gun position as a new root object, so it does
						// not move with the character.
						SnowBallBullet tempSnowBallBulllet = (SnowBallBullet)Instantiate (snowBall);
						tempSnowBallBulllet.transform.position = _mainCharacter.gunPosition.position;
						_snowBallShoot = false;
					}
				} else {
					
					Vector3 euler = this.transform.rotation.eulerAngles;
					
					// Eases the steer offset toward the value set by SteerLeft/SteerRight/NoSteer,
					// so steering swings the camera smoothly.
					_currentOffset = Mathf.Lerp (_currentOffset, _offset, Time.deltaTime);
					
					// Yaw follows the target's yaw plus the steer offset; pitch and roll stay as
					// they are.
					euler.y = target.rotation.eulerAngles.y + _currentOffset;
					this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(euler), Time.deltaTime * _followSpeed);
				}
			} else {
				// In path mode the camera moves as above but is not turned here.
				Vector3 deltaPosition = target.position - _oldTargetPosition;
				this.transform.position = new Vector3(
					targetCameraTransform.position.x,
					this.transform.position.y + deltaPosition.y,
					targetCameraTransform.position.z);
				_oldTargetPosition = target.position;
			}
		
			// Ajustamos el fielf of view
			_camera.fieldOfView = Mathf.Lerp (_camera.fieldOfView, _afterShootFieldOfView, _zoomSpeed * Time.deltaTime);
		}

		// Do the zoom out animation.
		if (_zoomOut)
		{
			if (_pinsManager != null && _pinsManager.centerPoint != null) {
				Vector3 cameraPosition = this.transform.position;
				cameraPosition.y = Mathf.Lerp(cameraPosition.y, _zoomOutY, _zoomOutSpeed * Time.deltaTime);
				this.transform.position = cameraPosition;
				
				// Looks at the pins' center point while the camera's height eases toward the zoom
				// out height.
				Quaternion targetRotation = Quaternion.LookRotation (_pinsManager.centerPoint.position - this.transform.position, Vector3.up);
				this.transform.rotation = Quaternion.Slerp (this.transform.rotation, targetRotation, Time.deltaTime * _zoomOutSpeed);
				
				_camera.fieldOfView = Mathf.Lerp (_camera.fieldOfView, _zoomOutFieldOfView, _zoomOutSpeed * Time.deltaTime);
			} else {
				Vector3 cameraPosition = this.transform.position;
				Vector3 cameraRotationEuler = this.transform.rotation.eulerAngles;
				// Without the pin manager, pitch eases toward about 15.46 degrees looking down;
				// yaw stays as it was.
				cameraRotationEuler.x = Mathf.Lerp(cameraRotationEuler.x, _zoomOutRotation, _zoomOutSpeed * Time.deltaTime);
				cameraPosition.y = Mathf.Lerp(cameraPosition.y, _zoomOutY, _zoomOutSpeed * Time.deltaTime);
				this.transform.position = cameraPosition;
				
				this.transform.rotation = Quaternion.Euler (cameraRotationEuler);
				
				_camera.fieldOfView = Mathf.Lerp (_camera.fieldOfView, _zoomOutFieldOfView, _zoomOutSpeed * Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Override the Shoot of the character to Instantiate the snowball not as a child of the character
	/// </summary>
	/// <param name="pObject">
	/// Shootable Object GO <see cref="GameObject"/>
	/// </param>
	/// <param name="pPower">
	/// Power of the shot <see cref="SnowGunPowerUp"/>
	/// </param>
	public void Shoot (GameObject pObject, SnowGunPowerUp pPower)
	{
		_snowBallShoot = true;
		_shootObject = pObject;
	}

	/// <summary>
	///  Does the camera have to only follow the path of the target, not turn the camera
	/// </summary>
	public void StartFollowPath()
	{
		_followPath = true;
	}

	/// <summary>
	/// Starts following the target object
	/// </summary>
	/// <param name="pSpeed">
	/// A <see cref="System.Single"/>
	/// </param>
	public void StartFollow(float pSpeed)
	{
		// With no target nothing starts, and _start stays false.
		if (target == null) {
			return;
		}

		_oldTargetPosition = target.position;
		_start = true;
	}
	
	/// <summary>
	/// Stop the followin of the target.
	/// </summary>
	public void StopFollow()
	{
		_start = false;
		_zoomOut = false;
		_followReturnBear = false;
	}

	/// <summary>
	/// Change the camera field of view.
	/// </summary>
	/// <param name="pFieldOfView">
	/// A <see cref="System.Single"/>
	/// </param>
	public void ChangeCameraFielOfView(float pFieldOfView)
	{
		this.camera.fieldOfView = pFieldOfView;
	}

	/// <summary>
	/// Updates the start camera position.
	/// </summary>
	public void UpdateStartCameraPosition()
	{
		_camera.fieldOfView = _beforeShootFieldOfView;
		// Places the camera 8 units behind and 2.5 above the character (by default), looking at a
		// point 30 units ahead.
		Vector3 pos = _mainCharacter.transform.position + -_mainCharacter.transform.forward * _beforeShootCameraDistance;
		pos.y = _mainCharacter.transform.position.y + _beforeShootCameraHeight;
		this.transform.position = pos;
		this.transform.LookAt (_mainCharacter.transform.position + _mainCharacter.transform.forward * _beforeShootCameraLookDistance);
	}

	/// <summary>
	/// Returns the look point to the slingshot camera.
	/// </summary>
	/// <returns>
	/// The shot camera look point.
	/// </returns>
	public Vector3 CameraSlingShotLookPoint()
	{
		return _mainCharacter.transform.position + _mainCharacter.transform.forward * _beforeShootCameraLookDistance;
	}
	
	/// <summary>
	/// Returns the position to the slingshot camera.
	/// </summary>
	/// <returns>
	/// The shot camera position.
	/// </returns>
	public Vector3 CameraSlingShotPosition()
	{
		Vector3 cameraPosition = _mainCharacter.transform.position + -_mainCharacter.transform.forward * _beforeShootCameraDistance;
		cameraPosition.y = _mainCharacter.transform.position.y + _beforeShootCameraHeight;
		return cameraPosition;
	}

	/// <summary>
	/// Cleans variables (for retry function).
	/// </summary>
	public void Reset()
	{
		// Needs a ResetScript on this object. The bear return flag and steering offset are not
		// cleared here.
		this.GetComponent<ResetScript>().ResetObject();
		_start = false;
		_zoomOut = false;
	}

	/// <summary>
	/// Steer Camera to right.
	/// </summary>
	/// <param name="pIntensity">
	/// A <see cref="System.Single"/>
	/// </param>
	public void SteerRight(float pIntensity)
	{
		// pIntensity scales the 20 degree maximum, so 0.5 gives a 10 degree offset. Intensity is
		// not clamped, so values above 1 turn further.
		_offset = _maxCameraRotation * pIntensity;
	}
	
	/// <summary>
	/// Steer the camera to left.
	/// </summary>
	/// <param name="pIntensity">
	/// A <see cref="System.Single"/>
	/// </param>
	public void SteerLeft(float pIntensity)
	{
		_offset = -_maxCameraRotation * pIntensity;
	}

	/// <summary>
	/// Equalses the vector.
	/// </summary>
	/// <param name="pVec1">
	/// First vector<see cref="Vector3"/>
	/// </param>
	/// <param name="pVec2">
	/// Second vector <see cref="Vector3"/>
	/// </param>
	/// <param name="pPrecision">
	/// Precision <see cref="System.Single"/>
	/// </param>
	public bool EqualVector(Vector3 pVec1, Vector3 pVec2, float pPrecision)
	{
		// The tolerance grows with pVec1's length: for a unit vector and precision 0.1, the
		// vectors count as equal when they are at most 0.1 apart.
		if ((pVec1 - pVec2).sqrMagnitude <= (pVec1 * pPrecision).sqrMagnitude)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Restore the camera steering.
	/// </summary>
	public void NoSteer()
	{
		_offset = 0;
	}

	/// <summary>
	/// Sets the field of view of the games normal state (when bowling)
	/// </summary>
	/// <param name="fieldOfView">
	/// A <see cref="System.Single"/>
	/// </param>
	public void SetNormalFieldOfView (float fieldOfView) {
		this._afterShootFieldOfView = fieldOfView;
	}

	/// <summary>
	/// Preparings the follow.
	/// </summary>
	public void PrepareFollow()
	{
		// Height is set to an absolute y of 2, not relative to the character, unlike the slingshot
		// position.
		Vector3 cameraPosition = _mainCharacter.transform.position + -_mainCharacter.transform.forward * _afterShootCameraDistance;
		cameraPosition.y = _afterShootCameraHeight;
		
		Hashtable args = new Hashtable();
		args.Add ("x", cameraPosition.x);
		args.Add ("y", cameraPosition.y);
		args.Add ("z", cameraPosition.z);
		// Very short tween times make these moves almost instant while still running their iTween
		// callbacks.
		args.Add ("time", 0.01f);
		args.Add ("easetype", "linear");
		// iTween calls PivotAnimationEnded by name with SendMessage, so renaming that method
		// breaks the chain.
		args.Add ("oncomplete","PivotAnimationEnded");
		args.Add ("oncompletetarget",this.gameObject);
		args.Add ("oncompleteparams",this);
		iTween.MoveTo(this.gameObject,args);
		
		Hashtable fieldOfViewArgs = new Hashtable();
		fieldOfViewArgs.Add ("from", this.camera.fieldOfView);
		fieldOfViewArgs.Add ("to", _afterShootFieldOfView);
		fieldOfViewArgs.Add ("time", 0.01f);
		fieldOfViewArgs.Add ("easetype", "linear");
		// Each tweened value is passed to ChangeCameraFielOfView by name.
		fieldOfViewArgs.Add ("onupdate","ChangeCameraFielOfView");
		fieldOfViewArgs.Add ("oncompletetarget",this.gameObject);
		iTween.ValueTo(this.gameObject,fieldOfViewArgs);
	}
	
	/// <summary>
	/// When the pivot animation has finished rotates the camera.
	/// </summary>
	public void PivotAnimationEnded()
	{
		Hashtable args = new Hashtable();
		// Looks at a point 30 units ahead of the character, turning only around y; when done,
		// onRotationEnded sets the done-preparing flag.
		args.Add ("looktarget", _mainCharacter.transform.position + _mainCharacter.transform.forward * _afterShootCameraLookDistance);
		args.Add ("time", 0.001f);
		args.Add ("easetype", "linear");
		args.Add ("axis","y");
		args.Add("oncomplete","onRotationEnded");
		args.Add ("oncompletetarget",this.gameObject);
		args.Add ("oncompleteparams",this);
		
		iTween.LookTo(this.gameObject,args);
		
	}
	
	/// <summary>
	/// Looks up the camera to the target.
	/// </summary>
	public void Look()
	{
		Hashtable args = new Hashtable();
		args.Add ("looktarget", _mainCharacter.transform.position + target.forward);
		args.Add ("time", 0.1f);
		args.Add ("easetype", "linear");
		args.Add ("axis","y");
		args.Add("oncomplete","OnLookEnded");
		args.Add ("oncompletetarget",this.gameObject);
		args.Add ("oncompleteparams",this);

		iTween.LookTo(this.gameObject,args);
	}

	/// <summary>
	/// Updates the camera settings from the debug panel.
	/// </summary>
	public void UpdateSettings()
	{
		// Each value saved by the debug panel overrides the matching default; keys that are not
		// saved keep the field values.
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_DISTANCE.ToString ())) {
			this._beforeShootCameraDistance = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_DISTANCE.ToString ());
		}

		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_HEIGHT.ToString ())) {
			this._beforeShootCameraHeight = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_HEIGHT.ToString ());
		}
		
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_FIELD_OF_VIEW.ToString ())) {
			this._beforeShootFieldOfView = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_FIELD_OF_VIEW.ToString ());
		}

		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_TARGET_LOOK_DISTANCE.ToString ())) {
			this._beforeShootCameraLookDistance = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_TARGET_LOOK_DISTANCE.ToString ());
		}
		
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.REGULAR_CAMERA_DISTANCE.ToString ())) {
			this._afterShootCameraDistance = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.REGULAR_CAMERA_DISTANCE.ToString ());
		}
		
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.REGULAR_CAMERA_HEIGHT.ToString ())) {
			this._afterShootCameraHeight = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.REGULAR_CAMERA_HEIGHT.ToString ());
		}
		
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.REGULAR_CAMERA_FIELD_OF_VIEW.ToString ())) {
			this._afterShootFieldOfView = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.REGULAR_CAMERA_FIELD_OF_VIEW.ToString ());
		}
		
		if (PlayerPrefs.HasKey (DebugPanel.PREF_KEY.REGULAR_CAMERA_TARGET_LOOK_DISTANCE.ToString ())) {
			this._afterShootCameraLookDistance = PlayerPrefs.GetFloat (DebugPanel.PREF_KEY.REGULAR_CAMERA_TARGET_LOOK_DISTANCE.ToString ());
		}


		// Reads the singleton, so RegularGameplayManager must exist before this runs or it throws.
		if (RegularGameplayManager.Singleton.IsGameStarted) {
		}
	}
	
	/// <summary>
	/// Gets the camera.
	/// </summary>
	/// <returns>
	/// The camera.
	/// </returns>
	public Camera GetCamera ()
	{
		return this._camera;
	}

	/// <summary>
	/// Called when the look animation has finished.
	/// </summary>
	public void OnLookEnded()
	{
	}

	/// <summary>
	/// When the followball rotation (when radar controls) has finished. 
	/// </summary>
	public void onRotationEnded()
	{
		// Nothing here sets this back to false.
		_donePreparing = true;
	}
	
	/// <summary>
	/// Determines whether this instance is done preparing
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is done preparing; otherwise, <c>false</c>.
	/// </returns>
	public bool IsDonePreparing()
	{
		return _donePreparing;
	}

	/// <summary>
	/// Changes the camera configuration to Goto to the return bear cave.
	/// </summary>
	public void GotoBearReturnCave()
	{
		bearReturn.FollowCamera = this;
		_start = false;
		_zoomOut = false;
		// Moves the camera to the vehicle's camera point, then parents it so it moves with the
		// vehicle.
		_camera.transform.position = bearReturn.cameraMovePoint.position;
		_camera.transform.rotation = bearReturn.cameraMovePoint.rotation;
		_camera.transform.parent = bearReturn.transform;
	}

	/// <summary>
	/// Activates the bear return process.
	/// </summary>
	public void ActivateBearReturnProcess()
	{
		_camera.enabled = true;
		_followReturnBear = true;
		bearReturn.StartMoving();
	}

	/// <summary>
	/// When the zoom out of the camera passing over the return bear has finished, starts to look at the return bear
	/// </summary>
	public void CameraReturnBearZoomOutFinished()
	{
		_followReturnBear = true;
		_camera.transform.parent = bearReturn.transform;
		_camera.transform.LookAt (bearReturn.cameraLookPoint);
	}

	/// <summary>
	/// On the updating of the Goto Return Cave action, axis the camera rotatin
	/// </summary>
	public void OnGotoToReturnCaveUpdate()
	{
		_camera.transform.LookAt (bearReturn.cameraLookPoint);
	}

	/// <summary>
	/// Makes the camera follow the bear return object.
	/// </summary>
	public void DidReachTheReturnBear()
	{
		this.transform.parent = bearReturn.transform;
	}
	
	/// <summary>
	/// Restores the camera parent after the bear return animation
	/// </summary>
	public void RestoreParent()
	{
		// If no parent transform is set, the camera stays parented to the return vehicle.
		if (parentTransform) {
			this.transform.parent = parentTransform;
		}
	}
}
