using UnityEngine;

/// <summary>
/// In-game screen: pause, bumper and boost buttons, and the steering scheme the player chose. Each
/// time the screen opens it hands itself to the bowler and readies the next shot (or, back from
/// the pause during a shot, turns the steering on again); the bowler asks it for the steering.
/// </summary>
public class HudControlsScreen : PolarBowlerMenuScreen
{
	public enum ControlsScheme
	{
		TAP,
		SLIDE,
		TILT
	}

	/// <summary>
	/// Saved under PlayerPrefsKeys.SELECTED_CONTROL_KEY; MenuManager loads it at start.
	/// </summary>
	public static ControlsScheme selectedControl = ControlsScheme.TAP;
	public static float pinCount = 0f;
	/// <summary>
	/// Shots a frame; the tenth frame's third shot is decided by the scoreboard.
	/// </summary>
	public static int numberShoots = 2;

	public FPLUIButton pauseButton;
	public GameObject bumperButton;
	public FPLUIButton boostButton;
	public BELVONIAText boostAmount;

	public Slider slider;
	public TapControl tapControl;
	public TiltControl tiltControl;

	/// <summary>
	/// Lean of the bear model, in degrees, at full steering.
	/// </summary>
	public float bearAngleRotation = 30f;

	private Character _character;

	private ControlScheme Controls
	{
		get
		{
			switch(selectedControl)
			{
			case ControlsScheme.SLIDE:
				return slider;
			case ControlsScheme.TILT:
				return tiltControl;
			default:
				return tapControl;
			}
		}
	}

	private ControlScheme[] Schemes
	{
		get { return new ControlScheme[] { slider, tapControl, tiltControl }; }
	}

	public override void Start()
	{
		base.Start();

		pauseButton.OnClick += OnPauseButtonPressed;
		boostButton.OnClick += OnBoostButtonPressed;

		// Only the chosen scheme is shown; the tap buttons show themselves while a shot runs.
		foreach(ControlScheme scheme in Schemes)
		{
			if(scheme)
			{
				scheme.SetVisible(scheme == Controls && scheme != tapControl);
			}
		}

		RegularGameplayManager.Singleton.IsGameStarted = true;
		ScoreboardManager.Singleton.EnableScoreBoard();
		ChangeBoost();

		_character = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
		_character.SetControls(this);

		if(_character.IsShoting())
		{
			// Back from the pause while the bear is rolling: steering goes on, no new shot.
			bumperButton.SetActiveRecursively(false);
			DisableBoostButton();
			ActivateControls();
		}
		else
		{
			if(Controls == slider)
			{
				slider.LogicButtonResetPosition = slider.logicButton.transform.position;
				slider.VisualButtonResetPosition = slider.visualButton.transform.position;
			}
			SearchPlayerPowerUps();
			_character.SetReadyToPlay(true);
		}
	}

	/// <summary>
	/// The bowler keeps this screen after it is gone, so the shot and the finger handlers of the
	/// schemes are released with it.
	/// </summary>
	void OnDestroy()
	{
		if(_character)
		{
			_character.SetReadyToPlay(false);
		}
		foreach(ControlScheme scheme in Schemes)
		{
			if(scheme)
			{
				scheme.DeactivateControls();
			}
		}
	}

	private void OnPauseButtonPressed(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_character.PauseGame();
		_menuController.Goto(MenuManager.Screens.PAUSE);
	}

	private void OnBoostButtonPressed(FPLUIButton sender)
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_menuController.Goto(MenuManager.Screens.BOOST_SELECT);
	}

	public float GetOrientation()
	{
		return Controls.GetOrientation();
	}

	public float GetMultiplier()
	{
		return Controls.GetMultiplier();
	}

	public float GetBasicMultiplier()
	{
		return Controls.GetBasicMultiplier();
	}

	public float GetCameraRotation()
	{
		return Controls.GetCameraRotation();
	}

	public bool IsSteeringLeft()
	{
		return Controls.IsSteeringLeft();
	}

	public bool IsSteeringRight()
	{
		return Controls.IsSteeringRight();
	}

	public float GetBearAngleRotation()
	{
		return bearAngleRotation * Mathf.Min(1f, GetBasicMultiplier());
	}

	public void ActivateControls()
	{
		Controls.ActivateControls();
	}

	public void DeactivateControls()
	{
		Controls.DeactivateControls();
	}

	/// <summary>
	/// True when the screen point is on none of the screen's buttons nor on the steering controls,
	/// so a drag started there belongs to the slingshot.
	/// </summary>
	public bool ValidateButtonPosition(Vector3 pScreenPosition)
	{
		foreach(FPLUITap button in gameObject.GetComponentsInChildren<FPLUITap>())
		{
			if(button.Sprite && button.Sprite.HitTest(pScreenPosition))
			{
				return false;
			}
		}
		foreach(BELVONIASprite sprite in Controls.gameObject.GetComponentsInChildren<BELVONIASprite>())
		{
			if(sprite.HitTest(pScreenPosition))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// No boost can be chosen once the shot is away.
	/// </summary>
	public void DisableBoostButton()
	{
		boostButton.IsDisable = true;
	}

	/// <summary>
	/// Hands the boost chosen on the boost screen to the steering schemes, whose power button fires it.
	/// A boost is spent by its use, so the throw gets its own copy of the boost manager's one.
	/// </summary>
	public void ChangeBoost()
	{
		Boost boost = BoostManager.Singleton.SelectedBoost;
		if(boost && boost == BoostManager.Singleton.GetBoost(boost.boostID))
		{
			boost = (Boost)Instantiate(boost);
			BoostManager.Singleton.SelectedBoost = boost;
		}
		foreach(ControlScheme scheme in Schemes)
		{
			if(scheme)
			{
				scheme.selectedBoost = boost;
			}
		}
	}

	/// <summary>
	/// The boost button, which opens the boost screen, shows only while the player owns boosts.
	/// </summary>
	public void SearchPlayerPowerUps()
	{
		Player player = RegularGameplayManager.Singleton.CurrentPlayer;
		bool hasBoosts = !player.HasEmptyBoostInventory();
		boostButton.gameObject.SetActiveRecursively(hasBoosts);
		boostButton.IsDisable = !hasBoosts;
		if(boostAmount)
		{
			boostAmount.Text = "x" + player.GetTotalAmountOfBoost();
		}
	}

	public void MoveToCurrentFrameScore(int pCurrentRound)
	{
		ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(pCurrentRound);
	}

	/// <summary>
	/// A frame has ended: it is counted for the end-of-game statistics of bumpers and controls.
	/// </summary>
	public void OnLevelEnded()
	{
		if(RegularGameplayManager.Singleton.IsBumperAtive)
		{
			RegularGameplayManager.Singleton.FramesWithBumperOn++;
		}
		if(RegularGameplayManager.Singleton.IsAltControlActive)
		{
			RegularGameplayManager.Singleton.FramesWithAltControl++;
		}
	}
}
