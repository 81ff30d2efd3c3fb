/*
 * Runs a bonus slot machine on a reward screen. Update drains spinDuration in real time, so the
 * spin runs even when Time.timeScale is zero, and calls Roll whenever a third of a unit has
 * passed. Until the player taps, a prompt shows once the duration drops below 10. The tap slows
 * the spin, and speed then decays until it turns negative. At that point ShowReward applies the
 * last rolled reward once, and the next tap closes the screen and ends the game.
 */
using UnityEngine;

/// <summary>
/// Serializable so reward entries can be edited as array elements in the Inspector.
/// </summary>
[System.Serializable]
public class SlotMachineReward
{
    public SlotMachineRewardType rewardType;
    public float rewardAmount;
    public Sprite rewardSprite;
}

public class SlotMachine : MonoBehaviour
{
    public SlotMachineReward[] reward;

    public GameObject bonusScreen;

	public UnityEngine.UI.Image spriteRenderer;
    public AudioClip audioRoll;
    public AudioClip audioBonusWin;
    public AudioClip audioBonusLose;

    int currentRoll;
    float spinDuration = 20;
    float speed = 10;
    /// <summary>
    /// The starting value of 21 cannot match any index unless there are more than 21 rewards, so
    /// the first roll is never shifted.
    /// </summary>
    int lastRandom = 21;
    bool tapped;

    public GameObject rewardText;
    int lastSpinInt = 21;
    bool rewardShown = false;
    void Roll()
    {
        //randomize
        int rewardIndex = Random.Range(0, reward.Length);
        // Avoids showing the same reward twice in a row: with 5 rewards, last 4 and a draw of 4,
        // the index becomes 5 % 5 = 0. With a single reward it stays 0.
        if (lastRandom == rewardIndex)
        {
            rewardIndex += 1;
        }
        rewardIndex = rewardIndex % reward.Length;
        lastRandom = rewardIndex;

        spriteRenderer.sprite = reward[rewardIndex].rewardSprite;
        if(GameSettings.GetSound())
        audio.PlayOneShot(audioRoll);
        
        currentRoll = rewardIndex;
    }


    void ShowReward()
    {
        bool win = false;
        // Keys, Rubies and Sakura are passed on through NextSlotMachineBonus, RandomCharacter sets
        // a flag, and Revive only counts as a win. Any other type plays the losing sound.
        switch (reward[currentRoll].rewardType)
        {
            case SlotMachineRewardType.Keys:
                RunnerHero.NextSlotMachineBonus = reward[currentRoll].rewardType;
                win = true;
                break;
            case SlotMachineRewardType.RandomCharacter:
                MainCharacterModel.randomCharacter = true;
                win = true;
                break;
            case SlotMachineRewardType.Revive:
                win = true;
                break;
            case SlotMachineRewardType.Rubies:
                win = true;
           		RunnerHero.NextSlotMachineBonus = reward[currentRoll].rewardType; 
                break;
            case SlotMachineRewardType.Sakura:
                win = true;
           		RunnerHero.NextSlotMachineBonus = reward[currentRoll].rewardType; 
                break;


        }
        rewardShown = true;
		if(GameSettings.GetSound())
       	{
	        if (win)
	        {
	            audio.PlayOneShot(audioBonusWin);
	        }
	        else
	        {
	            audio.PlayOneShot(audioBonusLose);
	        }
		}

    }


    float lastRealtime;
    float realTimeDelta;
    void Update()
    {
        // On the very first frame lastRealtime is still 0, so the delta stays 0 and the spin does
        // not jump.
        if (lastRealtime>0)
        {
            realTimeDelta = Time.realtimeSinceStartup - lastRealtime;
        }

        lastRealtime = Time.realtimeSinceStartup;

        // Negative speed means the spin has stopped. The reward is applied on the first such
        // frame, and every later frame only waits for a tap.
        if (speed < 0)
        {
            if (rewardShown == true)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    bonusScreen.SetActive(false);
                    RunnerHero.current.EndGame();
                }
            }
            else
            {
                ShowReward();
            }
            return;
        }

        // With the starting speed of 10, spinDuration falls from 20 to 10 in about one real
        // second, which is when the tap prompt appears.
        spinDuration-=realTimeDelta*speed;


        if (!tapped)
        {
            if (spinDuration < 10f)
            {
                if (!tapped)
                rewardText.gameObject.SetActive(true);

                if (Input.GetMouseButtonDown(0))
                {

                    rewardText.gameObject.SetActive(false);
                    // Speed 3 decays by 1.1 per second, so the reels stop roughly 3 / 1.1 ≈ 2.7
                    // seconds after the tap.
                    speed = 3;
                    tapped = true;
                }
            }
            else
            {
                rewardText.gameObject.SetActive(false);
            }
            // Rolls each time the duration crosses a third of a unit; for example, 19.9 gives 59
            // and 19.6 gives 58. At speed 10 that is about 30 rolls per second, capped by the
            // frame rate.
            if (lastSpinInt != (int)(spinDuration * 3f))
            {
                lastSpinInt = (int)(spinDuration * 3f);
                Roll();
            }
        }
        else
        {
            if (lastSpinInt != (int)(spinDuration * 3f))
            {
                lastSpinInt = (int)(spinDuration * 3f);
                Roll();
            }
            speed -= realTimeDelta*1.1f;
        }




    }

}
