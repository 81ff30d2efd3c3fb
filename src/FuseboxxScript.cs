/*
 * Hooks the component into the Fuse SDK's static events for session, ad, offer, purchase and
 * notification callbacks, and mostly logs what they report. Awake subscribes every handler and
 * OnDestroy removes the same set, so a destroyed object stops receiving callbacks. Showing an ad
 * for the "Default" zone takes two steps: CheckAdAvailable asks the SDK, and the answer arrives
 * later in FuseSDK_AdAvailabilityResponse, which shows the ad unless RunnerHero.FirstPlay is set.
 */
using FuseMisc;
using System;
using UnityEngine;


public class FuseboxxScript : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {


		FuseSDK.SessionStartReceived += FuseSDK_SessionStartReceived;
		FuseSDK.SessionLoginError += FuseSDK_SessionLoginError;
		
		FuseSDK.AdAvailabilityResponse += FuseSDK_AdAvailabilityResponse;
		FuseSDK.AdWillClose += FuseSDK_AdWillClose;
		FuseSDK.RewardedAdCompletedWithObject += FuseSDK_RewardedAdCompletedWithObject;
		FuseSDK.IAPOfferAcceptedWithObject += FuseSDK_IAPOfferAcceptedWithObject;
		FuseSDK.VirtualGoodsOfferAcceptedWithObject += FuseSDK_VirtualGoodsOfferAcceptedWithObject;
		FuseSDK.PurchaseVerification += FuseSDK_PurchaseVerification;
		FuseSDK.GameConfigurationReceived += FuseSDK_GameConfigurationReceived;
		FuseSDK.NotificationAction += FuseSDK_NotificationAction;
		FuseSDK.NotificationWillClose += FuseSDK_NotificationWillClose;
	
	}

	void OnDestroy()
	{
		FuseSDK.SessionStartReceived -= FuseSDK_SessionStartReceived;
		FuseSDK.SessionLoginError -= FuseSDK_SessionLoginError;
		
		FuseSDK.AdAvailabilityResponse -= FuseSDK_AdAvailabilityResponse;
		FuseSDK.AdWillClose -= FuseSDK_AdWillClose;
		FuseSDK.RewardedAdCompletedWithObject -= FuseSDK_RewardedAdCompletedWithObject;
		FuseSDK.IAPOfferAcceptedWithObject -= FuseSDK_IAPOfferAcceptedWithObject;
		FuseSDK.VirtualGoodsOfferAcceptedWithObject -= FuseSDK_VirtualGoodsOfferAcceptedWithObject;
		FuseSDK.PurchaseVerification -= FuseSDK_PurchaseVerification;
		FuseSDK.GameConfigurationReceived -= FuseSDK_GameConfigurationReceived;
		FuseSDK.NotificationAction -= FuseSDK_NotificationAction;
		FuseSDK.NotificationWillClose -= FuseSDK_NotificationWillClose;
	}

	void FuseSDK_SessionStartReceived()
	{
	}
	
	void FuseSDK_SessionLoginError (FuseError error)
	{
		MonoBehaviour.print(error.ToString());
	}
	
	void CheckAdAvailable()
	{
		FuseSDK.IsAdAvailableForZoneID("Default");
	}

	/// <summary>
	/// Asks the SDK to load the zone's ad ahead of time; nothing here waits for the load to finish.
	/// </summary>
	void PreloadAd()
	{
		FuseSDK.PreloadAdForZoneID("Default");
	}
	
	
	/// <summary>
	/// Arrives after IsAdAvailableForZoneID has been called; when no ad is available, the error is
	/// printed instead of showing anything.
	/// </summary>
	void FuseSDK_AdAvailabilityResponse (bool adAvailable, FuseError error)
	{
		if (adAvailable)
		{
			// No ad is shown while RunnerHero.FirstPlay is true, even when one is available.
			if(!RunnerHero.FirstPlay)
				//Show Ad
				FuseSDK.ShowAdForZoneID("Default", null);
		}
		else {
			MonoBehaviour.print(error.ToString());
		}
	}
	
	void FuseSDK_AdWillClose ()
	{
	}
	
	void FuseSDK_RewardedAdCompletedWithObject (RewardedInfo rewardInfo)
	{
		Debug.Log("Reward Action->" + rewardInfo.ToString());
	}
	
	void FuseSDK_IAPOfferAcceptedWithObject(IAPOfferInfo iapOfferInfo)
	{
		Debug.Log("IAPOffer Action->" + iapOfferInfo.ToString());
	}
	
	void FuseSDK_VirtualGoodsOfferAcceptedWithObject(VGOfferInfo vgOfferInfo)
	{
		Debug.Log("VirtualGoodsOffer Action->" + vgOfferInfo.ToString());
	}
	
	/// <summary>
	/// verified arrives as an int rather than a bool and is logged as it is.
	/// </summary>
	void FuseSDK_PurchaseVerification (int verified, string transactionId, string originalTransactionId)
	{
		Debug.Log("Purchase Verification->" + verified + " | " + transactionId + " | " + originalTransactionId);
	}
	
	void FuseSDK_GameConfigurationReceived()
	{
	}
	
	void FuseSDK_NotificationAction (string action)
	{
		Debug.Log("Notification Action->" + action);
	}
	
	void FuseSDK_NotificationWillClose()
	{
		Debug.Log("Notification closed");
	}
}
