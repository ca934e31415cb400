/*
 * BannerStatus is a small record of four flags in which setStatus leaves at most one flag true,
 * and contains reads a flag back by the same string name. AdvertisementManager holds one such
 * record for the banner and one for the interstitial. It also keeps auto-show and full-version
 * switches and exposes a banner height through a read-only property.
 */
using UnityEngine;

class BannerStatus
{
	public bool isLoading, isFailed, isLoaded, isDisplayed;
	
	public void setStatus(string name)
	{
		// Every flag is cleared before the switch, so afterwards at most one is true, and an
		// unrecognised name leaves all four false.
		isLoading = isFailed = isLoaded = isDisplayed = false;
		
		switch (name)
		{
		    case "isLoading": isLoading = true; break;
		    case "isFailed": isFailed = true; break;
		    case "isLoaded": isLoaded= true; break;
		    case "isDisplayed": isDisplayed = true; break;
		}
	}
	
	public bool contains(string name)
	{
		switch (name)
		{
		    case "isLoading": return isLoading;
		    case "isFailed": return isFailed;
		    case "isLoaded": return isLoaded;
		    case "isDisplayed": return isDisplayed;
		}
		
		// Any name outside the four known ones reads as false.
		return false;
	}
}

public class AdvertisementManager : MonoBehaviour 
{
	protected const float RELOAD_TIME = 600f; //10 minut

	private BannerStatus bannerViewStatus;
	private BannerStatus interstitialStatus;
	
	public bool bannerAutoShow { get; set; }
	public bool interstitialAutoShow { get; set; }	
	public bool isFull { get; set; }
	
	private float _bannerHeight = 0;
	
	public float BannerHeight {
		get {
			return _bannerHeight;
		}
	}

}
