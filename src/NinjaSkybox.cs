using UnityEngine;

public class NinjaSkybox : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Reset every frame, so the parent's turning never rotates the skybox.
        transform.rotation = Quaternion.identity;
    }
}
