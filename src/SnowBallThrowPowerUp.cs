/*
 * Fires snowballs at pins ahead of the character. While _available is set and balls remain, Update
 * calls Shoot at most once per waitShootTime, and once the balls run out it closes the power.
 * Shoot picks the farthest qualifying pin, marks it Shooted, spawns a SnowBallBullet at the gun
 * and launches it at that pin.
 */
using UnityEngine;

//A class to create snow bullets
public class SnowBallThrowPowerUp : Boost {
	private float nextTimeShoot;
	public SnowBallBullet snowBall;
	public bool loadFromBulletsFromPrefs = false;
    private float distanceParameter = 200.0f;
    private float waitShootTime = 0.3f;
    
    public int numberOfBalls = 1;
	
    public override void Start(){
        _type = POWER_TYPE.SNOW_GUN_TYPE;

        if (loadFromBulletsFromPrefs && PlayerPrefs.HasKey(DebugPanel.PREF_KEY.SNOWGUN_SHOOTS_KEY.ToString()))
        {
            numberOfBalls = PlayerPrefs.GetInt(DebugPanel.PREF_KEY.SNOWGUN_SHOOTS_KEY.ToString());
        }
        base.Start();
    }

    public override void Update()
    {
		base.Update();
		
		if (numberOfBalls > 0){
			if (_available){

				// A zero nextTimeShoot fires at once; after a shot at 10.0 seconds, the next try
				// waits until after 10.3. The attempt and the character's power-up call happen
				// even when Shoot finds no pin.
				if(nextTimeShoot == 0 || nextTimeShoot < Time.time){
				    Shoot();
	                _mainCaracter.ActivatePowerUp(Character.POWERUPS_TYPE.SNOW_BALL_TRHOW);
					nextTimeShoot = Time.time + waitShootTime;
				}
			}
		}
		else {
			_available = false;
			_isDone = true;
		}
    }
	
    public void Shoot()
    {
        GameObject[] pins = GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG);
        GameObject closestPin = null;
        float pinDistance = 0.0f;

		BELVONIASoundManager.Instance.PlaySFX (Definitions.SPECIAL_SNOWBALL);

        foreach (GameObject pin in pins)
        {

            float distance = Vector3.Distance(_mainCaracter.gameObject.transform.position, pin.transform.position);
            // Vector3.Angle gives 0 to 180 degrees between forward and the pin-to-character
            // vector, so the test passes for pins within 45 degrees of straight ahead: a pin dead
            // ahead gives 180, one to the side gives 90.
            float angle = Vector3.Angle(_mainCaracter.transform.forward, (_mainCaracter.transform.position - pin.transform.position));
            Pin pinScript = pin.GetComponent<Pin>();
            if (pinScript && Mathf.Abs(angle) > 135 && Mathf.Abs(angle) < 235 && !pinScript.Shooted && distance < distanceParameter)
            {
                // This keeps the farthest pin that qualifies; only the pin shot at is marked Shooted.
                if (distance > pinDistance || pinDistance == 0.0f)
                {
                    pinDistance = distance;
                    closestPin = pin;
                }
            }
        }

        if (closestPin != null)
        {
            // A ball is spent only when a target was found.
            numberOfBalls--;
            closestPin.GetComponent<Pin>().Shooted = true;

            SnowBallBullet snow = (SnowBallBullet)Instantiate(snowBall);
            snow.transform.position = _mainCaracter.gunPosition.position;

            snow.Shoot(closestPin.transform, _mainCaracter.transform.position);
        }
    }
    
    public void DoneShooting(){
    	if (_available)
		    ActivatePower();
    }
    
    public override POWER_TYPE GetPowerType()
    {
        return POWER_TYPE.SNOW_BALL_THROW_TYPE;
    }

}
