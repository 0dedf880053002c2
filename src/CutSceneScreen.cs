/*
 * Plays one of several named clips after a shot. When the screen is tapped or the clip's wait time
 * runs out, it calls StartBearReturnScene. Start hides the scoreboard, picks the bear texture by
 * player index, turns off the in-game camera and takes the next clip name from a static rotating
 * index. After a bad shot or a gutter ball it skips three of the clips. Each Animation plays the
 * clip if it has it; otherwise its object is deactivated. FixedUpdate plays one drink or towel
 * sound per showing, and Exit resets those counters.
 */
using UnityEngine;

public class CutSceneScreen : PolarBowlerMenuScreen
{
	public string[] animationsName;
	public float[] waitTimes;
	public Animation[] animations;
	
	public Texture player1Texture;
	public Texture player2Texture;	
	public Renderer bearRenderer;	
	
	public GameObject bearBottle;
	public GameObject penguinBottle;
	
	private float _waitTime = 4.5f;
	private string _selectedAnimation;
	private bool _didFinishScreen;
	
	private bool _canPlayTowelSFX = false;
	private bool _canPlayDrinkSFX = false;
	
	private int _towelTimer = 0;
	private int _drinkTimer = 0;
	
	private const float TOWEL_TIME = 60f;
	private const float DRINK_TIME = 100f;
	
	private bool _canCountTowelTimer = true;
	private bool _canCountDrinkTimer = true;
	
	private  float _initialTime;
	private RegularCharacter _regularChar;
	
	private Color[] _colorArray;
	
	private const string PUMP_FIST_ANIM = "cut_scene_pump_fist_anim";
	private const string GUN_FINGERS_ANIM = "cut_scene_gunfingers_anim";
	private const string SPORTS_DRINK_ANIM = "cut_scene_sportdrink_anim";
	private const string TOWEL_ANIM = "cut_scene_towel_anim";
	private const string SANDWICH_ANIM = "cut_scene_eatingsandwich_anim";
	
	private const int AMOUNT_OF_COLORS = 2;
	/// <summary>
	/// Static, so the rotation continues across showings: Start reads the index, then increments
	/// it.
	/// </summary>
	private static int _currentAnimationIndex = 0;
	private static int _currentBottleColorIndex = 0;
	
	private Color[] ColorArray
	{
		get
		{
			if(_colorArray == null)
			{
				_colorArray = new Color[AMOUNT_OF_COLORS];

				_colorArray[0] = Color.blue;
                _colorArray[1] = Color.green;
			}
			return _colorArray;
		}
	}
	
	public override void Start()
	{
		ScoreboardManager.Singleton.DisableScoreBoard();
		RegularGameplayManager.Singleton.MyPinManager.PlayPinAnimation();
		
		if(bearRenderer && player1Texture && player2Texture)
		{
			if(RegularGameplayManager.Singleton.CurrentPlayerIndex == 0)
			{
				bearRenderer.material.mainTexture = player1Texture;
			}
			else
			{
				bearRenderer.material.mainTexture = player2Texture;
			}
		}
		
		base.Start();
		
		_regularChar = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<RegularCharacter>();
		
		FollowBall followBall = GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>();
		followBall.IngameCamera.enabled = false;
		
		_initialTime = Time.time;
		// Example: with 5 names and index 7, clip 2 is chosen.
		_selectedAnimation = animationsName[_currentAnimationIndex % animationsName.Length];
		
		RoundScore.SHOOT_PERFORMANCE shootPerformance = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.GetLastShootPerformance();
		
		if(shootPerformance == RoundScore.SHOOT_PERFORMANCE.BAD_SHOOT || _regularChar.isInGutter)
		{
			// Skips forward past these three clips; animationsName needs at least one other name
			// for the loop to stop.
			while(_selectedAnimation == GUN_FINGERS_ANIM || _selectedAnimation == PUMP_FIST_ANIM || _selectedAnimation == SANDWICH_ANIM)
			{
				_currentAnimationIndex++;
				_selectedAnimation = animationsName[_currentAnimationIndex % animationsName.Length];
			}
		}
		
		// waitTimes uses the same modulo as animationsName, so it needs at least as many entries;
		// the index is read before the increment, so the time matches the chosen clip.
		_waitTime = waitTimes[_currentAnimationIndex % animationsName.Length];
		_currentAnimationIndex++;
		
		_didFinishScreen = false;
		
		if(_selectedAnimation == SPORTS_DRINK_ANIM)
		{
			HandleBottleScene();
		}
		
		foreach(Animation animation in animations)
		{
			if(animation.GetClip(_selectedAnimation))
			{
				animation.Play(_selectedAnimation);
			}
			else
			{
				animation.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public override void Update()
	{
		if(!_didFinishScreen)
		{
			// A tap ends the scene at once; the return skips base.Update for that frame.
			if(Input.GetMouseButtonDown(0))
			{		
				OnAnimationEnded();
				_didFinishScreen = true;
				return;
			}
			
			// Example: with a wait of 4.5 and a start at 10, the scene ends once Time.time passes
			// 14.5.
			if(_waitTime + _initialTime < Time.time)
			{
				OnAnimationEnded();
				_didFinishScreen = true;			
			}
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Counts FixedUpdate calls, not seconds: the drink sound fires on the 100th step and the towel
	/// sound on the 60th, which is 2 s and 1.2 s at a 0.02 s fixed step.
	/// </summary>
	public void FixedUpdate()
	{
        if (_selectedAnimation == SPORTS_DRINK_ANIM)
        {
            if (_canCountDrinkTimer)
            {
                _drinkTimer++;
                // Counting stops after the sound fires, so it plays once per showing until
                // resetTimersInfo re-arms it.
                if (_drinkTimer == DRINK_TIME)
                {
                    _canPlayDrinkSFX = true;
                    _drinkTimer = 0;
                    _canCountDrinkTimer = false;
                }
            }

            if (_canPlayDrinkSFX)
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.DRINK);
                _canPlayDrinkSFX = false;
            }
        }
        else if (_selectedAnimation == TOWEL_ANIM)
        {
            if (_canCountTowelTimer)
            {
                _towelTimer++;
                if (_towelTimer == TOWEL_TIME)
                {
                    _canPlayTowelSFX = true;
                    _towelTimer = 0;
                    _canCountTowelTimer = false;
                }
            }

            if (_canPlayTowelSFX)
            {
                BELVONIASoundManager.Instance.PlaySFX(Definitions.TOWEL);
                _canPlayTowelSFX = false;
            }
        }
	}
	
	public void OnAnimationEnded()
	{
		RegularGameplayManager.Singleton.StartBearReturnScene();
	}
	
	public override void Exit()
	{
		base.Exit();
		// Re-arms the sound counters for the next showing.
		resetTimersInfo();
	}
	
	private void resetTimersInfo()
	{
		_canPlayTowelSFX = false;
        _canPlayDrinkSFX = false;
        _towelTimer = 0;
        _drinkTimer = 0;
        _canCountTowelTimer = true;
        _canCountDrinkTimer = true;
	}

    private void HandleBottleScene()
    {
		// Colours alternate blue, then green, across showings through a static index, and the
		// penguin bottle copies the bear bottle's colour.
		bearBottle.renderer.material.color = ColorArray[_currentBottleColorIndex];
		penguinBottle.renderer.material.color = bearBottle.renderer.material.color;
		
		_currentBottleColorIndex = (_currentBottleColorIndex +1) % AMOUNT_OF_COLORS;
    }
}
