// Assets/Script/RunnerRunCycle/PivotTileSets.cs
using UnityEngine;

public class PivotTileSets : MonoBehaviour
{
    public string tileName = "Unknown";
    public int sceneId = -1;
    public Color fogColor = new Color(0.031f, 0.027f, 0.063f);
    public Color ambientLight = new Color(0.223f, 0.292f, 0.404f);

    public GameTile[] gameTile;
    public TileAmbience tileAmbience;
    public MapSectionLoopStart mapSectionLoopStart;
    /// <summary>
    /// Static, so it is shared by every tile set: Awake sets it and UpdateCameras copies it to the
    /// backgrounds of all cameras.
    /// </summary>
    public static Color currentFogColor;

    /// <summary>
    /// True only when a loop-start section is assigned.
    /// </summary>
    public bool IsLoop()
    {
        // Check if mapSectionLoopStart is already assigned (e.g. in prefab)
        if(mapSectionLoopStart != null)
            return true;

        return false;
    }

    // Hack Fix:
    public void RemoveTutorialIntroHackFix()
    {
        // Copies every entry except the last into an array one shorter, which drops the tile that
        // AddTutorialIntro appends at the end during Awake.
        GameTile[] newGameTile = new GameTile[gameTile.Length - 1];
        for (int i = 0; i < newGameTile.Length; i++)
        {
            // AddTutorialIntro is called on Awake of tileset
            newGameTile[i] = gameTile[i];
        }
        gameTile = newGameTile;
    }

    private void AddTutorialIntro()
    {
        // When the tutorial is skipped, the tile array is left unchanged.
        if (TutorialObject.tutorialSkip)
            return;
        // Grows the array by one and puts a TutorialIntro tile that points at
        // TileLoopIntro.current in the new last slot. For example, 3 tiles become 4, with the
        // intro tile at index 3.
        GameTile[] newGameTile = new GameTile[gameTile.Length + 1];
        for (int i = 0; i < gameTile.Length; i++)
            newGameTile[i] = gameTile[i];

        newGameTile[newGameTile.Length - 1] = new GameTile();
        newGameTile[newGameTile.Length - 1].tile = TileLoopIntro.current;
        newGameTile[newGameTile.Length - 1].tileType = GameTile.TileType.TutorialIntro;
        gameTile = newGameTile;
    }


    /// <summary>
    /// Paints the stored fog colour onto the background of each camera in Camera.allCameras.
    /// </summary>
    public static void UpdateCameras()
    {
        for (int i = 0; i < Camera.allCameras.Length; i++)
            Camera.allCameras[i].backgroundColor = currentFogColor;
    }

    void Awake()
    {
        // Applies this set's fog and ambient colours with a fixed fog range of 60 to 90, and keeps
        // the fog colour for UpdateCameras.
        currentFogColor = RenderSettings.fogColor = fogColor;
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.fogEndDistance = 90;
        RenderSettings.fogStartDistance = 60;
        // The intro tile is appended before the loop below runs, so it is deactivated along with
        // the other tiles.
        AddTutorialIntro();

        foreach (GameTile tile in gameTile)
        {
            try
            {
                // An entry with no tile throws here. The exception is caught so the remaining
                // tiles are still deactivated, and it is logged only in debug mode.
                tile.tile.gameObject.SetActive(false);
            }
            catch (System.NullReferenceException ex)
            {
                if (RunnerHero.DebugMode)
                    Debug.LogError(ex.ToString());
            }
        }
    }
}
