/*
 * Wraps Unity's Social API through one lazily created instance: Initialize starts sign-in,
 * IsUserAuthenticated reads its result, ReportScore posts to a board id, and both callbacks end in
 * Done.
 */
using UnityEngine;

/// <summary>
/// Sign-in to the platform's social service and leaderboard posting.
/// </summary>
public class GameCenterSingleton
{
	static GameCenterSingleton instance;

	static public GameCenterSingleton Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameCenterSingleton();
			}
			return instance;
		}
	}

	public void Initialize()
	{
		Social.localUser.Authenticate(Done);
	}

	public bool IsUserAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public void ReportScore(int score, string board)
	{
		Social.ReportScore((long)score, board, Done);
	}

	/// <summary>
	/// Only logs the outcome, and only in debug mode.
	/// </summary>
	static void Done(bool success)
	{
		if (RunnerHero.DebugMode) Debug.Log("Social service answered " + success);
	}
}
