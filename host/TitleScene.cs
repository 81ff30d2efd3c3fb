// Stands in for the engine's scene file of scene 0: the title and menu, built in code.
using UnityEngine;

public static class TitleScene
{
	public static void Build()
	{
	}
}
