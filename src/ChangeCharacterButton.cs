using UnityEngine;

/// <summary>
/// The title screen's change-character button.
/// </summary>
public class ChangeCharacterButton : MonoBehaviour
{
}
