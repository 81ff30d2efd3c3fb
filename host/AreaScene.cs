// Stands in for the engine's scene files of the area scenes that the tile canvas adds, built in code.
using System.Collections.Generic;
using UnityEngine;

public static class AreaScene
{
	// An area: a looping tile set (tagged as a section, so the hero starts its loop and MapSection when
	// the set begins) with straight tiles, a tile whose MapSection markers change the camera and state,
	// a turn tile and the transition tile that follows the end of the area. Its MapSectionLoopStart's
	// queue holds the area's enemy sections.
	public static void Build(int area)
	{
		GameObject set = Parts.Go("Area " + area + " Tiles");
		set.tag = "NewSection";
		PivotTileSets tiles = set.Add<PivotTileSets>(t => { t.sceneId = area; t.tileName = "Area " + area; });
		set.Add<MapSection>();
		tiles.mapSectionLoopStart = set.Add<MapSectionLoopStart>(l => { l.enableQueue = new Transform[0]; l.genericDoodads = new SpawnableData[0]; });
		tiles.tileAmbience = Parts.Make<TileAmbience>("Ambience", set.transform, a =>
		{
			a.ambiencePlayer = Parts.Make<AmbiencePlayer>("Player Ambience", a.transform);
			a.ambienceMainCharacter = Parts.Make<AmbienceMainCharacter>("Hero Ambience", a.transform);
		});
		GameTile section = Straight(set, "Section", GameTile.TileType.Default);
		Marker(section, 1, CameraState.Sideview, MapSectionState.Walk);
		Marker(section, 3, CameraState.Default, MapSectionState.Default);
		// Turns left by 90 degrees; the canvas flips it (FlipX) to a right turn half the time.
		GameTile turn = Tile(set, "Turn", GameTile.TileType.Default, 90, new Vector3(-10, -0.5f, 20), new Vector3(28, 1, 48),
			new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 0, 40), new Vector3(-20, 0, 40));
		turn.tile.tilePivot.pivots[2].gameObject.tag = "OnrailPivotTurn";
		tiles.gameTile = new[] { Straight(set, "Straight 1", GameTile.TileType.Default), Straight(set, "Straight 2", GameTile.TileType.Default),
			Straight(set, "Straight 3", GameTile.TileType.Default), section, turn, Straight(set, "Transition", GameTile.TileType.Transition) };
		EnemiesScene.Area(tiles);
		PickupsScene.Area(tiles);
		TutorialScene.Doodads(tiles.mapSectionLoopStart);
	}

	static GameTile Straight(GameObject set, string name, GameTile.TileType type)
	{
		return Tile(set, name, type, 0, new Vector3(0, -0.5f, 20), new Vector3(12, 1, 44),
			new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30), new Vector3(0, 0, 40));
	}

	// A tile: its ground and the pivots of its route.
	static GameTile Tile(GameObject set, string name, GameTile.TileType type, float rotationY, Vector3 center, Vector3 size, params Vector3[] pivots)
	{
		GameObject go = Parts.Go(name, set.transform);
		go.Add<BoxCollider>(b => { b.center = center; b.size = size; });
		PivotContainer route = Parts.Make<PivotContainer>("Pivots", go.transform, p => p.pivots = new List<Transform>());
		foreach (Vector3 v in pivots)
		{
			Transform t = Parts.Go("OnrailPivot" + route.pivots.Count.ToString("D3"), route.transform).transform;
			t.localPosition = v;
			route.pivots.Add(t);
		}
		return new GameTile { tile = go.Add<TileLoop>(l => { l.tilePivot = route; l.rotationY = rotationY; }), tileType = type };
	}

	// A section marker on a pivot: the hero applies its camera and state on reaching it.
	static void Marker(GameTile tile, int pivot, CameraState camera, MapSectionState state)
	{
		GameObject p = tile.tile.tilePivot.pivots[pivot].gameObject;
		p.tag = "NewSection";
		p.Add<MapSection>(m => { m.newCamera = camera; m.newState = state; });
	}
}
