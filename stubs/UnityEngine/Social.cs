// Stand-in for the engine: the platform's social service (sign-in, leaderboards, achievements), never signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		/// <summary>
		/// This stub always refuses sign-in; Unity's result depends on the social platform in use.
		/// </summary>
		public void Authenticate(Action<bool> callback) { Debug.Log("Social sign-in refused"); callback(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social score " + score + " to " + board + " refused"); callback(localUser.authenticated); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(localUser.authenticated); }
	}
}
