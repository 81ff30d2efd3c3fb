using UnityEngine;

/// <summary>
/// Plays the mission just played again.
/// </summary>
public class ReplayButton : MonoBehaviour
{
	public void ReplayGame()
	{
		MissionPlay.OpenMission(RunnerHero.current.GetMission());
	}
}
