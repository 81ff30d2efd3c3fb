// Stands in for the engine's scene files: the outside services' objects (rating, Game Center, links, ads, purchase listener, sharing), built in code.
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

	// The results screen's sharing (the run's score, or the best from the new-best popup), shown with the
	// mission overview in place of the score panel for the screenshot, and the tweet with its PIN sign-in
	// panel; the scene holds the Twitter plug-in's object.
	public static void Results(Transform end, GameObject results, GameObject bestPopup)
	{
		Parts.Make<SysTwitter>("SysTwitter");
		GameObject overview = Parts.Go("Mission Overview", end, false);
		overview.Add<Animator>();
		Share share = end.gameObject.Add<Share>(s =>
		{
			s.missionOverview = overview;
			s.scorePanel = results;
			s.canvas = new[] { Parts.Make<CanvasGroup>("Share Logo", end, g => g.alpha = 0) };
		});
		Label(Parts.Button("Share", results.transform, share, "ShareTapped").gameObject, "Share");
		Label(Parts.Button("Share Best", bestPopup.transform, share, "HighscoreShareTapped").gameObject, "Share");
		TextMesh alert = Parts.Go("Twitter Alert", end, false).Add<TextMesh>();
		PostTwitterSystem tweet = Parts.Make<PostTwitterSystem>("Twitter Panel", end, p => p.alertText = alert);
		tweet.gameObject.SetActive(false);
		Label(Parts.Button("Tweet", results.transform, tweet, "TwitterPress").gameObject, "Tweet");
	}

	static GameObject Label(GameObject go, string text)
	{
		go.Add<Text>(t => t.text = text);
		return go;
	}
}
