/*
 * Opens the pause screen when the hero component is enabled. The press sound plays only if the HUD
 * reports that it is not paused after the call.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    void OnMouseDown()
    {
        if (!RunnerHero.current.enabled)
            return;
        RunnerHero.current.hudSystem.StartPauseScreen();
        if (!RunnerHero.current.hudSystem.IsPaused())
            UISoundLibrary.PlayDown();
    }
}
