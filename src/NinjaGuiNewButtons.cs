/*
 * Touch buttons for lane moves and slashes whose behaviour depends on RunnerHero.controlScheme.
 * Each instance registers itself in a static three-slot array by buttonParameter. The static
 * holdTime, swiped and justSlashed values are shared by all buttons. In this class, holdTime and
 * justSlashed are only read, and swiped is only cleared. In the Default scheme, a short tap
 * release slashes. In the other schemes, attack buttons slash on release or on a swipe across
 * them, and move buttons send the hero left, middle or right.
 */
using UnityEngine;

public class NinjaGuiNewButtons : MonoBehaviour
{
    static public float holdTime = 0;
    static public bool swiped = false;
    static public bool justSlashed = false;

    public const float moveTimeLimit = 0.1f;

    static public NinjaGuiNewButtons[] button = new NinjaGuiNewButtons[3];
	public bool moveButton = false;
    public bool attackButton = false;

    public int buttonParameter;
    void Start()
    {

        // buttonParameter must be 0 to 2. It indexes the array and also selects the lane in
        // MoveCheck.
        button[buttonParameter] = this;

        // Outside the two invisible-key schemes, a button already flagged as a move button hides
        // itself, and any other button is turned into a move button.
        if ((RunnerHero.controlScheme != ControlScheme.InvisibleKeys) &&
            (RunnerHero.controlScheme != ControlScheme.InvisibleKeysWithSwipe)
            )
        {
            if (moveButton )
            {
                this.gameObject.SetActive(false);
                return;
            }
            else 
                moveButton = true;
        }

    }

    /// <summary>
    /// Slashes only on attack buttons outside the Default scheme, while the left mouse button is
    /// held and a swipe has been flagged. Clearing swiped means one swipe gives one slash.
    /// </summary>
    void CheckForSlash()
    {
        if (!attackButton)
        {
                    return;

        }
        if (RunnerHero.controlScheme == ControlScheme.Default)
                return;
        if (Input.GetMouseButton(0))

            if (swiped)
            {
                swiped = false;
                if (RunnerHero.DebugMode)
                    Debug.Log("xxx:"+ (buttonParameter-1) );
                RunnerHero.current.SlashButton();
                return;

            }


    }

	void OnMouseOver () {

        CheckForSlash();
	}

    void OnMouseEnter()
    {
        CheckForSlash();
    }

    void OnMouseDown()
    {

        if (RunnerHero.controlScheme != ControlScheme.Default)
            if (moveButton )
            {
                MoveCheck();
            }
    }

	void OnMouseUp()
	{
        // In the Default scheme, releasing after a hold under 0.2 s slashes unless a slash has
        // just happened. The method then returns, so no move is checked.
        if (RunnerHero.controlScheme == ControlScheme.Default)
        {
            if (justSlashed)
            {
                return;
            }
            if (holdTime < 0.2f)
            {
                RunnerHero.current.Slash(0);
            }

            return;
        }
        // TapToWalk skips the attack release but still allows the move check below.
        if (RunnerHero.controlScheme != ControlScheme.TapToWalk)
        {
            if (attackButton)
            {
                if (justSlashed)
                {
                    return;
                }
                if (holdTime < 0.2f)
                {
                    RunnerHero.current.SlashButton();
                }
            }
        }
		// A move button runs MoveCheck on both press and release, so a quick tap can call it
		// twice.
		if (RunnerHero.controlScheme != ControlScheme.Default)
			if (moveButton )
            {
                MoveCheck();
            }
	}

    void MoveCheck()
    {
        if (moveButton)
        {
            if (RunnerHero.DebugMode)
                Debug.Log("pressed1" + Time.time);
            // Holds longer than moveTimeLimit (0.1 s) are not treated as moves. Moves also need
            // the hero's allowButtonMove to be true.
            if (holdTime  > moveTimeLimit)
            {
                return;
            }
            if (RunnerHero.DebugMode)
                Debug.Log("pressed1x" + Time.time);
            if (!RunnerHero.current.allowButtonMove)
            {
                return;
            }
            if (RunnerHero.DebugMode)
                Debug.Log("pressed2" + Time.time);
            switch (buttonParameter)
            {
                case 0:
                    RunnerHero.current.MoveLeft();
                    break;
                case 1:
                    RunnerHero.current.MoveMiddle();
                    break;
                case 2:
                    RunnerHero.current.MoveRight();
                    break;

            }


        }
    }


}
