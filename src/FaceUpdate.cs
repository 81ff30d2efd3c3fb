/*
 * Lets the user play a facial animation clip from a button, and drives the weight of animator
 * layer 1 from the left mouse button.
 */
using UnityEngine;

public class FaceUpdate : MonoBehaviour {
    public AnimationClip[] animations;
    Animator anim;
    public float delayWeight;
    float current;
    void Start() {
        anim = GetComponent<Animator>();
    }

    void OnGUI() {
        foreach (AnimationClip clip in animations) {
            if (GUILayout.Button(clip.name)) {
                // A zero transition time switches at once; the animator state name must match the
                // clip name.
                anim.CrossFade(clip.name, 0.0f);
            }
        }
    }

    void Update() {
        if (Input.GetMouseButton(0)) {
            current = 1.0f;
        } else {
            // Eases the weight toward 0 by delayWeight of the remaining gap each frame: with 0.1,
            // a weight of 1 becomes 0.9, then 0.81.
            current = Mathf.Lerp(current, 0.0f, delayWeight);
        }
        anim.SetLayerWeight(1, current);
    }
}
