// Stands in for the engine's scene files: the outside services' objects (rating, Game Center, links, ads, purchase listener), built in code.
using UnityEngine;
using UnityEngine.UI;

public static class ServicesScene
{
	// Scene 0: the settings category's service buttons, the ad check and the purchase listener.
	public static void Build()
	{
		Transform settings = TitleScene.menu.transform.Find("Settings Pivot");
		// "Rate" is also the object the native dialog answers (send Rate UserFeedback N).
		Button rate = Parts.Button("Rate", settings, null, null);
		rate.onClick.AddPersistentListener(rate.gameObject.Add<RateAppScript>(), "RateMyApp");
		Label(rate.gameObject, "Rate Us");
		// The settings category is hidden at the start, so their Awake runs once it opens, with the fields set.
		Button dash = Parts.Button("Game Center", settings, null, null);
		dash.onClick.AddPersistentListener(dash.gameObject.Add<ShowGameCenterDash>(s =>
		{
			s.apple = Parts.Go("Apple Icon", s.transform);
			s.google = Parts.Go("Google Icon", s.transform);
			s.gamecenterUI = new[] { Label(Parts.Go("Leaderboards", settings, false), "Leaderboards") };
		}), "ShowGameCenter");
		Label(dash.gameObject, "Game Center");
		Label(Parts.Go("Facebook", settings), "Like us").Add<BoxCollider>().gameObject.Add<VisitFacebookButton>();
		Label(Parts.Go("Twitter", settings), "Follow us").Add<BoxCollider>().gameObject.Add<VisitTwitterButton>();

		// The ad service: preload when the title opens, then ask whether an ad is there.
		GameObject ads = Parts.Go("Ads", null, false);
		ads.Add<FuseboxxScript>();
		ads.Add<Animation>(a => a.clip = Parts.Clip("Ad Check", 1, WrapMode.Once, "0:PreloadAd", "1:CheckAdAvailable"));
		ads.SetActive(true);
		BuildRun();
	}

	// The purchase listener and what turns it off during an active run; the gameplay scenes hold one too.
	public static void BuildRun()
	{
		GameObject go = Parts.Go("Purchase Listener");
		var listener = go.Add<SmartIAPListener>();
		go.Add<SmartIAPListenerEnabler>(e => e.smartIAPListener = listener);
	}

	static GameObject Label(GameObject go, string text)
	{
		go.Add<Text>(t => t.text = text);
		return go;
	}
}
