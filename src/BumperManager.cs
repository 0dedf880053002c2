/*
 * Raises and lowers the lane bumpers, and keeps the on/off check boxes and the bumper button
 * animation in step with static flags that outlive a level load. Start finds the player character,
 * hooks the tap handlers, looks up the tagged collider and animation objects and sets the
 * colliders to match isBumpersOn. The first Update selects the check box that matches the stored
 * tab state. ShowBumpers and HideBumpers only record a pending request. UpdateBumperState does the
 * actual raise or lower, flips isBumpersOn and clears that request.
 */
using UnityEngine;

public class BumperManager: MonoBehaviour {

    public FPLUICheckBox bumpersOn, bumpersOff;
	public FPLUICheckBoxGroup checkBoxController;
	public FPLUIButton bumperButton;
	/// <summary>
	/// Static, so the last choice carries over when the component is created again for a new level;
	/// Start uses it to set the colliders and Update uses it to pick the check box.
	/// </summary>
	public static bool isBumpersOn = false;
	/// <summary>
	/// Set by ShowBumpers and HideBumpers to mark a requested change and cleared at the end of
	/// UpdateBumperState; the NeedActivateBumpers property exposes it.
	/// </summary>
	public static bool _needActivateBumpers = false;
	/// <summary>
	/// Tracks the tab separately from isBumpersOn: tapping "on" sets this before the bumpers
	/// actually rise, so the check box can show the request while the bumpers are still down.
	/// </summary>
	public static bool _bumpersOnTabIsActive = false;
	public  GameObject bumpersEffect;
		
	const string BUMPER_UP_ANIM_NAME = "10pin_bumpersup_anim";
	const string BUMPERS_ON_ANIM_NAME = "bumpers_on";
	const string BUMPERS_OFF_ANIM_NAME = "bumpers_off";
	
	/// <summary>
	/// True only until the first Update, so the check-box sync runs once.
	/// </summary>
	private bool _loadState = true;
	private GameObject _bumpers;
	private GameObject _bumpersAnimation;
	private RegularCharacter _regularChar;
	
	public bool NeedActivateBumpers
	{
		get { return _needActivateBumpers; }
		set { _needActivateBumpers = value; }
	}
	
    void Start()
    {	
		// An object with the player tag and a RegularCharacter must exist here; Update reads its
		// gutter flag.
		_regularChar = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<RegularCharacter>();
		
        // When no check boxes are assigned, the tagged objects are not looked up here and the
        // colliders are left as the scene has them.
        if(bumpersOn)
        {
            if(bumpersOn != null)
            {
                bumpersOn.OnTap += ShowBumpers;
                bumpersOff.OnTap += HideBumpers;
            }
			
			
			_bumpers = GameObject.FindGameObjectWithTag(Definitions.BUMPERS_COLLIDER_TAG);
			_bumpersAnimation = GameObject.FindGameObjectWithTag(Definitions.BUMPERS_ANIMATION_TAG);
			
			ActivateBumperColliders(isBumpersOn);
        }
		
		if(bumperButton != null)
		{
			bumperButton.OnTap += BumpersButtonTapEvent;
           
			//If selected a tab is selected, the animation will play
			if(_bumpersOnTabIsActive)
				bumperButton.GetComponent<BELVONIAAnimatedSprite>().GotoAndPlay(BUMPERS_ON_ANIM_NAME);
			else
				bumperButton.GetComponent<BELVONIAAnimatedSprite>().GotoAndPlay(BUMPERS_OFF_ANIM_NAME);
		}
    }

    void Update()
    {
		if(_loadState)
		{
			if(isBumpersOn)
			{
				// With the bumpers up, the "on" box is selected only if the tab flag agrees;
				// otherwise the selection is left as it is. The effect is spawned on every load
				// with the bumpers up.
				if(checkBoxController && _bumpersOnTabIsActive)
					checkBoxController.SelectedCheckBox = bumpersOn;
					
                if(bumpersEffect)
            	    Instantiate(bumpersEffect);
            }
			else
			{
	            if(checkBoxController)
	            {
		            if (_bumpersOnTabIsActive)
						checkBoxController.SelectedCheckBox = bumpersOn;
					else		
						checkBoxController.SelectedCheckBox = bumpersOff;
		        }
		    }
            _loadState = false;
        }

		// Once the character is in the gutter, both boxes are disabled; nothing in this class
		// enables them again.
		if(bumpersOn && _regularChar != null && _regularChar.isInGutter)
		{
			bumpersOff.IsDisable = true;
			bumpersOn.IsDisable = true;
		}
    }

    public void ShowBumpers(FPLUITap sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        // A tap on "on" while the bumpers are already up does nothing; otherwise it only queues
        // the change.
        if(!isBumpersOn)
		{
            _needActivateBumpers = true;
			RegularGameplayManager.Singleton.IsBumperAtive = true;
			_bumpersOnTabIsActive = true;
        }
    }

    public void HideBumpers(FPLUITap sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        if(isBumpersOn)
		{
            _needActivateBumpers = true;
			RegularGameplayManager.Singleton.IsBumperAtive = false;
			_bumpersOnTabIsActive = false;
		}
    }
	
	private void BumpersButtonTapEvent(FPLUITap sender)
	{
		UpdateBumperState();
	}
	
	/// <summary>
	/// Toggles to the opposite of isBumpersOn. The tagged objects are looked up again because a
	/// newly loaded level may have replaced them.
	/// </summary>
	public void UpdateBumperState()
	{
		//find the bumpers and the animations again when loading a new level
		_bumpers = GameObject.FindGameObjectWithTag(Definitions.BUMPERS_COLLIDER_TAG);
		_bumpersAnimation = GameObject.FindGameObjectWithTag(Definitions.BUMPERS_ANIMATION_TAG);
		
        if(!isBumpersOn)
        {
			if(_bumpersAnimation)
			{
				// Raising plays the clip forward from its first frame.
				_bumpersAnimation.animation[BUMPER_UP_ANIM_NAME].speed = 1;
				_bumpersAnimation.animation[BUMPER_UP_ANIM_NAME].time = 0;
				_bumpersAnimation.animation.Play(BUMPER_UP_ANIM_NAME);
			}
		 	if(bumpersEffect)
		 	    Instantiate(bumpersEffect);
		 	BELVONIASoundManager.Instance.PlaySFX(Definitions.BUMPER_UP);
		    isBumpersOn = true;
			ActivateBumperColliders(true);
 
			//When the bumpers are off, the color button show a 'on state'
			if(bumperButton != null)
			{
				bumperButton.GetComponent<BELVONIAAnimatedSprite>().GotoAndPlay(BUMPERS_ON_ANIM_NAME);
			}
			RegularGameplayManager.Singleton.IsBumperAtive = true;
			_bumpersOnTabIsActive = true;
        }
        else
        {
			if(_bumpersAnimation)
			{
				// Lowering reuses the raise clip backwards: a speed of -1 with the time set to the
				// clip length runs it from its end to its start.
				_bumpersAnimation.animation[BUMPER_UP_ANIM_NAME].speed = -1;
				_bumpersAnimation.animation[BUMPER_UP_ANIM_NAME].time = _bumpersAnimation.animation[BUMPER_UP_ANIM_NAME].length;
		        _bumpersAnimation.animation.Play(BUMPER_UP_ANIM_NAME);
			}

		 	BELVONIASoundManager.Instance.PlaySFX(Definitions.BUMPER_DOWN);
		    isBumpersOn = false;
			ActivateBumperColliders(false);
 
		   	//When the bumpers is down, the color update the state to 'off state'
			if(bumperButton != null)
			{
				bumperButton.GetComponent<BELVONIAAnimatedSprite>().GotoAndPlay(BUMPERS_OFF_ANIM_NAME);
			}
			RegularGameplayManager.Singleton.IsBumperAtive = false;
			_bumpersOnTabIsActive = false;
        }
		
		// The pending request is cleared whichever way the bumpers moved.
		_needActivateBumpers = false;
	}
	
	/// <summary>
	/// Enables or disables the collider on each direct child of the tagged bumper object, so
	/// _bumpers must have been found first.
	/// </summary>
	public void ActivateBumperColliders(bool pEnable)
	{
		foreach(Transform child in _bumpers.transform)
		{
			child.collider.enabled = pEnable;
		}
	}
}
