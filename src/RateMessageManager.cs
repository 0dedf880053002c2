/*
 * Forgets the stored answer to the rate message by deleting the "AppRated" player preference when
 * it exists.
 */
using UnityEngine;

public class RateMessageManager : MonoBehaviour {

	public BELVONIAAnimatedSprite _rateMessageAnimatedSpritePrefab;
	
	private Scheduler _messageScheduler;

	void Start () 
	{
	}
	
	void Update () 
	{
	}

    public void ResetRateMessageAnswer()
    {
        if (PlayerPrefs.HasKey("AppRated"))
        {
            PlayerPrefs.DeleteKey("AppRated");
        }
    }
}
