using UnityEngine;

public class PostFacebookButton : MonoBehaviour
{
	/// <summary>
	/// The share caption, with the run's score, or the high score outside a run.
	/// </summary>
	public static string GetFacebookCaption()
	{
		int score = RunnerHero.current != null ? (int)RunnerHero.current.hudSystem.currentScore.currentScore : ScoreTable.HighScore;
		return "I scored " + score + " points! Try to beat me!";
	}
}
