/*
 * Changes an icon's look by mission type. When materialSet is assigned, ChangeIcon uses the
 * material table and sets the mesh's material. Otherwise it uses the sprite table and sets the
 * SpriteRenderer if one is present, or else the UI Image. The two serializable classes are the
 * rows of these tables.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MissionIconData {

    public MissionType missionType;
    public MissionType_Secondary missionTypeSecondary;
    public Sprite sprite;

}

[System.Serializable]
public class MissionMaterialData {

    public MissionType missionType;
    public MissionType_Secondary missionTypeSecondary;
    public Material material;

}

public class MissionIcon : MonoBehaviour
{
    public MissionIconSet iconSet;
    public MissionMaterialSet materialSet;
    public Image image;
    public SpriteRenderer sprite;
    public MeshRenderer mesh;
    public void ChangeIcon(MissionType missionType, MissionType_Secondary missionTypeSecondary) {

        if (materialSet != null) {
            // Only missionType is compared and the loop does not stop at a match, so the last
            // matching row wins.
            foreach (MissionMaterialData mat in materialSet.icons) {
                if (missionType == mat.missionType) {
                    if (mesh != null) {
                        this.mesh.material = mat.material;
                    }
                }
            }
        } else {
            foreach(MissionIconData data in iconSet.icons) {
                if(missionType == data.missionType) {
                    if(sprite != null) {
                        this.sprite.sprite = data.sprite;
                    } else {
                        this.image.sprite = data.sprite;
                    }
                }
            }
        }
    }

}
