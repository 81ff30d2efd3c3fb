// Stand-in for the Twitter sign-in and posting plug-in: PIN sign-in through the browser; tweets are printed, not sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SysTwitter : Singleton<SysTwitter>
{
	public static bool HasLogged;
	public readonly List<string> Tweets = new List<string>();
	string requestToken;

	// A fresh start is signed out.
	protected override void Initialize()
	{
		HasLogged = false;
		requestToken = null;
	}

	public void GetRequestToken()
	{
		requestToken = Time.realtimeSinceStartup.GetHashCode().ToString("x8");
		Application.OpenURL("https://api.twitter.com/oauth/authorize?oauth_token=" + requestToken);
	}

	public void GetAccessToken(string pin)
	{
		if (!string.IsNullOrWhiteSpace(pin)) HasLogged = true;
		Debug.Log("Twitter sign-in with PIN " + pin + (HasLogged ? ": signed in" : ": refused"));
	}

	public void PostTweet(string text)
	{
		Tweets.Add(text);
		Console.WriteLine("Tweet: " + text);
	}
}
