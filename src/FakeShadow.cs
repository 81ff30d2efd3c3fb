/*
 * Each frame, moves this object to the followed transform's world X and Z, keeping its height,
 * then optionally zeroes local X.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {
	public Transform followXZ;
    public bool removeLocalX;

    void Update () {
    	transform.position = new Vector3(followXZ.position.x, transform.position.y, followXZ.position.z);

        if (removeLocalX == true)
        {
            transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
