/*
 * Shows a native rate-this-app prompt through an imported function and handles the reply, which
 * arrives as a string. The choice is kept under the "rate" key across runs: a reply of 2 stores
 * -1, which makes RateMyApp do nothing from then on, and a reply of 1 opens a web address.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class RateAppScript : MonoBehaviour {

    private int mRate;

    [DllImport ("__Internal")]
    private static extern void _RateMyApp( string title, string message, string cancel, string label1, string label2);

    private static string RATE = "rate";

    void OnEnable()
    {
        if (PlayerPrefs.HasKey(RATE))
        {
            mRate = PlayerPrefs.GetInt(RATE);
        }
        else
        {
            // On first run this stores the default 0, so the key exists afterwards.
            PlayerPrefs.SetInt(RATE, mRate);
        }
    }

    // Use this for rating the app
	public void RateMyApp () {
        if (mRate == -1) return;
        _RateMyApp ( "Rate Yurei Ninja", "Enjoyed our Game, consider rating it!", "Maybe Later", "Sure", "I'll pass");
	}

    public void UserFeedback(string id)
    {
        int response;

        if (int.TryParse(id, out response))
        {
            switch (response)
            {
                case 1:
                    Application.OpenURL("http://itunes.com");
                    break;

                case 2:
                    mRate = -1;
                    PlayerPrefs.SetInt(RATE, mRate);
                    break;
            }
        }

        if (RunnerHero.DebugMode)
        {
            Debug.Log(id);
        }
    }
}
