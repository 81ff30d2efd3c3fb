/*
 * Fills a panel with mission icons on Awake. Each mission in the full list whose saved unlock flag
 * is 1 gets a clone of the template icon. The clone is bound to that mission, placed under the
 * template's parent and shown.
 */
using UnityEngine;

public class MissionPanelList : MonoBehaviour {
	public MissionFullList missionFullList;
	public MissionLevelIcon missionIconSet;
	public MissionLevelIcon[] missionIcons;

	public bool autoStart;
	public bool showAll;
	void Awake () {
		showAll = false;
		// Walks the mission list from last to first, so clones are created in reverse list order.
		for (int i = missionFullList.mission.Length - 1; i >= 0; --i){
			MissionMapSettings mission = missionFullList.mission[i];

			string key = "Unlocked Mission " + mission.missionNumber;
			if( (PlayerPrefs.HasKey(key)) || showAll ) {
				bool unlocked;

				unlocked = PlayerPrefs.GetInt(key) == 1 ? true : false;
				if( showAll ) {
					unlocked = true;
				}

				if( unlocked ) {
					GameObject icon = (GameObject)Instantiate(missionIconSet.gameObject);
					icon.GetComponent<MissionLevelIcon>().missionSettings = mission;
					icon.transform.SetParent(missionIconSet.transform.parent);
					icon.transform.localScale = Vector3.one;
					icon.SetActive(true);
				}
			}
		}
	}
}
