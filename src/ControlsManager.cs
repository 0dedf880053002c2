/*
 * Keeps the tap or slide control choice in step across the check boxes, the gameplay manager's
 * alt-control flag and the saved player prefs. The first Update selects the box that matches
 * HudControlsScreen.selectedControl. A tap always sets the alt flag, true for slide. It plays the
 * click, switches the scheme and saves the steer power and scheme index only when the choice
 * actually changes.
 */
using UnityEngine;

public class ControlsManager: MonoBehaviour 
{
	public FPLUICheckBox sliderButton;
	public FPLUICheckBox tapButton;
	public FPLUICheckBoxGroup checkBoxController;
	/// <summary>
	/// Defers the check-box sync to the first Update and runs it once.
	/// </summary>
	private bool _loadState = true;

	// Use this for initialization
	void Start()
	{
		tapButton.OnTap += ActivateTapControl;
		sliderButton.OnTap += ActivateSliderControl;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//It only loas once the checkbox selected
		if(_loadState)
		{
			LoadControlSelected();
			_loadState = false;
		}
	}
	
	//**********************************
	//Event methods
	//**********************************
	
	private void LoadControlSelected()
	{
		// Any scheme other than SLIDE selects the tap box.
		if (HudControlsScreen.selectedControl == HudControlsScreen.ControlsScheme.SLIDE)
		{
			checkBoxController.SelectedCheckBox = sliderButton;
			RegularGameplayManager.Singleton.IsAltControlActive = true;
		}
		else
		{
			checkBoxController.SelectedCheckBox = tapButton;
			RegularGameplayManager.Singleton.IsAltControlActive = false;
		}
	}
	
	
	public void ActivateTapControl(FPLUITap sender)
	{
		RegularGameplayManager.Singleton.IsAltControlActive = false;
		if (HudControlsScreen.selectedControl == HudControlsScreen.ControlsScheme.SLIDE)
		{
			BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);

			HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.TAP;
			PlayerPrefsKeys.SaveFloat(PlayerPrefsKeys.TAP_STEER_POWER_KEY, TapControl.TAP_STEER_POWER);
			// The scheme is stored as its integer enum value.
			PlayerPrefsKeys.SaveInt(PlayerPrefsKeys.SELECTED_CONTROL_KEY, (int)HudControlsScreen.selectedControl);
		}
	}
	
	public void ActivateSliderControl(FPLUITap sender)
	{
		RegularGameplayManager.Singleton.IsAltControlActive = true;
		if (HudControlsScreen.selectedControl == HudControlsScreen.ControlsScheme.TAP)
		{
			BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
			HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.SLIDE;
			PlayerPrefsKeys.SaveFloat(PlayerPrefsKeys.SLIDE_STEER_POWER_KEY, Slider.SLIDE_STEER_POWER);
			PlayerPrefsKeys.SaveInt(PlayerPrefsKeys.SELECTED_CONTROL_KEY, (int)HudControlsScreen.selectedControl);
		}
	}
}
