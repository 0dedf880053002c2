/*
 * A one-shot boost that, on first activation, plays a sound, starts the character's balloon-pop
 * power-up, spends one use and throws the pins around the character away from it.
 */
using UnityEngine;

public class BalloonPop : Boost {
    private float _bombForce = 10000.0f;
    private float _bombRange = 7.5f;
    
    public override void Start(){
    	_type = POWER_TYPE.BALLON_POP_TYPE;

        if (PlayerPrefs.HasKey(DebugPanel.PREF_KEY.BALLOON_POP_FORCE_KEY.ToString()))
        {
        }


    	base.Start();
    }
    

    public override Boost.POWER_TYPE GetPowerType(){
    	return POWER_TYPE.BALLON_POP_TYPE;
    }
    
    public override void ActivatePower(){
		if (!_isDone) {
			BELVONIASoundManager.Instance.PlaySFX(Definitions.SPECIAL_BALLOON);
			_mainCaracter.ActivatePowerUp(Character.POWERUPS_TYPE.BALLOON_POP);
			_isDone = true;
			counter--;

			//Ballon Pop
			int pins = 0;
			Collider[] cols = Physics.OverlapSphere(_mainCaracter.transform.position, _bombRange);
			foreach (Collider c in cols){
				// A collider must have both the Pin tag and the Pins layer to be pushed; only
				// those with a Pin component are also credited and notified.
				if (c.transform.gameObject.tag == "Pin" && c.gameObject.layer == LayerMask.NameToLayer("Pins"))
				{
					Pin pin = c.gameObject.GetComponent<Pin>();
					if (pin)
					{
						RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.AddPinHitByBoostBonus(Boost.POWER_TYPE.BALLON_POP_TYPE, pin.gameObject);
						pin.OnCollisionWithCharacter(true);
					}
					pins ++;
					c.transform.rigidbody.useGravity = true;
					// The direction is normalized, so each pin gets the full _bombForce at any
					// distance: a pin 3 units east of the character is pushed 10000 east.
					c.transform.rigidbody.AddForce((c.transform.position - _mainCaracter.transform.position).normalized * _bombForce);
				}
			}
		}
    }
}
