/*
 * Moves its parent object under the current hero at zero local offset, copies only the hero's yaw,
 * then activates that parent.
 */
using UnityEngine;

public class ParentToPlayer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        transform.parent.parent = RunnerHero.current.transform;
        transform.parent.localPosition = new Vector3(0, 0, 0);
        transform.parent.rotation = Quaternion.Euler(0, RunnerHero.current.transform.rotation.eulerAngles.y, 0);
        transform.parent.gameObject.SetActive(true);

    }
}
