/*
 * Component with empty Start and Update methods and no behaviour of its own.
 */
using UnityEngine;

public class ToShrineAnimation : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
