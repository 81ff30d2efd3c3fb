/*
 * Loads scene 0 when the object is clicked, after a click sound, or while Escape is held in debug
 * mode.
 */
using UnityEngine;

public class GotoMenuButton : MonoBehaviour {


    void Update()
    {
        if (RunnerHero.DebugMode)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                LoadingScreen.LoadScene(0);
            }
        }
    }

    void OnMouseDown()
    {
        UISoundLibrary.PlayDown();
        LoadingScreen.LoadScene(0);
    }
}
