/*
 * UpdateBar is the only logic here: it passes a clamped value to the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressGui : MonoBehaviour
{
    public Text headerText;
    public Text secondaryText;
    public ParticleSystem particleProgress;
    public ParticleSystem endProgress;
    public Transform barMesh;
    public bool dontUpdateSecondary;
    public Slider thisSlider;

    public void UpdateBar(float scale)
    {
        // NaN leaves the bar unchanged and values above 1 are capped, so 1.7 shows as 1; negative
        // values pass through.
        if (float.IsNaN(scale))
            return;
        if (scale > 1)
            scale = 1;
        thisSlider.value = scale;
    }
}
