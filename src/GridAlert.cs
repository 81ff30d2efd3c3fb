using UnityEngine;

/// <summary>
/// A lane's alert on the HUD grid; HudSystem turns it to the camera and eases its sprite.
/// </summary>
public class GridAlert : MonoBehaviour
{
	public SpriteRenderer sprite;
}
