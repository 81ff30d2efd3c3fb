/*
 * Shows a 0 to 1 progress value by sliding texture offsets on two mesh renderers. Callers set
 * progress with ChangeValue or ChangeValueLerp, and Update redraws only when the value has
 * changed.
 */
using UnityEngine;

public class MeshProgressBar : MonoBehaviour
{
    public float progress = 0.0f;
    public MeshProgressBarParent parent;
    public MeshRenderer meshRenderer;
    public MeshRenderer meshRenderer2;
    public bool complete = false;
    float lastProgress = 0;

    /// <summary>
    /// Clamps the target, then moves progress that fraction of the way: from 0.2 toward 0.6 at
    /// speed 0.5 gives 0.4. complete is set as soon as the target reaches 1, before progress itself
    /// gets there.
    /// </summary>
    public void ChangeValueLerp(float newProgress, float speed) {
        float realProgress = newProgress;
        if (realProgress < 0.0f) {
            realProgress = 0.0f;
        }
        if (realProgress >= 1.0f) {
            complete = true;
            realProgress = 1.0f;
        }
        realProgress = Mathf.Lerp(progress, realProgress, speed);
        progress = realProgress;
    }
    public void ChangeValue(float newProgress) {
        float realProgress = newProgress;
        if (realProgress < 0.0f) {
            realProgress = 0.0f;
        }
        if (realProgress >= 1.0f) {
            complete = true;
            realProgress = 1.0f;
        }
        progress = realProgress;
    }

    void Update() {
        if (lastProgress == progress) {
            return;
        }
        lastProgress = progress;

        // Maps progress to an offset between 0 and -0.5, so 0.6 gives -0.3.
        float actualProgress = progress * -0.5f;
        if (actualProgress <= -0.5f) {
            actualProgress = -0.5f;
        }
        if (actualProgress >= 0.0f) {
            actualProgress = 0.0f;
        }
        meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(actualProgress, 0));
        if (progress >= 1.0f) {
            meshRenderer2.material.SetTextureOffset("_MainTex", new Vector2(-0.5f, 0));
        } else {
            meshRenderer2.material.SetTextureOffset("_MainTex", new Vector2(0.0f, 0));
        }

    }

}
