/*
 * Options menu with two sliders that write music and general sound volume to the sound manager
 * every frame. Its buttons open the controls or info screens, set a shared cheat flag, or go back.
 * When a game is in progress, Start sets time scale to zero, and back and info lead to the pause
 * and in-game info screens instead of their main-menu versions.
 */
using UnityEngine;

public class OptionsMenuScreen : PolarBowlerMenuScreen
{
    public BELVONIAAnimatedSprite scene;

    public FPLUIButton backButton;
    public FPLUIButton controlsButton;
    public FPLUIButton infoButton;
    public FPLUIButton cheatOnButton;
    public FPLUIButton cheatOffButton;
    public FPLUIButton resetGameCenter;
    public FPLUIButton restorePurchasesButton;

    public BumperManager _bumperController;

    public FPLUISlider musicSlider;
    public FPLUISlider sfxSlider;
    public GameObject BGMusicManager;
    private BELVONIASoundGroup _groupSFX;

    private GameObject updateMessage;
    /// <summary>
    /// Keeps the Escape shortcut inactive until Start has finished wiring buttons and reading
    /// volumes.
    /// </summary>
    private bool _startFinished = false;    

    public override void Start ()
    {
        base.Start();
        CreateButtons();

        if (RegularGameplayManager.Singleton.IsGameStarted)
        {
            // A time scale of zero halts time-scaled movement and physics, freezing the running
            // game while options are open.
            Time.timeScale = 0.0f;
        }

        // Sliders are loaded from the current volumes so Update's writes start from the existing
        // settings instead of resetting them.
        musicSlider.ScrollPercentage = BELVONIASoundManager.Instance.MusicVolume;
        sfxSlider.ScrollPercentage = BELVONIASoundManager.Instance.GeneralVolume;

        _startFinished = true;
    }

    /// <summary>
    /// The back button is required; the others are subscribed only when assigned, using Unity's
    /// object-to-bool test.
    /// </summary>
    private void CreateButtons()
    {
        backButton.OnClick += LoadMainMenuScreen;

        if (infoButton)
        {
            infoButton.OnClick += ShowInfoScreen;
        }

        if (controlsButton)
        {
            controlsButton.OnClick += LoadControlsScene;
        }

        if (cheatOffButton)
        {
            cheatOffButton.OnClick += DeactivateCheat;
        }

        if (cheatOnButton)
        {
            cheatOnButton.OnClick += ActivateCheat;
        }

        if(restorePurchasesButton)
        {
            // The restore-purchases button is hidden, and no click handler is attached.
            restorePurchasesButton.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Volumes are copied from the sliders on every frame, so a slider change takes effect
    /// immediately.
    /// </summary>
    public override void Update()
    {
        float musicVol = musicSlider.ScrollPercentage;
        BELVONIASoundManager.Instance.MusicVolume = musicVol;

        float sfxVol = sfxSlider.ScrollPercentage;
        BELVONIASoundManager.Instance.GeneralVolume = sfxVol;

        // Escape acts as the back button only while that button is active, enabled and not
        // disabled.
        if(_startFinished && Input.GetKeyUp(KeyCode.Escape) && backButton.gameObject.active && backButton.enabled && !backButton.IsDisable)
        {
                LoadMainMenuScreen(backButton);
        }
    }

    private void LoadMainMenuScreen(FPLUIButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);

        if (RegularGameplayManager.Singleton.IsGameStarted)
        {
            _menuController.Goto(MenuManager.Screens.PAUSE);
        }
        else
        {
            _menuController.Goto(MenuManager.Screens.MAIN_MENU);
            // Bumper state is updated only when leaving to the main menu and only if the bumper
            // controller reports that it needs activation.
            if (_bumperController.NeedActivateBumpers)
            {
                _bumperController.UpdateBumperState();
            }
        }
    }

    private void LoadControlsScene(FPLUIButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        _menuController.Goto(MenuManager.Screens.CONTROL_SELECTION);
    }

    private void ShowInfoScreen(FPLUIButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);

        if (RegularGameplayManager.Singleton.IsGameStarted)
        {
            _menuController.Goto(MenuManager.Screens.INFO_INGAME_SCREEN);
        }
        else
        {
            _menuController.Goto(MenuManager.Screens.INFO_SCREEN);
        }
    }

    private void ActivateCheat(FPLUIButton sender)
    {
        // A static flag on the base menu screen class, so its value is shared by every screen.
        PolarBowlerMenuScreen._cheatEnable = true;
    }

    private void DeactivateCheat(FPLUIButton sender)
    {
        PolarBowlerMenuScreen._cheatEnable = false;
    }

    private void RestorePurchases(FPLUIButton sender)
    {
    }
}
