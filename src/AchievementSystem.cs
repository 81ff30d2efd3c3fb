using UnityEngine;

/// <summary>
/// Reports each achievement whose lifetime total has reached its goal, when signed in.
/// </summary>
public static class AchievementSystem
{
	public static void CheckAllAchievements()
	{
		if (!Social.localUser.authenticated)
			return;
		ScoreTable overall = ScoreTable.GetOverallScore();
		Check("ACHIEVEMENT_KILLS_ID", overall.killCount, 1000);
		Check("ACHIEVEMENT_DISTANCE_ID", overall.distanceCount, 100000);
		Check("ACHIEVEMENT_HIGHSCORE_ID", ScoreTable.HighScore, 50000);
		Check("ACHIEVEMENT_LEVEL_ID", ScoreTable.currentLevel, ScoreTable.GetLastLevel());
	}

	static void Check(string id, float total, float goal)
	{
		if (total >= goal)
			Social.ReportProgress(id, 100.0, success => { });
	}
}
