/*
 * Tracks which category button is selected and slides the row so that button sits at the
 * container's origin. Buttons call SetPosition on the static current instance, which is set in the
 * constructor; SetPosition stores the id and triggers that button's pivot change.
 */
using UnityEngine;

public class MenuCategorySliderSystem : MonoBehaviour {

    public MenuCategorySliderButton[] sliderButton;
    public int currentSlider = 0;
    Vector3[] sliderPosition;
    public static MenuCategorySliderSystem current;

    public MenuCategorySliderSystem() {
        current = this;
    }

    /// <summary>
    /// Records each button's starting local position; Update relies on this array matching
    /// sliderButton in length and order.
    /// </summary>
    void Awake() {
        sliderPosition = new Vector3[this.sliderButton.Length];
        for (int i = 0; i < sliderPosition.Length; i++) {
            sliderPosition[i] = sliderButton[i].transform.localPosition;
        }
    }

    public void SetPosition(int id) {
        currentSlider = id;
        sliderButton[id].ChangeToPivot();
    }

    /// <summary>
    /// Moves by step; a step that would leave 0 to Length minus 1 is ignored, so the ends do not wrap.
    /// </summary>
    public void ChangePosition(int step) {
        if (currentSlider + step >= sliderButton.Length) {
            return;
        }
        if (currentSlider + step < 0) {
            return;
        }

        currentSlider += step;
        current.SetPosition(currentSlider);
    }

    bool allowSwipe = true;

    public void DisableSwipe() {
    }
    public void EnableSwipe() {
    }

    void Update() {
        if (TitleScreen.current.allowSkip == false) {
            return;
        }

        // Targets the negative of the selected button's position, so that button ends up at the
        // parent's origin.
        transform.localPosition = Vector3.Lerp(transform.localPosition, sliderPosition[currentSlider] * -1.0f, Time.deltaTime * 10);
    }

    private Vector3 lastMousePosition = Vector3.zero;

    void UpdateSwipe() {
    }
}
