/*
 * A jet-pack boost that turns the character's speed power-up on and off. ACCELERATION is static,
 * so every instance shares it, and a debug pref may overwrite it in Start.
 */
using UnityEngine;

//A class to create a speedup in the bowling ball
public class SpeedPoweUp : Boost {
		
	public static float ACCELERATION = 1.1f;

    public override void Start(){
    	_type = POWER_TYPE.JET_PACK_TYPE;

        if (PlayerPrefs.HasKey(DebugPanel.PREF_KEY.JETPACK_ACCEL_KEY.ToString()))
            ACCELERATION = PlayerPrefs.GetFloat(DebugPanel.PREF_KEY.JETPACK_ACCEL_KEY.ToString());

    	base.Start();
    }

    public override void ActivatePower(){
		if (!_available && !_isDone) {
			_available = true;
				
			if (_mainCaracter){
				_mainCaracter.ActivatePowerUp(Character.POWERUPS_TYPE.SPEED_POWERUP);
			}
		}
	}
	
	public override void DeactivatePower()
    {
        // Once the power is active, base Update counts powerTime down to PowerEnded, which calls
        // this; the guard keeps the character from being deactivated twice.
        if (_available)
        {
            _available = false;
				
            if (_mainCaracter){
                _mainCaracter.DeactivatePowerUp();
            }
        }
    }

    public override POWER_TYPE GetPowerType()
    {
        return POWER_TYPE.JET_PACK_TYPE;
    }

}
