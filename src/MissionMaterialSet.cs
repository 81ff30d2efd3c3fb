/*
 * Holds an inspector-assigned array of MissionMaterialData entries for other components.
 */
using UnityEngine;

public class MissionMaterialSet : MonoBehaviour {
	public MissionMaterialData[] icons;
}
