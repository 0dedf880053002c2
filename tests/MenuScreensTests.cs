/*
 * Drives MenuManager, HudControlsScreen and BumperManager through the test engine's frame loop.
 * The first test builds screen prefabs whose timeline has intro, idle and outro labels and lets
 * the manager open the main menu. It then switches to options and expects the old screen to play
 * its outro, be destroyed, and leave the new screen in its intro. The second test checks that
 * steering follows the tilt only while TILT is chosen and the controls are active. The third asks
 * only that a bumper button runs three frames in the gutter without exceptions.
 */
using UnityEngine;
using Xunit;

public class MenuScreensTests
{
	/// <summary>A screen prefab whose timeline has an intro, an idle and an outro of a few frames each.</summary>
	static PolarBowlerMenuScreen ScreenPrefab(string name)
	{
		GameObject prefab = Engine.NewPrefab(name);
		BELVONIAAnimatedSprite timeline = prefab.AddComponent<BELVONIAAnimatedSprite>();
		timeline.AddLabel("intro", 1, BELVONIAAnimatedSprite.LabelEndAction.Stop);
		timeline.AddLabel("idle", 6, BELVONIAAnimatedSprite.LabelEndAction.Stop);
		timeline.AddLabel("outro", 7, BELVONIAAnimatedSprite.LabelEndAction.Stop);
		timeline.TotalFrames = 12;
		return prefab.AddComponent<PolarBowlerMenuScreen>();
	}

	static PolarBowlerMenuScreen Current()
	{
		// Finds whichever menu screen is live; after the switch the old one is destroyed, so this
		// returns the options screen.
		return (PolarBowlerMenuScreen)Object.FindObjectOfType(typeof(PolarBowlerMenuScreen));
	}

	[Fact]
	public void ScreensPlayTheirIntroIdleAndOutroAndTheLeftOneIsDestroyed()
	{
		using (new EngineTestScope())
		{
			// saveScreen is static and outlives the scope, so it is set before the manager's first
			// frame to open the main menu, and put back at the end.
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
			MenuManager menu = new GameObject("pb_menu_manager_pf").AddComponent<MenuManager>();
			// The array is indexed by the Screens enum and sized to its last value; slots left
			// null are screens this test never opens.
			menu.screens = new PolarBowlerMenuScreen[(int)MenuManager.Screens.GAME_CENTER_SCREEN + 1];
			menu.screens[(int)MenuManager.Screens.MAIN_MENU] = ScreenPrefab("pb_main_menu_animation");
			menu.screens[(int)MenuManager.Screens.OPTIONS] = ScreenPrefab("pb_options_animation");
			Engine.RunFrame();

			PolarBowlerMenuScreen mainMenu = Current();
			Assert.Equal("pb_main_menu_animation", mainMenu.name);
			Assert.Same(menu, mainMenu.MenuController);
			Assert.Equal("intro", mainMenu.AnimatedSprite.GetCurrentLabel());
			// The assert fails if idle is not reached within the bound of 50.
			Assert.True(EngineTestScope.RunUntil(() => mainMenu.AnimatedSprite.GetCurrentLabel() == "idle", 50));

			menu.Goto(MenuManager.Screens.OPTIONS);
			Engine.RunFrame();
			Assert.Equal("outro", mainMenu.AnimatedSprite.GetCurrentLabel());
			// A destroyed Unity object compares equal to null, so !mainMenu turns true once the
			// outro has ended and the screen is gone.
			Assert.True(EngineTestScope.RunUntil(() => !mainMenu, 50));
			Assert.Equal("pb_options_animation", Current().name);
			Assert.Equal("intro", Current().AnimatedSprite.GetCurrentLabel());
			Assert.Empty(Engine.Exceptions);
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;   // the menu starts there in the next game
		}
	}

	[Fact]
	public void TheHudForwardsSteeringToTheChosenScheme()
	{
		using (new EngineTestScope())
		{
			GameObject screen = new GameObject("hud");
			HudControlsScreen hud = screen.AddComponent<HudControlsScreen>();
			// The screen object is inactive, so its own frame callbacks do not run; the controls
			// come on only through ActivateControls.
			screen.SetActive(false);
			hud.tapControl = new GameObject("tap").AddComponent<TapControl>();
			hud.tiltControl = new GameObject("tilt").AddComponent<TiltControl>();
			hud.slider = new GameObject("slider").AddComponent<Slider>();
			// selectedControl is static; the finally block returns it to TAP so later tests start
			// from the same scheme.
			HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.TILT;
			try
			{
				hud.ActivateControls();
				// A strong left tilt (x = -2) held for a second; the steering product is then
				// expected to be exactly minus TILT_STEER_POWER.
				Input.acceleration = new Vector3(-2f, 0f, 0f);
				Engine.RunSeconds(1f);
				Assert.True(hud.IsSteeringLeft());
				Assert.False(hud.IsSteeringRight());
				Assert.Equal(-TiltControl.TILT_STEER_POWER, hud.GetOrientation() * hud.GetMultiplier());
				Assert.Equal(hud.bearAngleRotation, hud.GetBearAngleRotation());

				// Another scheme chosen: the tilt no longer steers.
				HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.TAP;
				// The acceleration is unchanged, yet with TAP chosen the hud no longer reports it.
				Assert.False(hud.IsSteeringLeft());
				HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.TILT;
				// After DeactivateControls a right tilt held for a second must not read as
				// steering right, even with TILT chosen again.
				hud.DeactivateControls();
				Input.acceleration = new Vector3(2f, 0f, 0f);
				Engine.RunSeconds(1f);
				Assert.False(hud.IsSteeringRight());
			}
			finally
			{
				HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.TAP;
			}
		}
	}

	[Fact]
	public void ABumperButtonWithNoCheckboxesKeepsRunningOnceTheBearIsInTheGutter()
	{
		using (new EngineTestScope())
		{
			GameObject bear = new GameObject("bear");
			bear.tag = Definitions.PLAYER_TAG;
			RegularCharacter character = bear.AddComponent<RegularCharacter>();
			character.enabled = false;
			// The character is disabled and already in the gutter, so BumperManager meets that
			// state on its first frames; the test asks only that three frames run with no
			// exception.
			character.isInGutter = true;
			GameObject button = new GameObject("bumperButton");
			button.AddComponent<BELVONIAAnimatedSprite>();
			BumperManager bumpers = button.AddComponent<BumperManager>();
			bumpers.bumperButton = button.AddComponent<FPLUIButton>();
			Engine.RunFrames(3);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
