/*
 * Builds one copy of a template mission icon per entry in missions and places it beside the
 * template under the same parent. A few frames later it turns each copy off and back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionDebugPanel : MonoBehaviour
{
    public MissionLevelIcon missionLevelIcon;
    public MissionMapSettings[] missions;

    void Awake()
    {
        for(int i = 0; i < missions.Length; i++) {

            GameObject newIcon = (GameObject) GameObject.Instantiate(missionLevelIcon.gameObject);
            newIcon.transform.parent = missionLevelIcon.transform.parent;
            MissionLevelIcon levelIcon = newIcon.GetComponent<MissionLevelIcon>();
            levelIcon.missionSettings = missions[i];
            // Awake is called by hand after missionSettings is assigned, so the copy draws from
            // its own mission.
            levelIcon.Awake();

            newIcon.SetActive(true);

            StartCoroutine(Refresh(newIcon));
        }
    }

    /// <summary>
    /// The off-and-on cycle reruns the OnDisable and OnEnable handlers of the icon's components
    /// after it has been shown.
    /// </summary>
    IEnumerator Refresh(GameObject icon) {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        icon.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        icon.SetActive(true);
    }

}
