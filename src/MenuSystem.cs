/*
 * Each time the object is enabled, sets every entry in objects active or inactive from the status
 * entry at the same index.
 */
using UnityEngine;

public class MenuSystem : MonoBehaviour
{
    public bool[] status;
    public GameObject[] objects;

    void OnEnable()
    {
        for(int i = 0; i < objects.Length; i++) {
            objects[i].SetActive(status[i]);
        }
    }
}
