using UnityEngine;

/// <summary>
/// A character thumbnail; index is its place in the panel.
/// </summary>
public class CharacterUseButton : MonoBehaviour
{
	public int index;

	/// <summary>
	/// Shows this character on the title screen; does nothing if it is already shown.
	/// </summary>
	public void ChangeTo()
	{
		if (TitleScreen.current.currentCharacterId != index)
			TitleScreen.current.ChangeCharacter(index);
	}
}
