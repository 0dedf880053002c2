using UnityEngine;

/// <summary>
/// The spare or strike celebration (SPARE_SCREEN and STRIKE_SCREEN) shown after such a shot; it
/// ends on a tap or after showTime seconds and hands the turn back to the gameplay manager.
/// </summary>
public class SpareStrikeScreen : PolarBowlerMenuScreen
{
	public float showTime = 2f;

	private float _endTime;
	private bool _ended;

	public override void Start()
	{
		base.Start();
		_endTime = Time.time + showTime;
		if(RegularGameplayManager.Singleton.CurrentPlayerLastShotResult == Definitions.STRIKE_SHOT_RESULT)
		{
			BELVONIASoundManager.Instance.PlaySFX(Definitions.STRIKE_SHORTER);
		}
		else
		{
			BELVONIASoundManager.Instance.PlaySFX(Definitions.SPARE_SHORTER);
		}
	}

	public override void Update()
	{
		base.Update();
		if(!_ended && (Input.GetMouseButtonDown(0) || _endTime < Time.time))
		{
			_ended = true;
			RegularGameplayManager.Singleton.SpareStrikeSceneEnded(true);
		}
	}
}
