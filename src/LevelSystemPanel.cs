using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The end screen's level bar. Init adds the run's XP at once and then fills the bar up to the
/// new level and XP.
/// </summary>
public class LevelSystemPanel : MonoBehaviour
{
	public Slider bar;
	public Text levelText;
	bool done = true;

	/// <summary>
	/// Levels up while the XP covers the current level's requirement; the rest is saved.
	/// </summary>
	public void Init(float xp)
	{
		int level = ScoreTable.currentLevel;
		float shownXp = ScoreTable.currentXP;
		float total = ScoreTable.currentXP + xp;
		while (!ScoreTable.IsLastLevel() && total >= ScoreTable.GetRequiredXP())
		{
			total -= ScoreTable.GetRequiredXP();
			ScoreTable.LevelUp();
		}
		if (!ScoreTable.IsLastLevel())
			ScoreTable.SaveExp((int)total);
		done = false;
		Show(level, shownXp);
		StartCoroutine(Fill(level, shownXp));
	}

	public bool LevelDone()
	{
		return done;
	}

	/// <summary>
	/// Waits for the end screen's allowChangeLevel, then fills one level per second of real time.
	/// </summary>
	IEnumerator Fill(int level, float xp)
	{
		EndScreenMission endScreen = GetComponentInParent<EndScreenMission>();
		while (endScreen != null && !endScreen.allowChangeLevel)
			yield return null;
		float last = Time.realtimeSinceStartup;
		while (level < ScoreTable.currentLevel || xp < ScoreTable.currentXP)
		{
			float need = ScoreTable.levelXp[level];
			xp += (Time.realtimeSinceStartup - last) * need;
			last = Time.realtimeSinceStartup;
			if (level < ScoreTable.currentLevel)
			{
				if (xp >= need)
				{
					xp = 0;
					level++;
				}
			}
			else if (xp > ScoreTable.currentXP)
				xp = ScoreTable.currentXP;
			Show(level, xp);
			yield return null;
		}
		done = true;
	}

	/// <summary>
	/// Levels show from 1, as on the HUD; the last level shows a full bar.
	/// </summary>
	void Show(int level, float xp)
	{
		levelText.text = (level + 1).ToString();
		bar.value = level < ScoreTable.levelXp.Length ? xp / ScoreTable.levelXp[level] : 1;
	}
}
