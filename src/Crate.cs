using UnityEngine;

/// <summary>
/// The crate opened with three taps on the crates screen.
/// </summary>
public class Crate : MonoBehaviour
{
	public Animation craterAnimation;   /**< Clips 1Tap_anim, 2Tap_anim and 3Tap_anim */
	public GameObject destroyEffect;    /**< Shown when the crate breaks */
	public Renderer prizeAnimation;     /**< Shows the prize's texture */
	public Transform prizeContainer;    /**< Flies the prize out of the crate */
}
