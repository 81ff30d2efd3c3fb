using UnityEngine;

/// <summary>
/// A tile's ambience effects that follow the hero.
/// </summary>
public class AmbienceMainCharacter : MonoBehaviour
{
}
