/*
 * Holds the left and right weapon objects for other scripts to read and has no behaviour of its
 * own.
 */
using UnityEngine;

public class WeaponSet : MonoBehaviour
{
	public GameObject weaponLeft;

	public GameObject weaponRight;
}
