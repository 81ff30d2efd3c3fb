using UnityEngine;

/// <summary>
/// The hero's current buff. A timed buff lasts useLeft seconds, longer with its saved upgrade
/// level; a counted one (a character skill) has useLeft uses, one spent per activation.
/// </summary>
[System.Serializable]
public class BuffSkill
{
	public BuffSkills skill;
	public bool useSkill;
	public float useLeft;
	public bool isTime;
	private bool removed;
	private static int[] levels;

	public BuffSkill(BuffSkills skill)
	{
		this.skill = skill;
		isTime = skill != BuffSkills.None && skill != BuffSkills.BackStep && skill != BuffSkills.RunStep
			&& skill != BuffSkills.SlashAll && skill != BuffSkills.Sprint;
		useSkill = true;
		useLeft = isTime ? GetDuration() : 1;
	}

	/// <summary>
	/// Loads the saved upgrade levels, kept in PlayerPrefs as "BuffSkillLevel" + (int)skill.
	/// </summary>
	public static void Init()
	{
		levels = new int[System.Enum.GetValues(typeof(BuffSkills)).Length];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = PlayerPrefs.GetInt("BuffSkillLevel" + i);
		}
	}

	public static int GetBuffLevel(BuffSkills skill)
	{
		if (levels == null)
			Init();
		return levels[(int)skill];
	}

	public int GetBuffLevel()
	{
		return GetBuffLevel(skill);
	}

	/// <summary>
	/// Seconds a timed buff lasts: 8 at level 0 and 2 more per level.
	/// </summary>
	float GetDuration()
	{
		return 8f + 2f * GetBuffLevel();
	}

	/// <summary>
	/// Starts an inactive buff: a timed one gets its full time again, a counted one spends a use.
	/// False if it is already running, None, or out of uses.
	/// </summary>
	public bool ActivateSkill()
	{
		if (useSkill || skill == BuffSkills.None || (!isTime && useLeft < 1))
			return false;
		useSkill = true;
		if (isTime)
			useLeft = GetDuration();
		else
			useLeft--;
		return true;
	}

	public bool isUsableTime(BuffSkills skill)
	{
		return isTime && this.skill == skill && useSkill && useLeft > 0;
	}

	public bool isUsable(BuffSkills skill)
	{
		return !isTime && this.skill == skill && useSkill;
	}

	/// <summary>
	/// A running timed buff counts down and is removed at 0. A counted buff is removed once its
	/// last use is over (the hero clears useSkill after the use).
	/// </summary>
	public void Update()
	{
		if (removed || skill == BuffSkills.None)
			return;
		if (isTime && useSkill)
		{
			useLeft -= Time.deltaTime;
			if (useLeft > 0)
				return;
			useLeft = 0;
		}
		else if (isTime || useSkill || useLeft > 0)
		{
			return;
		}
		removed = true;
		RunnerHero.current.RemoveBuff();
	}
}
