/*
 * Tracks the tutorial step and stores it as an int under a PlayerPrefs key. Awake restores the
 * finished state or restarts from the first step. PauseGameAfterShoot hands over the bear so that
 * Update, during the steer step, freezes time once the bear passes z = 60 and starts that step's
 * gesture. StartGestureAnimation instantiates the gesture prefab for the current step, and
 * StopGestureAnimation destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// The int value of each step indexes gestures, and FISNISHED_STEP's value is also the saved
	/// finished state, so reordering changes both.
	/// </summary>
	public enum TUTORIAL_STEPS{PULL_BACK_STEP, LEFT_RIGHT_STEP_01, LEFT_RIGHT_STEP_02, STEER_STEP, CRATE_STEP, BOOST_STEP, FISNISHED_STEP};

	/// <summary>
	/// Indexed by step value, plus SLIDER_GESTURE for the slide scheme during the steer step.
	/// </summary>
	public List<GameObject> gestures;

    private const string GESTURE_ANIMATION = "gesture";
    private const int SLIDER_GESTURE = 6;

    private static TutorialManager _singleton;
    private const string TUTORIAL_MANAGER = "TutorialManager";
    private float _animationTime;
    private float _timer;
    private Transform _bear;
    private bool _gamePaused;
    private bool _stopBear;
    private const float STOP_Z_POSITION = 60f;
    private bool _testMode = false;

    private TUTORIAL_STEPS _currentPhase;
    private GameObject _currentAnimation;

    public TUTORIAL_STEPS CurrentPhase
    {
        get { return _currentPhase; }
        set { _currentPhase = value; }
    }

    public bool GamePaused
    {
        get { return _gamePaused; }
        set { _gamePaused = value; }
    }
	// Awake is called before Start 
	void Awake () 
	{
        if (!PlayerPrefs.HasKey(Definitions.TUTORIAL_STATE))
        {
            PlayerPrefs.SetInt(Definitions.TUTORIAL_STATE, 0);
        }

        if (_testMode)
        {
            PlayerPrefs.SetInt(Definitions.TUTORIAL_STATE, 0);
            _gamePaused = false;
        }

        // Any saved value other than FISNISHED_STEP restarts at the first step; only the finished
        // state sets _gamePaused.
        if (PlayerPrefs.GetInt(Definitions.TUTORIAL_STATE) == (int)TUTORIAL_STEPS.FISNISHED_STEP)
        {
            _currentPhase = TUTORIAL_STEPS.FISNISHED_STEP;
            _gamePaused = true;
        }
        else
        {
            _currentPhase = TUTORIAL_STEPS.PULL_BACK_STEP;
        }
	}

    void Update()
    {
        // Fires once per PauseGameAfterShoot because _stopBear is cleared. Time.timeScale 0 stops
        // time-scaled motion, and nothing here restores it.
        if ((_bear != null) &&_bear.position.z > STOP_Z_POSITION && _currentPhase == TUTORIAL_STEPS.STEER_STEP && _stopBear)
        {
            _stopBear = false;
            _gamePaused = true;
            Time.timeScale = 0;
            StartGestureAnimation();
        }        
    }

	public static TutorialManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag(Definitions.TUTORIAL_MANAGER_TAG);
				if (obj == null)
				{
					obj = new GameObject(TUTORIAL_MANAGER);
					_singleton = obj.AddComponent<TutorialManager>();
                }
                else
                {
					_singleton = GameObject.FindGameObjectWithTag(Definitions.TUTORIAL_MANAGER_TAG).GetComponent<TutorialManager>();
                }
            }
			return _singleton;
        }
    }

    public void StartGestureAnimation()
    {
        AnalyticsTracking.Singleton.TutorialStepEvent(_currentPhase.ToString());
		// The slide control scheme uses the extra gesture at index 6, after the steps' own entries,
		// instead of the steer step's own entry.
		if(_currentPhase == TUTORIAL_STEPS.STEER_STEP && HudControlsScreen.selectedControl == HudControlsScreen.ControlsScheme.SLIDE) {
			_currentAnimation = (GameObject)Instantiate(gestures[SLIDER_GESTURE]);
		} else {
        	_currentAnimation = (GameObject)Instantiate(gestures[(int)_currentPhase]);
		}        
    }

    /// <summary>
    /// Destroys only the last instance created, since each StartGestureAnimation overwrites
    /// _currentAnimation.
    /// </summary>
    public void StopGestureAnimation()
    {
        Destroy(_currentAnimation);
    }

    public void PauseGameAfterShoot(Transform pBear)
    {
        _bear = pBear;
        _stopBear = true;
    }
}
