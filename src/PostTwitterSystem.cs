/*
 * Drives posting a tweet through an immediate-mode GUI and the SysTwitter singleton. TwitterPress
 * starts a post: it sets isPosting, shows an alert, requests a token unless already logged in, and
 * activates this object so OnGUI can draw the cancel, token-request and PIN controls. FixedUpdate
 * polls SysTwitter.HasLogged, and once it is true while isPosting, CallTwitterFeed posts the
 * caption, hides this object and marks success. HasPosted reports that success, and alertText
 * shows each stage.
 */
using UnityEngine;

public class PostTwitterSystem : MonoBehaviour
{

    private bool isInit = false;
    private bool hasPosted = false;
    /// <summary>
    /// Blocks repeat presses in TwitterPress and tells FixedUpdate a post is pending; it is cleared
    /// on success, on cancel and when posting begins.
    /// </summary>
    private bool isPosting = false;


    public TextMesh alertText;

    /*********************************************************************************/
    /*                                   State Vars                                  */
    /*********************************************************************************/
    public Rect m_LoginRect, m_PinInputRect, m_PinEnterRect, m_TweetInputRect, m_TweetPostRect;
    public string m_PIN;
    public string m_TweetText;

    /// <summary>
    /// Lays out the GUI rectangles as fractions of the screen size; on a 1000x800 screen the PIN
    /// field starts at (100, 296) and is 600 by 40.
    /// </summary>
    void Awake()
    {
        /* Initialize state vars */
        m_LoginRect = new Rect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.1f);
        m_PinInputRect = new Rect(Screen.width * 0.1f, Screen.height * 0.37f, Screen.width * 0.6f, Screen.height * 0.05f);
        m_PinEnterRect = new Rect(Screen.width * 0.72f, Screen.height * 0.37f, Screen.width * 0.18f, Screen.height * 0.05f);
        m_TweetInputRect = new Rect(Screen.width * 0.1f, Screen.height * 0.5f, Screen.width * 0.6f, Screen.height * 0.05f);
        m_TweetPostRect = new Rect(Screen.width * 0.72f, Screen.height * 0.5f, Screen.width * 0.18f, Screen.height * 0.05f);
    }


    public bool HasPosted()
    {
        return hasPosted;
    }

    void AlertSuccess(string message)
    {
        hasPosted = true;
        isPosting = false;
        alertText.text = message;
    }

    void AlertFail(string message)
    {
        isPosting = false;
        alertText.text = message;
        // The failure text is set but then hidden at once, so it does not stay on screen.
        alertText.gameObject.SetActive(false);
    }

    void Alert(string message)
    {
        alertText.gameObject.SetActive(true);
        alertText.text = message;
    }
        
    void OnGUI()
    {
        // The controls are drawn only before login; after login FixedUpdate carries on with the
        // post.
        if (!SysTwitter.HasLogged)
        {
            if (GUI.Button(m_LoginRect, "Cancel Request"))
            {
                AlertFail("Cancelling");
                gameObject.SetActive(false);
            }

            if (GUI.Button(m_TweetPostRect, "Request Token"))
            {
                Alert("Confirm PIN");
                Singleton<SysTwitter>.I.GetRequestToken();
            }

            /* PIN */
            m_PIN = GUI.TextField(m_PinInputRect, m_PIN);
            if (GUI.Button(m_PinEnterRect, "Enter PIN"))
            {
                Alert("Entering PIN and Tweeting");
                Singleton<SysTwitter>.I.GetAccessToken(m_PIN);
            }
        }
    }

    public static string GetTwitterCaption()
    {
        return PostFacebookButton.GetFacebookCaption() + " #projectninja";
    }

    public void TwitterPress()
    {
        if (isPosting) return;

        hasPosted = false;
        isPosting = true;

        Alert("Connecting to Twitter\n(Confirm PIN)");
        CallTwitterInit();
        gameObject.SetActive(true);
    }

    void CallTwitterInit()
    {
        if (SysTwitter.HasLogged) return;
        Singleton<SysTwitter>.I.GetRequestToken();
    }

    void FixedUpdate()
    {
        if (SysTwitter.HasLogged && isPosting)
        {
            CallTwitterFeed();
        }
    }

    void CallTwitterFeed()
    {
        // Cleared first so the next FixedUpdate does not post the same tweet again.
        isPosting = false;
        gameObject.SetActive(false);
        Singleton<SysTwitter>.I.PostTweet(GetTwitterCaption());
        AlertSuccess("Tweeting Score");
    }
}
