using UnityEngine;

/// <summary>
/// Promotional banner; it hides itself when no campaign is available and can be closed for the
/// session.
/// </summary>
public class FreeCrateBanner : MonoBehaviour {
	
	private const float MINIMUM_WAIT_FOR_CLOSE_BUTTON_TIME = 3f;
	
	public FPLUIButton bannerButton;
	public FPLUIButton closeBannerButton;
	
	private bool _startFinished;
	private float _startTime;
	private bool _popupIsBeingShown;
	
    void Start()
    {   
		bannerButton.OnClick += LoadBrandBoost;
		closeBannerButton.OnClick += CloseBanner;
		_startFinished = true;
		_startTime = Time.time;
    }
	
	private void Update()
	{ 
  		// A press on the close button is checked by hit test only after 3 seconds and while no popup
  		// is open, not through its own click.
  		if(_startFinished && _startTime + MINIMUM_WAIT_FOR_CLOSE_BUTTON_TIME < Time.time && !_popupIsBeingShown && Input.GetMouseButtonDown(0) && (closeBannerButton.Sprite.HitTest(Input.mousePosition) ))
		{
			CloseBanner(closeBannerButton);
		}
	}

    void FixedUpdate()
    {
        //Sets to deactivate the brand banner if there is no campaigne avaible
        BrandBoostManager.Singleton.CheckForCampaign();
        if (!BrandBoostManager.campaingAvailable)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

	private void LoadBrandBoost(FPLUIButton sender)
	{
        if (!_popupIsBeingShown)
        {
			if(PolarBowlerUtils.InternetConnectionAvailable())
			{
	            // show the brand boost
	            BrandBoostManager.Singleton.IsLoadedFromHud = true;
	            BrandBoostManager.Singleton.ShowBrandBoost();
			}
			else
			{
		        BrandBoostManager.Singleton.StopDrag = true; //This is because the brandBost is in another preceedence, and do not block the drag
				// Blocks further taps until the popup closes, and drag stays stopped while it is
				// shown.
				_popupIsBeingShown = true;
		        PBPopup popup = new PBPopup("No Internet Connection", "Please try again later");
		        popup.OnPopupHidden += OnPopupClose;
		        popup.Show();
			}
        }
	}
	
	
	private void CloseBanner(FPLUIButton sender)
	{
		BrandBoostManager.Singleton.HideBannerThisSession = true;
		Destroy(gameObject);
	}
	
	private void OnPopupClose(PBPopup pSender)
	{
		_popupIsBeingShown = false;
		//This is because the brandBost is in another preceedence, and should not block the drag
		BrandBoostManager.Singleton.StopDrag = false;
	}
}
