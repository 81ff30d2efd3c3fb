using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clicks on the map icon pass through to its MissionLevelIcon.
/// </summary>
public class MissionLevelIconButton : MonoBehaviour
{
    public MissionLevelIcon missionLevelIcon;

    //Use mouse down instead of onclick since onclick seems to have some problem when items are disappearing during the click.
    void OnMouseDown() {
        //Make sure no other ui is open
        if (EventSystem.current.currentSelectedGameObject == null) {
            missionLevelIcon.Open();
        }
    }
}
