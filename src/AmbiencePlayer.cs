using UnityEngine;

/// <summary>
/// A tile's ambience effects that follow the player model.
/// </summary>
public class AmbiencePlayer : MonoBehaviour
{
}
