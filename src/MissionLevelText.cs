/*
 * Each frame shows Missions Complete when MissionDetail.MissionMax() is true, otherwise the next
 * mission number, MissionLevel plus one, so level 4 shows Mission 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLevelText : MonoBehaviour
{
    public Text textMesh;

    // Update is called once per frame
    void Update()
    {
        if(MissionDetail.MissionMax()) {
            textMesh.text = "Missions Complete";
        } else {
            textMesh.text = "Mission " + (MissionDetail.MissionLevel + 1);
        }
    }
}
