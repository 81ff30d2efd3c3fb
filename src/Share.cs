using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public class Share:MonoBehaviour
{    
    public CanvasGroup[] canvas;
	public GameObject missionOverview;
	public GameObject scorePanel;
	/// <summary>
	/// Same flow as ShareTapped, with a highscore prefix in place of postPrefix.
	/// </summary>
	public void HighscoreShareTapped()
	{
		ShareTapped("New Highscore ");
	}
	public void ShareTapped()
	{
		ShareTapped(postPrefix);
	}
	public void ShareTapped(string newPrefix)
	{
		// The overview's Animator is switched off here, and nothing in this class turns it back
		// on.
		missionOverview.GetComponent<Animator>().enabled = false;
		if (RunnerHero.DebugMode)
		Debug.Log("SHARETAPPED");
		
		// Swaps to the share layout before capture. ShareScreenshot swaps back when done.
		CanvasUpdate(true);
		
		// isProcessing lets only one capture coroutine run at a time.
		if(!isProcessing)
			StartCoroutine( ShareScreenshot(newPrefix) );
	}

	/// <summary>
	/// hide=true shows the mission overview and hides the score panel; false does the reverse.
	/// </summary>
	void CanvasUpdate(bool hide)
	{
		if (hide) 
		{
			missionOverview.SetActive(true);
			scorePanel.SetActive(false);
		} else {
			missionOverview.SetActive(false);
			scorePanel.SetActive(true);
		}
	  
    // Alphas of exactly 0 or 1 are swapped, so two calls restore them; values in between are left
    // as they are.
    for (int i = 0; i < canvas.Length; i++)
    {
        if (canvas[i].alpha == 0)
            canvas[i].alpha = 1;
        else
            if(canvas[i].alpha == 1)
                canvas[i].alpha = 0;
    }
  }
	[DllImport ("__Internal")]
	private static extern void _ShareScore (string score);
	private bool isProcessing;
	
	private string postPrefix = "Scored ";
	private string postSuffix = " in #YureiNinja !! Try to beat me: ";

	public bool addScore = true;   
    void Update ()
    {
       
    }
 
    public IEnumerator ShareScreenshot(string newPrefix)
    {
        // Set before yielding so taps during the wait cannot start another capture. ReadPixels has
        // to wait for the end of frame to read the finished image.
        isProcessing = true;
        // wait for graphics to render
        yield return new WaitForEndOfFrame();
  
        // create the texture
        Texture2D screenTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,true);
        // put buffer into texture
        screenTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
        screenTexture.Apply();
		
        // split the process up--ReadPixels() and the GetPixels() call inside of the encoder are both pretty heavy
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
 
        // save our test image
		string destination = System.IO.Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        // The file name has one-second resolution, so two shares in the same second write the same
        // file.
        System.IO.File.WriteAllBytes(destination,dataToSave);
 
        // block to open the file and share it ------------START

        string textOutput = newPrefix;
		// The score is cast to int, so 1234.9 is shared as "Scored 1234" followed by postSuffix.
		if(addScore)
			textOutput+= string.Empty+((int)RunnerHero.current.hudSystem.currentScore.currentScore);
		
		textOutput+= postSuffix;
		
        if(RunnerHero.DebugMode)
		Debug.Log(destination);
        // code to open the file
        if (!Application.isEditor)
        {
            // create the Intent for our share action
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            // Built through Unity's Java bridge. The editor skips this block and only saves the
            // file.
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
     
            // create the URI, passing in the destination file
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + destination);
    
            // set the URI on the intent
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
         
             // set the share text
            textOutput = newPrefix;
			if (addScore)
				textOutput+= string.Empty+((int)RunnerHero.current.hudSystem.currentScore.currentScore);

			textOutput+= postSuffix;
                    
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textOutput);
                    
            // set the type
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
         
            // get the current activity
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // UnityPlayer.currentActivity is the game's own activity, which launches the send
            // intent.
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
         
            // start the activity - we open a chooser always (user can select to 'Just Once')
            currentActivity.Call("startActivity",intentObject);
        }
		// Runs on every path, the editor included, so the score panel always comes back.
		isProcessing = false;
		
		CanvasUpdate(false);
	}
 }
