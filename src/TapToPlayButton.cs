/*
 * Shows the thumbnail of the highest stage whose buy button reports bought. When tapped, it plays
 * a sound and loads GotoScene, but only while the menu slider is on AllowOnSlider.
 */
using UnityEngine;

public class TapToPlayButton : MonoBehaviour
{
    public UnityEngine.UI.Image image;
    public Sprite[] thumbnails;

    public BuyButtonStore[] stagePlayButtons;

    public int GotoScene=3;
    public int AllowOnSlider = 2;
    int GetLatestStageUnlocked()
    {
        // Scans from the last stage down, calling Awake on every button before reading bought, and
        // does this every frame. With bought stages 0 and 2 it returns 2; with none bought it
        // returns 0.
        for (int i = stagePlayButtons.Length - 1; i >= 0; i--)
        {
            if (stagePlayButtons[i] == null) continue;
            stagePlayButtons[i].Awake();
            if (stagePlayButtons[i].bought)
            {
                return i;
            }
        }
        return 0;
    }
    int lastUpdate;
    public void Update()
    {
        int latestStage = GetLatestStageUnlocked();
        // lastUpdate starts at 0, so if the latest stage is 0 on the first frame, the sprite is
        // never assigned here.
        if (lastUpdate == latestStage)
            return;
        image.sprite = thumbnails[latestStage];
        lastUpdate = latestStage;
    }

    public void OnMouseUp()
    {
        if (MenuCategorySliderSystem.current.currentSlider != AllowOnSlider)
            return;

        UISoundLibrary.PlayDown();

        LoadingScreen.LoadScene(GotoScene);

    }
}
