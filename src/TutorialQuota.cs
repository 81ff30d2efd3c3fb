/*
 * Shows a tutorial goal, such as a count of enemies to beat, and finishes the tutorial once it is
 * met. On its first frame Update records the hudSystem quota counter as a baseline and measures
 * progress against it. It builds the label from GetPrefix, the remaining count and GetSuffix. When
 * progress reaches quotaEnd it optionally spawns an object and calls FinishTutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuota : MonoBehaviour
{
	public TutorialObject tutorialParent;
	public Text quotaText;
	public int quotaEnd = 5;
	public TutorialCondition tutorialCondition;
	public CanvasGroup canvas;
	public GameObject spawnAtEnd;
	public string forceSuffix = string.Empty;
	/// <summary>
	/// Negative means no baseline yet; the first Update replaces it with the counter's value.
	/// </summary>
	int quotaStart = -1;

	void Awake()
	{
		if(RunnerHero.DebugMode)
		{
			// In debug mode any goal above 2 is capped at 2.
			if(quotaEnd > 2)
				quotaEnd = 2;
		}
	}
	
	string GetPrefix()
	{
		switch(tutorialCondition)
		{
		case TutorialCondition.AvoidCollectTutorial:
			return "Collect";
		case TutorialCondition.BuffTutorial:
			return "Collect";
		case TutorialCondition.CollectRubies:
			return "Collect";
		case TutorialCondition.GeneralTutorial:
			return "General";
		case TutorialCondition.KillTutorial:
			return "Beat";
		case TutorialCondition.ShurikenTutorial:
			return "Shuriken";
		case TutorialCondition.SwipeKillTutorial:
			return "Swipe Slash";
		case TutorialCondition.SwipeTurnTutorial:
			return "Turn in a";
		case TutorialCondition.TapTutorial:
			return "Beat";
		case TutorialCondition.SlashAllTutorial:
			return "Use";
		}
		// Conditions not listed give an empty prefix, so the label starts with a space.
		return string.Empty;
	}
	
	string GetSuffix()
	{
		int currentCount = RunnerHero.current.hudSystem.GetTutorialQuota( tutorialCondition ) - quotaStart;
		// A forceSuffix of two or more characters replaces the built-in nouns; it stays singular
		// when one or fewer remain and gets an s otherwise.
		if(forceSuffix.Length > 1)
		{
			if(quotaEnd - currentCount <= 1)
				return forceSuffix;
			else
				return forceSuffix + "s";
		}
		// Singular wording when one or fewer remain, for example quotaEnd 5 with 4 counted gives
		// Beat 1 Enemy; conditions without a singular form fall through to the plural switch.
		if(quotaEnd - currentCount <= 1)
		{
			switch(tutorialCondition)
			{
			case TutorialCondition.AvoidCollectTutorial:
				return "Ruby";
			case TutorialCondition.CollectRubies:
				return "Ruby";
			case TutorialCondition.KillTutorial:
				return "Enemy";
			case TutorialCondition.ShurikenTutorial:
				return "Enemy";
			case TutorialCondition.SwipeKillTutorial:
				return "Enemy";
			case TutorialCondition.TapTutorial:
				return "Enemy";
			}
		}
		switch(tutorialCondition)
		{
		case TutorialCondition.SlashAllTutorial:
			return "Slash All Skill";
		case TutorialCondition.AvoidCollectTutorial:
			return "Rubies";
		case TutorialCondition.BuffTutorial:
			return "Speed Up Boost";
		case TutorialCondition.CollectRubies:
			return "Rubies";
		case TutorialCondition.KillTutorial:
			return "Enemies";
		case TutorialCondition.ShurikenTutorial:
			return "Enemies";
		case TutorialCondition.SwipeKillTutorial:
			return "Enemies";
		case TutorialCondition.TapTutorial:
			return "Enemies";
		case TutorialCondition.SwipeTurnTutorial:
			return "Corner Once";
		}
		return string.Empty;
	}
	
	void Update()
	{
		if(quotaStart < 0)
			quotaStart = RunnerHero.current.hudSystem.GetTutorialQuota( tutorialCondition );
		
		RunnerHero.current.hudSystem.tutorial = true;
		// Progress counts from the baseline, so events before this object's first frame are
		// ignored: a baseline of 7 and a counter of 9 give 2.
		int currentCount = RunnerHero.current.hudSystem.GetTutorialQuota( tutorialCondition ) - quotaStart;
		string quotaString = GetPrefix() + " ";
		// SwipeTurnTutorial shows no count; its label reads Turn in a, then Corner Once.
		if(tutorialCondition != TutorialCondition.SwipeTurnTutorial)
			quotaString += (quotaEnd - currentCount).ToString();
		
		quotaString += " " + GetSuffix();
		quotaText.text = quotaString;
		if(tutorialCondition == TutorialCondition.BuffTutorial)
		{
			// In the buff tutorial the panel is hidden with alpha 0 once any power-up is scored;
			// the quota check below still runs.
			if(RunnerHero.current.hudSystem.currentScore != null && RunnerHero.current.hudSystem.currentScore.powerups > 0)
			{
				canvas.alpha = 0;
			}
		}
		
		// At the goal, the optional spawnAtEnd is instantiated before FinishTutorial is called.
		if(currentCount >= quotaEnd)
		{
			if(spawnAtEnd != null)
				GameObject.Instantiate(spawnAtEnd);
			tutorialParent.FinishTutorial();
		}
	}

}
