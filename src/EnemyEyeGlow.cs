/*
 * Each frame, hides the renderer while the linked enemy is dying and turns the object to match the
 * first camera's rotation.
 */
using UnityEngine;

public class EnemyEyeGlow : MonoBehaviour {

    public RunnerEnemy enemy;

    void Update()
    {
        if (enemy.isDying)
        {
            renderer.enabled = false;
        }
        else
        {
            renderer.enabled = true;
        }
        transform.rotation = Camera.allCameras[0].transform.rotation;
    }
}
