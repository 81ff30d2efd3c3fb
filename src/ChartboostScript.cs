/*
 * Tracks the state of a Chartboost interstitial at the default location through SDK callbacks, and
 * decides from that state whether to show one or cache one. Instance creates the single object on
 * first use and subscribes its handlers to the SDK's static events; DestroyActions removes the
 * same seven. The callbacks write chartboostStatus, which ChartboostAds reads. They also freeze
 * game time while an ad is on screen, and resume it when the ad fails, is dismissed or closes.
 */
using UnityEngine;
using ChartboostSDK;


public class ChartboostScript
{
	static ChartboostScript instance;

	static public ChartboostScript Instance
	{
		get	
		{
			if(instance == null)	
			{				
				instance = new ChartboostScript();
				// Runs only when the instance is first created, so the handlers are subscribed
				// once.
				instance.RegisterActions();
			}
			return instance;	
		}		
	}

	void OnDestroy()
	{
		instance.DestroyActions();
	}
	
	public int ChartboostAds()
	{
		return chartboostStatus;
		
	}
	/// <summary>
	/// With display false this only caches. With true it acts on the status: 0 (cached) shows the
	/// ad, 1 (on screen or clicked) does nothing, and -1 or 2 (failed or closed) caches a fresh ad
	/// so that a later call at status 0 can show it.
	/// </summary>
	public void ChartboostAds(bool display)
	{
		if (display == false)
		{
			Chartboost.cacheInterstitial(CBLocation.Default);
			return;
		}	
		switch(chartboostStatus)
		{
		case 0:
		{
			Chartboost.showInterstitial(CBLocation.Default);
		}
			break;
		case 1:
			// displayed, do not display
			break;
		default:
			// not displayed , but not available, request him
			Chartboost.cacheInterstitial(CBLocation.Default);
			break;
		}
	}

	public void RegisterActions()
	{
		Debug.Log("enabled");
		
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;	
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
	}

	public void DestroyActions()
	{
		Debug.Log("disabled");
		
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;	
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
	}

	/// <summary>
	/// -1 means no ad is ready or loading failed, 0 cached, 1 displayed, clicked or dismissed, and
	/// 2 closed. It starts at -1, so the first request caches.
	/// </summary>
	private int chartboostStatus = -1;

	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		Debug.Log("didFailToLoadInterstitial: " + error + " at location " + location);
		chartboostStatus = -1;
		Time.timeScale = 1;
	}
	
	void didDismissInterstitial(CBLocation location)
	{
		Debug.Log("didDismissInterstitial: " + location);
		chartboostStatus = 1;
		Time.timeScale = 1;
	}
	
	void didCloseInterstitial(CBLocation location)
	{
		Debug.Log("didCloseInterstitial: " + location);
		chartboostStatus = 2;
		Time.timeScale = 1;
	}
	
	void didClickInterstitial(CBLocation location)
	{
		Debug.Log("didClickInterstitial: " + location);
		chartboostStatus = 1;
	}
	
	void didCacheInterstitial(CBLocation location)
	{
		Debug.Log("didCacheInterstitial: " + location);
		chartboostStatus = 0;
	}
	
	void didDisplayInterstitial(CBLocation location)
	{
		Debug.Log("didDisplayInterstitial: " + location);
		// Freezes game time while the ad is up; the fail, dismiss and close handlers set it back
		// to 1.
		Time.timeScale = 0;
		chartboostStatus = 1;
		
	}
	
	bool shouldDisplayInterstitial(CBLocation location)
	{
		Debug.Log("shouldDisplayInterstitial: " + location);
		
		// Always lets the SDK display the ad.
		return true;
	}
}
