using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// A run: the route, the lanes and the hero's moves, played through the host's gameplay and area scenes.
public class RunTests
{
	static RunnerHero Hero { get { return RunnerHero.current; } }

	// Plays mission 1 as the map's Play button does, through its system scene into the gameplay scene,
	// with the gameplay scene's own costume (no double jump or slide).
	static void Start()
	{
		Play.Start();
		MissionPlay.OpenMission(Missions.All()[0]);
		MainCharacterModel.selectedCostume = null;
		Assert.Contains("scene 3: Campaign Gameplay 3", Play.Do("frames 10", "screen"));
	}

	static int Score()
	{
		string line = Play.Do("screen").Split('\n').First(l => l.StartsWith("Score: "));
		return int.Parse(line.Substring(7), NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
	}

	[Fact]
	public void TheHeroRunsAlongTheTilesAndTheNextAreaIsAddedWhenTheAreaEnds()
	{
		Start();
		Run(30);
		int score = Score(), tiles = Hero.tileCanvas.loopCounts;
		float distance = Hero.hudSystem.currentScore.distanceCount;
		Run(120);
		Assert.True(Score() > score && Hero.hudSystem.currentScore.distanceCount > distance + 10);
		Assert.True(Hero.tileCanvas.loopCounts > tiles);
		// The area's loop ends as its boss's death ends it: the next area is added and the route goes on into it.
		Assert.Null(GameObject.Find("Area 1 Tiles"));
		Play.Do("send TileCanvas EndCurrentTile");
		Assert.True(Run(150, () => Hero.tileCanvas.currentTileSet == 1));
		Assert.NotNull(GameObject.Find("Area 1 Tiles"));
		Run(60);
		Assert.False(Hero.isDying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SwipesAndTheMoveButtonsChangeLaneUpToTheOuterLanes()
	{
		Start();
		Assert.Null(GameObject.Find("Left Lane"));
		float[] lanes = { -3, -3, 0, 3, 3 };
		string[] swipes = { "left", "left", "right", "right", "right" };
		for (int i = 0; i < 5; i++)
		{
			Play.Do("swipe " + swipes[i]);
			Run(30);
			Assert.Equal(lanes[i], Hero.GetSpotX());
		}
		// The move buttons stay only under the control schemes with keys, which nothing in the game picks.
		RunnerHero.controlScheme = ControlScheme.InvisibleKeysWithSwipe;
		try
		{
			Start();
			Play.Do("click Left Lane");
			Run(30);
			Assert.Equal(-3, Hero.GetSpotX());
			Play.Do("click Right Lane");
			Run(30);
			Assert.Equal(3, Hero.GetSpotX());
		}
		finally { RunnerHero.controlScheme = ControlScheme.Default; }
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void JumpAndSlideEndWithTheirAnimationAndAQueuedJumpFollows()
	{
		Start();
		// A second jump early in the first is queued (this costume has no double jump) and runs after it.
		Play.Do("swipe up", "frames 5", "swipe up");
		Assert.True(Hero.platformState == PlatformState.Jump && Hero.IsPlaying(0, "Jump"));
		Assert.True(Run(60, () => Hero.platformState == PlatformState.None));
		Run(5);
		Assert.True(Hero.platformState == PlatformState.Jump && Hero.IsPlaying(0, "Jump"));
		Assert.True(Run(60, () => Hero.platformState == PlatformState.None));
		Run(3);
		Play.Do("swipe down");
		Assert.True(Hero.platformState == PlatformState.Slide && Hero.IsPlaying(0, "Slide"));
		Assert.True(Run(60, () => Hero.platformState == PlatformState.None));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASwipeTowardTheTurnTakesItAndAMissedTurnKillsTheHero()
	{
		Start();
		// Past the pivot before a turn a balloon shows the turn; a swipe toward it before the turn pivot takes it.
		Assert.True(Run(600, () => Hero.tileCanvas.IsCurrentTileTurn() && Hero.currentPivot == 2, false));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<AlertBalloon>());
		Assert.True(Run(60, () => Hero.hudSystem.currentScore.swipeTurnCount == 1));
		Run(60);
		Assert.False(Hero.isDying);
		Assert.True(Run(1800, () => Hero.isDying, false));
		Assert.Equal(1, Hero.hudSystem.currentScore.swipeTurnCount);
		Assert.True(Hero.tileCanvas.IsCurrentTileTurn());
		Run(10);
		Assert.DoesNotContain("Score", Play.Do("screen"));
		Assert.NotNull(GameObject.Find("Revive Hud(Clone)"));
		// A route's container puts its pivots in order from each to the nearest next one, round a bend too.
		PivotContainer bend = Parts.Make<PivotContainer>("Bend", null, p => p.pivots = new System.Collections.Generic.List<Transform>());
		foreach (Vector3 v in new[] { new Vector3(8, 0, 0), new Vector3(0, 0, 5), new Vector3(8, 0, 5), Vector3.zero }) Parts.Go("Pivot", bend.transform).transform.localPosition = v;
		bend.Recalculate();
		Assert.Equal(new[] { 0f, 5, 5, 0 }, bend.pivots.Select(p => p.localPosition.z));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SectionMarkersChangeTheCameraAndTheSectionState()
	{
		Start();
		Assert.True(Run(900, () => Hero.currentAngle == CameraState.Sideview));
		Assert.Equal(MapSectionState.Walk, Hero.state);
		Assert.True(Run(300, () => Hero.currentAngle == CameraState.Default));
		Assert.Equal(MapSectionState.Default, Hero.state);
		Assert.Empty(Engine.Errors);
	}
}
