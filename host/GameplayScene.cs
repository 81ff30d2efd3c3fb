// Stands in for the engine's scene files of the gameplay scenes, built in code.
using UnityEngine;

public static class GameplayScene
{
	public static void Build()
	{
	}

	// The first-play scene: the gameplay with the additive load system and the tutorial.
	public static void BuildFirstPlay()
	{
		Build();
	}
}
