// Stands in for the engine's mission assets: the campaign's MissionMapSettings, kept across scene loads as assets are.
using UnityEngine;

public static class Missions
{
	static MissionMapSettings[] all;

	// Three areas (0, 3 and 6: one per chapter), a few missions each, three goals per mission.
	public static MissionMapSettings[] All()
	{
		if (all != null && all[0] != null) return all;
		GameObject holder = Parts.Go("Missions", null, false);
		Object.DontDestroyOnLoad(holder);
		return all = new[] {
			Make(holder, 1, MissionType.Distance, 0, 500, 1000, 2000),
			Make(holder, 2, MissionType.Collect, 0, 50, 100, 200),
			Make(holder, 3, MissionType.Kill, 0, 10, 20, 40),
			Make(holder, 46, MissionType.SurviveTime, 0, 60, 120, 180),
			Make(holder, 47, MissionType.Kill, MissionType_Secondary.Berserker, 5, 10, 20),
			Make(holder, 91, MissionType.Boss, 0, 1, 2, 3),
			Make(holder, 92, MissionType.Jump, 0, 20, 40, 80),
		};
	}

	static MissionMapSettings Make(GameObject holder, int number, MissionType type, MissionType_Secondary secondary, params int[] goals)
	{
		GameObject go = Parts.Go("Mission Settings " + number, holder.transform);
		MissionMapDetails details = go.Add<MissionMapDetails>(d => { d.missionType = type; d.missionTypeSecondary = secondary; d.missionGoal = goals; });
		// Mission 1 needs no stars (so it starts unlocked); every other needs one.
		return go.Add<MissionMapSettings>(m => { m.missionNumber = m.missionId = number; m.missionMapDetails = details; m.starsNeeded = number == 1 ? 0 : 1; });
	}
}
