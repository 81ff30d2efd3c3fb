/*
 * One selectable category button in a sliding title-screen menu: clicking it asks the slider
 * system to select its id, and the system calls back ChangeToPivot, which switches store mode and
 * moves the camera pivot. Each frame the button shows its pivot object only while the camera
 * pivot's id matches its own. It eases toward full size and opacity when selected, and toward 0.8
 * scale and a faint look when not.
 */
using UnityEngine;

public class MenuCategorySliderButton : MonoBehaviour {

    public TitleScreenPivot pivotTransform;

    /// <summary>
    /// Must equal this button's index in MenuCategorySliderSystem.sliderButton, since SetPosition
    /// uses it to index that array.
    /// </summary>
    public int currentId = 0;
    public bool isShop = false;

    SpriteRenderer spriteRenderer;

    public void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update() {
        if (TitleScreenMainCameraPivot.current.currentPivot != null) {
            if (TitleScreenMainCameraPivot.current.currentId == this.currentId) {
                pivotTransform.gameObject.SetActive(true);
            } else {
                pivotTransform.gameObject.SetActive(false);
            }
        }

        if (MenuCategorySliderSystem.current.currentSlider == this.currentId) {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 10);
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(255, 255, 255, 1), Time.deltaTime * 10);
        } else {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.8f, 0.8f, 0.8f), Time.deltaTime * 10);
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(255, 255, 255, 0.1f), Time.deltaTime * 10);
        }
    }

    void OnMouseDown() {
        MenuCategorySliderSystem.current.SetPosition(currentId);
    }

    public void ChangeToPivot() {
        TitleScreen.current.TurnStoreMode(isShop);
        TitleScreenMainCameraPivot.current.ChangePivot(currentId, pivotTransform);
    }

}
