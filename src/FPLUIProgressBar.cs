using System;
using UnityEngine;

/**
 * <summary>
 * Class used to display a progress bar
 * </summary>
 */
[ExecuteInEditMode()]
public class FPLUIProgressBar : MonoBehaviour {

	/** 
	 * <summary>
	 * How much progress has been made in a progress bar
	 * </summary>
	 */
	[SerializeField]
	protected float progress = 0.0f;
	
	/**
	 * <summary>
	 * The animated sprite used to mark the progress
	 * </summary>
	 */
	[SerializeField]
	protected BELVONIAAnimatedSprite _animatedSprite;

	/** 
	 * <summary>
	 * How much progress has been made in a progress bar
	 * </summary>
	 */
	public float Progress {
		get {
			return progress;
		}
		set {
			// Out-of-range values are clamped; with 10 frames, 0.35 shows frame 3, and 1.0 asks
			// for frame 10.
			value = Mathf.Clamp(value, 0, 1.0f);
			progress = value;
			_animatedSprite.GotoAndStop((int)(_animatedSprite.TotalFrames*value), true);
		}
	}
	
	/**
	 * <summary>
	 * Called when the progress bar is activated. Ensures that the correct animated sprite is set
	 * </summary>
	 */
	private void Awake() {
		if(_animatedSprite == null) {
			_animatedSprite = GetComponent<BELVONIAAnimatedSprite>();
			// This runs only when the sprite was found here, not when it was assigned in the
			// Inspector.
			_animatedSprite.resetAnimationWhenBecameVisible = false;
		}
	}
	
	/**
	 * <summary>
	 * Called after Awake() calls the set progress method 
	 * </summary>
	 */
	private void Start() {
		// Reapplies the serialized value so the sprite frame matches the Inspector value.
		Progress = progress;
	}
}
