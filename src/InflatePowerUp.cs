/*
 * Scales the character's bear up when pressed and restores its earlier scale when the power ends;
 * a debug pref may replace the default uniform scale of 1.5.
 */
using UnityEngine;

//A class to create an inflating power
public class InflatePowerUp : Boost {
    private Vector3 _scaleValue = new Vector3(1.5f,1.5f,1.5f);
    private Vector3 _oldScale;
    
    public override void Start(){
    	_type = POWER_TYPE.INFLATE_TYPE;

        if (PlayerPrefs.HasKey(DebugPanel.PREF_KEY.INFLATE_MAX_SIZE.ToString()))
        {
            float size = PlayerPrefs.GetFloat(DebugPanel.PREF_KEY.INFLATE_MAX_SIZE.ToString());

            _scaleValue = new Vector3(size, size, size);
        }
    	
		base.Start();
    }
    
    public override void OnButtonPressed()
    {
		if (!_isDone) {
			// Setting _isDone first makes later presses do nothing, and the scale saved here is
			// the one PowerEnded restores.
			_isDone = true;
			_available = true;
			_oldScale = _mainCaracter.GetBear ().regularTube.localScale;
			_mainCaracter.GetBear ().Inflate(_scaleValue);
		}
    }

    public override void PowerEnded(){
         _mainCaracter.GetBear().Deinflate(_oldScale);
    }

    /// <summary>
    /// Left empty, so releasing the button leaves the bear inflated.
    /// </summary>
    public override void OnButtonReleased()
    {
    }

    public override POWER_TYPE GetPowerType()
    {
        return POWER_TYPE.INFLATE_TYPE;
    }

}
