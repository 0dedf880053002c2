using UnityEngine;

/// <summary>
/// Count-up of a score label: AddValue adds a value to the number shown by the BELVONIAText beside
/// it, counting up over duration seconds. A count-up started with flagAnimationEnd sets
/// AnimationEnded when it finishes; the caller resets it.
/// </summary>
[RequireComponent(typeof(BELVONIAText))]
public class TextScroller : MonoBehaviour
{
	public float duration = 1.5f;

	private bool _animationEnded;
	private BELVONIAText _text;
	private float _fromValue;
	private float _toValue;
	private float _elapsed;
	private bool _isScrolling;
	private bool _flagAnimationEnd;

	public bool AnimationEnded
	{
		get { return _animationEnded; }
		set { _animationEnded = value; }
	}

	public void AddValue(float pValue, bool pFlagAnimationEnd)
	{
		_text = GetComponent<BELVONIAText>();
		// A label that shows no number counts from zero.
		float current;
		if(!float.TryParse(_text.Text, out current))
		{
			current = 0;
		}
		_fromValue = current;
		_toValue = current + pValue;
		_elapsed = 0;
		_flagAnimationEnd = pFlagAnimationEnd;
		_isScrolling = true;
	}

	void Update()
	{
		if(_isScrolling)
		{
			_elapsed += Time.deltaTime;
			float progress = duration > 0 ? Mathf.Clamp(_elapsed / duration, 0f, 1f) : 1f;
			_text.Text = ((int)Mathf.Round(Mathf.Lerp(_fromValue, _toValue, progress))).ToString();
			if(progress >= 1f)
			{
				_isScrolling = false;
				if(_flagAnimationEnd)
				{
					_animationEnded = true;
				}
			}
		}
	}
}
