// Stands in for the engine's build settings: the game's scenes by index and name, each built in code.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene(0, "Title Screen", TitleScene.Build);
		Engine.RegisterScene(1, "Scene Select", SceneSelect);
		Engine.RegisterScene(2, "Loading", Loading);
		for (int i = 3; i <= 5; i++) Engine.RegisterScene(i, "Campaign Gameplay " + i, GameplayScene.Build);
		// The system scenes of chapters 0-2 (GameIntroScreen.GetSystemScene).
		for (int i = 0; i < 3; i++) Engine.RegisterScene(6 + i, "System " + i, Loading);
		// The area scenes that the tile canvas adds (AdditiveLoadSystem.GetAreaWithChapter).
		for (int i = 0; i < 9; i++) { int area = i; Engine.RegisterScene(9 + i, "Area " + i, () => AreaScene.Build(area)); }
		Engine.RegisterScene(18, "Additive Load System", GameplayScene.BuildFirstPlay);
	}

	// A loading scene: its LoadingScreen loads LoadingScreen.gotoScene.
	static void Loading()
	{
		Parts.Make<LoadingScreen>("Loading Screen");
		Parts.Text("Loading Text", null, "Loading...");
	}

	// The debug scene switcher.
	static void SceneSelect()
	{
		Parts.Make<SceneLoader>("Scene Loader");
	}
}
