using UnityEngine;

/// <summary>
/// Base of every menu screen. MenuManager instantiates the screen prefab, sets MenuController and
/// calls Enter, polls IntroSceneEnded and then calls EnterIdleMode. To leave, it calls
/// PlayOutroScene, polls OutroSceneEnded and calls Exit, which destroys the screen. Intro, idle and
/// outro are labels of the screen's BELVONIAAnimatedSprite; a screen without one of those labels
/// counts that scene as already ended.
/// </summary>
public class PolarBowlerMenuScreen : MonoBehaviour
{
	private const string CLONE_SUFFIX = "(Clone)";
	protected const string INTRO_LABEL = "intro";
	protected const string IDLE_LABEL = "idle";
	protected const string OUTRO_LABEL = "outro";

	/// <summary>
	/// Static, so the cheat stays on or off across screens. Set from the options screen.
	/// </summary>
	public static bool _cheatEnable = false;

	protected MenuManager _menuController;

	private BELVONIAAnimatedSprite _animatedSprite;
	private bool _introPlaying;
	private bool _outroPlaying;
	private bool _waitingForIdleMode;

	public MenuManager MenuController
	{
		get { return _menuController; }
		set { _menuController = value; }
	}

	public BELVONIAAnimatedSprite AnimatedSprite
	{
		get
		{
			if(!_animatedSprite)
			{
				_animatedSprite = GetComponent<BELVONIAAnimatedSprite>();
			}
			return _animatedSprite;
		}
	}

	/// <summary>
	/// Start runs after Enter, so the screen's set-up in Initialize sees the screen already entered.
	/// </summary>
	public virtual void Start()
	{
		Initialize();
	}

	/// <summary>
	/// A screen that entered itself, without a menu manager, goes idle on its own once its intro ends.
	/// </summary>
	public virtual void Update()
	{
		if(_waitingForIdleMode && !_menuController && IntroSceneEnded())
		{
			_waitingForIdleMode = false;
			EnterIdleMode();
		}
	}

	/// <summary>
	/// Set-up hook of each screen: buttons, texts and state. Called from Start.
	/// </summary>
	public virtual void Initialize()
	{
	}

	public void Enter()
	{
		// The copy made by Instantiate is named "<prefab>(Clone)"; MenuManager compares the
		// current screen's name with the prefab's name.
		if(name.EndsWith(CLONE_SUFFIX))
		{
			name = name.Substring(0, name.Length - CLONE_SUFFIX.Length);
		}
		_outroPlaying = false;
		_introPlaying = PlayLabel(INTRO_LABEL);
		_waitingForIdleMode = true;
	}

	public bool IntroSceneEnded()
	{
		return !_introPlaying || SceneEnded(INTRO_LABEL);
	}

	public virtual void EnterIdleMode()
	{
		_introPlaying = false;
		PlayLabel(IDLE_LABEL);
	}

	public void PlayOutroScene()
	{
		_introPlaying = false;
		_outroPlaying = PlayLabel(OUTRO_LABEL);
	}

	/// <summary>
	/// True at once when the screen has no outro, or never started it.
	/// </summary>
	public bool OutroSceneEnded()
	{
		return !_outroPlaying || SceneEnded(OUTRO_LABEL);
	}

	public virtual void Exit()
	{
		Destroy(gameObject);
	}

	protected virtual void OnButtonPressed(FPLUIAnimatedButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
	}

	protected void ResetGame()
	{
		RegularGameplayManager.Singleton.ResetGameState();
		// The bowler, left where the last throw ended, starts again with a fresh rig.
		GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>().Restart();
	}

	/// <summary>
	/// Puts the game camera behind the bear, where a shot starts.
	/// </summary>
	protected void GotoBearCameraPosition()
	{
		GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>().UpdateStartCameraPosition();
	}

	/// <summary>
	/// Leaves a game for the main menu: the match is reset, the camera returns to the menu path and
	/// the scoreboard is rewound and hidden.
	/// </summary>
	protected void ReturnToMainMenu()
	{
		_menuController.Goto(MenuManager.Screens.MAIN_MENU);
		ResetGame();
		GameObject gameCamera = GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA);
		gameCamera.GetComponent<FollowBall>().StopFollow();
		gameCamera.GetComponent<SinglePath>().AddNewPoint();
		gameCamera.GetComponent<SinglePath>().ReturnToMainPath();
		ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0);
		ScoreboardManager.Singleton.DisableScoreBoard();
		ScoreboardManager.Singleton.DisablePlayerName();
		RegularGameplayManager.Singleton.IsGameStarted = false;
	}

	private bool PlayLabel(string label)
	{
		if(AnimatedSprite && AnimatedSprite.Labels.ContainsKey(label))
		{
			AnimatedSprite.GotoAndPlay(label);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A scene ends when the sprite stops or moves on past the scene's label.
	/// </summary>
	private bool SceneEnded(string label)
	{
		return !AnimatedSprite.IsPlaying || AnimatedSprite.GetCurrentLabel() != label;
	}
}
