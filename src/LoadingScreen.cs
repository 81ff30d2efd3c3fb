/*
 * Handles scene changes. The static LoadScene records a target scene index and opens an
 * intermediate scene. In that scene, this component's Update starts the StartLoad coroutine once,
 * which loads the target asynchronously. gotoScene, gotoSceneTitle and loadNumber are static, so
 * they survive the scene switch.
 */
using UnityEngine;
using System;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
    public bool    dontLoadText = false;
    public bool    dontLoad = false;
    public bool    addForceLag = false;
    private Rect   originalRect;
    public static int gotoScene = 4;
    public static string gotoSceneTitle = string.Empty;
    private static int loadNumber;
    public enum LoadList { CampaignGameplay_3 = 3, CampaignGameplay_4 = 4, CampaignGameplay_5 = 5 }

    public static void LoadScene(int scene)
    {
        AdditiveLoadSystem.isIntroLoad = false;
        gotoScene = scene;
        TitleScreen.sceneAtTitleScreen = false;
        Time.timeScale = 1;
        int id = 0;

        switch (gotoScene)
        {
            case 4:
                id = 1;
                break;

            case 5:
                id = 2;
                break;

            case 6:
                id = 3;
                break;

            case 7:
                id = 4;
                break;
        }
        // Targets above 2 open the system scene for the selected mission's area, or area 0 with no
        // mission; other targets open scene 2.
        RunnerHero.ShowSplashIntro = true;
        // switch to the load scene
        if (gotoScene > 2)
            Application.LoadLevel(GameIntroScreen.GetSystemScene(RunnerHero.SelectedMission == null ? 0 : RunnerHero.SelectedMission.GetAreaNumber()));
        else
            Application.LoadLevel(2);
    }

    public void GotoLoadSystem()
    {
        gotoSceneTitle = "Additive Load System";
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        Time.timeScale = 1;
    }

    /// <summary>
    /// CleanUpMemory runs before loadNumber is incremented, so loads with loadNumber 0, 1 and 2
    /// skip it, and the first unload and collection happen on the fourth completed load.
    /// </summary>
    public static void CleanUpMemory()
    {
        if (loadNumber <= 2) //Not clean up for firstload
        {
            return;
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    IEnumerator StartLoad()
    {
        // wait for end of frame to make sure our canvas is rendered
        yield return new WaitForEndOfFrame();

        // On a first play of a target above 2, the load goes to the titled system scene instead,
        // with audio paused; clearing FirstPlay keeps this to one time.
        if (gotoScene > 2 && RunnerHero.FirstPlay)
        {
            TutorialObject.tutorialSkip = false;

            RunnerHero.FirstPlay = false;
            AudioListener.pause = true;
            GotoLoadSystem();
        }

        Shader.WarmupAllShaders();

        // start loading the new scene
        int oldScene = gotoScene;
        gotoScene = 0;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        AsyncOperation asyncOperation;

        if (gotoSceneTitle == string.Empty)
        {
            asyncOperation = Application.LoadLevelAsync(oldScene);
        }
        else
        {
            asyncOperation = Application.LoadLevelAsync(gotoSceneTitle);
        }

        // The title is cleared so the next load falls back to the index unless GotoLoadSystem runs
        // again.
        gotoSceneTitle = string.Empty;
        int lastProgress = 0;

        while (!asyncOperation.isDone)
        {
            // lastProgress only rises and stays below 100 while loading. For example, progress 0.9
            // gives 90; if lastProgress is already 90, it becomes 91.
            int progress = (int)(asyncOperation.progress * 100);
            if (progress == lastProgress)
            {
                progress++;
            }
            if (progress >= 100)
            {
                progress = 99;
            }
            if (lastProgress >= 100)
            {
                lastProgress = 99;
            }

            if (lastProgress < progress)
            {
                lastProgress = progress;
            }

            yield return new WaitForEndOfFrame();
        }
        CleanUpMemory();
        loadNumber++;
        yield return asyncOperation;
    }

    bool loading = false;

    void Update()
    {
        if (dontLoad)
            return;

        // The loading flag keeps later frames from starting a second coroutine.
        if (loading)
            return;
        loading = true;
        Time.timeScale = 1;
        StartCoroutine(StartLoad());
    }
}
