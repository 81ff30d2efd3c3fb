// Stands in for the engine's scene files of the area scenes that the tile canvas adds, built in code.
using UnityEngine;

public static class AreaScene
{
	public static void Build(int area)
	{
	}
}
