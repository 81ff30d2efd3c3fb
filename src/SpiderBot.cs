/*
 * Moves the object back and forth along its forward axis. It starts 30 units back and runs forward
 * until its local z reaches 0. It then retreats at 1.5 times the speed until z drops below
 * -length. At each turn it picks a new random speed and length.
 */
using UnityEngine;

public class SpiderBot : MonoBehaviour {

    float moveSpeed = 10f;
    float length = 10f;
    bool runForward = true;

	void OnEnable()
    {
        transform.Translate(Vector3.forward * -30);
    }

	void RandomSpeed()
    {
        // Integer Random.Range excludes its maximum, so the speed is 8 or 9 and the length is 10
        // to 19.
        moveSpeed = Random.Range(8, 10);
        length = Random.Range(10, 20);
    }

	void Update () {
        if (!runForward)
        {
            transform.Translate(Vector3.forward * -moveSpeed * 1.5f * Time.deltaTime);

        }
        else
        {
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        }

        if (runForward)
        {
            if (transform.localPosition.z >= 0)
            {
                runForward = false;
                RandomSpeed();
            }
        }
        else
        {
            if (transform.localPosition.z < -length)
            {
                runForward = true;
                RandomSpeed();
            }
        }



	}
}
