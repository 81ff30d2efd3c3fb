/*
 * Moves a tile's ambience pieces onto the running hero and puts them back. UseAmbience registers
 * this tile with RunnerHero.current and activates it. It then reparents ambiencePlayer under the
 * player model and ambienceMainCharacter under the hero. DisableAmbience deactivates everything
 * and reparents both pieces under this object. Both methods reset each piece to zero local
 * position, unit scale and no rotation.
 */
using UnityEngine;

public class TileAmbience : MonoBehaviour {

    public AmbienceMainCharacter ambienceMainCharacter;
    public AmbiencePlayer ambiencePlayer;

	public void UseAmbience()
    {
        RunnerHero.current.useTileAmbience(this);
        
        gameObject.SetActive(true);

        ParentTo(ambiencePlayer.transform, RunnerHero.current.playerModel.transform);
        ParentTo(ambienceMainCharacter.transform, RunnerHero.current.transform);

    }

    public void DisableAmbience()
    {
        gameObject.SetActive(false);

        ambienceMainCharacter.gameObject.SetActive(false);
        ambienceMainCharacter.transform.parent = transform;

        ambiencePlayer.gameObject.SetActive(false);
        ambiencePlayer.transform.parent = transform;
        // Chained assignments give both pieces the same local reset values.
        ambienceMainCharacter.transform.localPosition = ambiencePlayer.transform.localPosition = Vector3.zero;
        ambienceMainCharacter.transform.localScale = ambiencePlayer.transform.localScale = Vector3.one;
        ambienceMainCharacter.transform.localRotation = ambiencePlayer.transform.localRotation = Quaternion.identity;

    }

    

    void ParentTo(Transform transformFrom, Transform transformTo)
    {
        // A null transformFrom is skipped without error.
        if (transformFrom != null)
        {
            // Assigning parent keeps the world pose, so the local position, scale and rotation are
            // reset afterwards to sit exactly at the new parent's origin.
            transformFrom.parent = transformTo;
            transformFrom.localPosition = Vector3.zero;
            transformFrom.localScale = new Vector3(1, 1, 1);
            transformFrom.localRotation = Quaternion.identity;
            transformFrom.gameObject.SetActive(true);
        }
    }
}
