using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bear on its tube that the character drives. It plays the bear's clips, named after the
/// BEAR_ANIMATION values, on bearAnimation, and shows its effects by switching their objects on and
/// off. Every effect object is optional.
/// </summary>
public class BearTube : MonoBehaviour
{
	public enum BEAR_ANIMATION
	{
		IDLE,
		STEER_LEFT,
		STEER_RIGHT,
		COVER_EYES,
		SCOOCH_BACK,
		HANDS_UP,
		EARS_DOWN,
		BALLOON_POP,
	}

	public Animation bearAnimation;         /**< The bear's clips, and the boost lead-in clips */
	public Transform regularTube;           /**< The tube that the inflate boost scales */
	public Renderer bearRenderer;           /**< Shows the current player's texture */

	public GameObject traceEffect;          /**< Trace left on the lane while the bear slides */
	public GameObject trailEffect;          /**< Trail behind the tube, on until the gutter */
	public GameObject shadowEffect;
	public GameObject splashEffect;         /**< Splash while in the gutter */
	public GameObject velocityEffect;       /**< Speed lines after the launch */
	public GameObject opaqueEffect;         /**< Darkening near the end of the lane */
	public GameObject jetBoostEffect;
	public GameObject balloonPopEffect;
	public GameObject snowBallThrowEffect;
	public GameObject collectEffect;        /**< Shown when a crate is picked up */

	public float oneShotEffectTime = 1f;    /**< Seconds the balloon, snowball and collect effects stay on */
	public float rotateBackTime = 0.3f;     /**< Seconds RotateTo takes */
	public float inflateTime = 0.3f;        /**< Seconds Inflate and Deinflate take */

	private string _currentClip;
	private float _kinematicEndTime;
	private Dictionary<GameObject, float> _effectEndTimes = new Dictionary<GameObject, float>();

	private bool _rotatingBack;
	private float _rotateElapsed;
	private Quaternion _rotateFrom;
	private Quaternion _rotateTo;

	private bool _scaling;
	private float _scaleElapsed;
	private Vector3 _scaleFrom;
	private Vector3 _scaleTo;

	void Update()
	{
		foreach (KeyValuePair<GameObject, float> effect in new List<KeyValuePair<GameObject, float>>(_effectEndTimes))
		{
			if (effect.Value <= Time.time)
			{
				_effectEndTimes.Remove(effect.Key);
				SwitchEffect(effect.Key, false);
			}
		}

		if (_rotatingBack)
		{
			_rotateElapsed += Time.deltaTime;
			float t = Progress(_rotateElapsed, rotateBackTime);
			transform.rotation = Quaternion.Slerp(_rotateFrom, _rotateTo, t);
			_rotatingBack = t < 1f;
		}

		if (_scaling)
		{
			_scaleElapsed += Time.deltaTime;
			float t = Progress(_scaleElapsed, inflateTime);
			regularTube.localScale = Vector3.Lerp(_scaleFrom, _scaleTo, t);
			_scaling = t < 1f;
		}
	}

	private float Progress(float elapsed, float duration)
	{
		return duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
	}

	/// <summary>
	/// Plays the clip of the state unless it is already the current one. While a boost lead-in
	/// plays (PlayKinematicAnimation) the state is not shown.
	/// </summary>
	public void ChangeAnimation(BEAR_ANIMATION animation)
	{
		if (Time.time < _kinematicEndTime)
		{
			return;
		}

		string clipName = animation.ToString();
		if (clipName != _currentClip)
		{
			_currentClip = clipName;
			bearAnimation.CrossFade(clipName);
		}
	}

	/// <summary>
	/// Plays a boost's lead-in clip and keeps it for the given seconds.
	/// </summary>
	public void PlayKinematicAnimation(string animationName, float duration)
	{
		_currentClip = animationName;
		_kinematicEndTime = Time.time + duration;
		bearAnimation.CrossFade(animationName);
	}

	/// <summary>
	/// Turns the bear to the given rotation over rotateBackTime; IsDoneRotatingBack tells when it
	/// is there.
	/// </summary>
	public void RotateTo(Vector3 eulerAngles)
	{
		_rotateFrom = transform.rotation;
		_rotateTo = Quaternion.Euler(eulerAngles);
		_rotateElapsed = 0f;
		_rotatingBack = true;
	}

	public bool IsDoneRotatingBack()
	{
		return !_rotatingBack;
	}

	public void Inflate(Vector3 targetScale)
	{
		ScaleTube(targetScale);
	}

	public void Deinflate(Vector3 originalScale)
	{
		ScaleTube(originalScale);
	}

	private void ScaleTube(Vector3 scale)
	{
		_scaleFrom = regularTube.localScale;
		_scaleTo = scale;
		_scaleElapsed = 0f;
		_scaling = true;
	}

	public void ChangePlayerTexture(Texture playerTexture)
	{
		bearRenderer.material.mainTexture = playerTexture;
	}

	/// <summary>
	/// Hides every renderer of the bear, its effects too.
	/// </summary>
	public void HideCurrentBear()
	{
		MenuManager.SetVisible(gameObject, false);
	}

	public void StartTraceAnimation()
	{
		SwitchEffect(traceEffect, true);
	}

	public void StopTraceAnimation()
	{
		SwitchEffect(traceEffect, false);
	}

	public void StopTrailAnimation()
	{
		SwitchEffect(trailEffect, false);
	}

	public void HideShadowEffect()
	{
		SwitchEffect(shadowEffect, false);
	}

	public void SwitchSplashEffect(bool on)
	{
		SwitchEffect(splashEffect, on);
	}

	public void SwitchVelocityEffect(bool on)
	{
		SwitchEffect(velocityEffect, on);
	}

	public void StartOpaqueAnimation()
	{
		SwitchEffect(opaqueEffect, true);
	}

	public void StopOpaqueAnimation()
	{
		SwitchEffect(opaqueEffect, false);
	}

	public void StartJetBoostAnimation()
	{
		SwitchEffect(jetBoostEffect, true);
	}

	public void StoptJetBoostAnimation()
	{
		SwitchEffect(jetBoostEffect, false);
	}

	/// <summary>
	/// Plays the BALLOON_POP clip and shows the balloon for oneShotEffectTime.
	/// </summary>
	public void StartBalloonPopAnimation()
	{
		PlayKinematicAnimation(BEAR_ANIMATION.BALLOON_POP.ToString(), oneShotEffectTime);
		ShowForAWhile(balloonPopEffect);
	}

	public void StartSnowBallThrowAnimation()
	{
		ShowForAWhile(snowBallThrowEffect);
	}

	public void PlayCollectAnimation()
	{
		ShowForAWhile(collectEffect);
	}

	private void ShowForAWhile(GameObject effect)
	{
		if (effect)
		{
			SwitchEffect(effect, true);
			_effectEndTimes[effect] = Time.time + oneShotEffectTime;
		}
	}

	private void SwitchEffect(GameObject effect, bool on)
	{
		if (effect)
		{
			effect.SetActive(on);
		}
	}
}
