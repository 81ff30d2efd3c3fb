// Stand-in for the ad, offer and notification service's plug-in: no ad network here, so no zone ever has an ad.
using System;
using System.Collections.Generic;
using FuseMisc;

namespace FuseMisc
{
	public enum FuseError { NONE, NOT_CONNECTED }
	public struct RewardedInfo { }
	public struct IAPOfferInfo { }
	public struct VGOfferInfo { }
}

public static class FuseSDK
{
#pragma warning disable CS0067
	public static event Action SessionStartReceived, AdWillClose, GameConfigurationReceived, NotificationWillClose;
	public static event Action<FuseError> SessionLoginError;
	public static event Action<bool, FuseError> AdAvailabilityResponse;
	public static event Action<RewardedInfo> RewardedAdCompletedWithObject;
	public static event Action<IAPOfferInfo> IAPOfferAcceptedWithObject;
	public static event Action<VGOfferInfo> VirtualGoodsOfferAcceptedWithObject;
	public static event Action<int, string, string> PurchaseVerification;
	public static event Action<string> NotificationAction;
#pragma warning restore CS0067

	// Answers at once, through the return value and the event, that the zone has no ad.
	public static bool IsAdAvailableForZoneID(string zoneId)
	{
		if (AdAvailabilityResponse != null) AdAvailabilityResponse(false, FuseError.NOT_CONNECTED);
		return false;
	}

	public static void PreloadAdForZoneID(string zoneId) { }

	public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options) { }
}
