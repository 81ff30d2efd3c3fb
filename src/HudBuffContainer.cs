using UnityEngine;

/// <summary>
/// The HUD's buff icon: one icon object per BuffSkills member (by its int value) and a level
/// label.
/// </summary>
public class HudBuffContainer : MonoBehaviour
{
	public GameObject[] icons;
	public TextMesh text;
	BuffSkills buff = BuffSkills.None;

	public bool HasBuff()
	{
		return buff != BuffSkills.None;
	}

	public void RemoveBuff()
	{
		ChangeBuff(BuffSkills.None);
	}

	public bool HasText()
	{
		return text != null;
	}

	public void SetText(string label)
	{
		text.text = label;
	}

	/// <summary>
	/// Shows only the icon of skill; None hides them all and the label.
	/// </summary>
	public void ChangeBuff(BuffSkills skill)
	{
		buff = skill;
		for (int i = 0; i < icons.Length; i++)
		{
			if (icons[i] != null)
				icons[i].SetActive(i == (int)skill && skill != BuffSkills.None);
		}
		if (text != null)
			text.gameObject.SetActive(skill != BuffSkills.None);
	}
}
