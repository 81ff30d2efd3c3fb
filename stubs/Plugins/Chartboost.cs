// Stand-in for the interstitial-ad plug-in: no ad network here, so every cache or show request fails to load and no ad is ever displayed.
using System;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;

		CBLocation(string name) { this.name = name; }

		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
#pragma warning disable CS0067
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
#pragma warning restore CS0067

		public static void cacheInterstitial(CBLocation location)
		{
			if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}

		// Nothing is ever cached, so showing loads first, and that fails the same way.
		public static void showInterstitial(CBLocation location)
		{
			cacheInterstitial(location);
		}
	}
}
