/*
 * Fills a tip panel with a heading that names what last killed the player and a tip text taken
 * from the database. UpdateTip reads the static TipDatabase.nextTip for the heading and then
 * resets it to None, so each recorded death is reported once. On the title screen, Awake calls
 * UpdateTip itself and the heading is always Game Tips.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipPanel : MonoBehaviour {
	public TipDatabase database;
	public Text playerDeath;
	public Text gameTip;
	public bool titleScreen;

	void Awake()
	{
		if(titleScreen)
			UpdateTip();
	}
	public void UpdateTip()
	{
		playerDeath.text = GetDeathText();
		gameTip.text = database.GetTipText();
		// Once cleared, a later call with no new death recorded falls through to the default
		// heading.
		TipDatabase.nextTip = PlayerDeath.None;
	}
	string GetDeathText()
	{
		if(titleScreen)
			return "Game Tips";
		string retVal;
		retVal = GetDeathName(TipDatabase.nextTip);
		// The default case returns Game Tips, so None or any unlisted value skips the prefix; for
		// example Mook gives Death by an Enemy.
		if(retVal == "Game Tips")
			return retVal;
		retVal = "Death by " + retVal;
		return retVal;
	}
	public static string GetDeathName( PlayerDeath death )
	{
		string retVal;
		switch(death)
		{
		case PlayerDeath.TrapJump:
			retVal = "a Trap";
			break;
		case PlayerDeath.TrapSlide:
			retVal = "a Trap";
			break;
		case PlayerDeath.TrapStatic:
			retVal = "a Trap";
			break;
		case PlayerDeath.Mook:
			retVal = "an Enemy";
			break;
		case PlayerDeath.Berserker:
			retVal = "a Berserker";
			break;
		case PlayerDeath.Pitfall:
			retVal = "a Pit";
			break;
		case PlayerDeath.Boss:
			retVal = "a Boss";
			break;
		case PlayerDeath.Groggy:
			retVal = "Getting Stunned";
			break;
		case PlayerDeath.Projectile:
			retVal = "a Projectile";
			break;
		case PlayerDeath.Jumper:
			retVal = "a Jumper";
			break;
		default:
			retVal = "Game Tips";
			break;
		}
		return retVal;
	}
}
