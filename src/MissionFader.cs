/*
 * Only holds a reference to a UI Image; there is no behaviour here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionFader : MonoBehaviour
{
    public Image missionFader;
}
