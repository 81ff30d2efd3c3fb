using UnityEngine;
using System.Collections;

/// <summary>
/// Sits in the first-play scene "Additive Load System", which holds the gameplay and the intro,
/// and adds the area scene of the current chapter to it. The intro waits while loadStart is set.
/// </summary>
public class AdditiveLoadSystem : MonoBehaviour
{
	public static bool isIntroLoad = false;
	public static bool loadStart = false;

	/// <summary>
	/// Area scenes are named "Area 0" to "Area 8"; chapter c (RunnerHero.GetScene) holds areas
	/// 3c to 3c+2, and slot s is area 3c+s, whose PivotTileSets has sceneId 3c+s.
	/// </summary>
	public static string GetAreaWithChapter(int slot)
	{
		return "Area " + (RunnerHero.current.GetScene() * 3 + slot);
	}

	void Awake()
	{
		isIntroLoad = true;
		loadStart = true;
	}

	/// <summary>
	/// Adds the area the tile canvas picks first, the mission's area within its chapter.
	/// </summary>
	IEnumerator Start()
	{
		yield return Application.LoadLevelAdditiveAsync(GetAreaWithChapter(RunnerHero.current.GetMission().GetAreaNumber() % 3));
		loadStart = false;
	}
}
