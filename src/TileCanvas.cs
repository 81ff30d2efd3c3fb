/*
 * Builds the runner's track as a rolling chain of three tile slots drawn from the active tile set.
 * Each new tile is placed so its pivots join the previous tile's, and some tiles are mirrored at
 * random. GetCurrentPivotRoute drives the chain: its first call runs StartLoop to fill all three
 * slots, and each later call adds one tile through AddLoop, which picks an id with GetUsableId and
 * shifts the slots with PushLoop. EndLoop marks the set as done and starts an additive scene load
 * of the next set; once loading ends, the set switches and a transition tile is placed. The class
 * also paces collectable spawns with running countdowns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileCanvas : MonoBehaviour {
	
	public bool debugNoSpawn = false;
	
	public SpawnableData genericEnemySpawn;
	public SpawnableData[] genericCollectableSpawn;
	public SpawnableData[] rareCollectableSpawn;
	
	public PivotTileSets[] tileSet;
	/// <summary>
	/// Per slot index, records that LoadTile has found a set in the loaded scenes;
	/// PreloadNextTileSet skips the scene load for flagged slots.
	/// </summary>
	private bool[] tileSetAsyncScenesLoaded;
	public bool randomTileSet = false;
	
	[HideInInspector] public int loopCounts = 0;
	/// <summary>
	/// Slot 0 is the tile behind, 1 the current tile whose pivots form the route, 2 the tile ahead.
	/// Each slot refers to the set's own TileLoop object, not a copy, so one tile cannot sit in two
	/// slots at once.
	/// </summary>
	private TileLoop[] currentLoop = new TileLoop[3];
	/// <summary>
	/// Game tile ids of the three slots; ReverseAllId makes them negative after a set change so
	/// they match no id of the new set.
	/// </summary>
	private int[] currentLoopId = new int[3];
	private bool isLoop = false;
	private bool loopEnded = false;
	
	private bool isRandom = false;
	/// <summary>
	/// Running countdowns: the buff one is only grown and read out here, the sakura one is
	/// decremented per eligible collectable request.
	/// </summary>
	private float nextCollectableBuff = 0;
	private float nextCollectableSakura = 0;
	
	public bool debugSpawnLots = false;
	public int debugBuff = -1;
	
	/// <summary>
	/// One-shot static override: when 0 or above, the next NextTileSet uses this index and then
	/// resets it to -1.
	/// </summary>
	public static int ForceMap = -1;
	
	public Vector3 jumpPosition = Vector3.zero;
	public Vector3 jumpRotation = Vector3.zero;
	private Quaternion routeRotation = Quaternion.identity;
	
	private bool generateTransitionTile = false;
	
	public SpawnableData GetCollectableSpawn(bool enemyloot) {
		return GetCollectableSpawn(enemyloot,true);
	}
	
	/// <summary>
	/// Returns generic[0] unless, with the tutorial skipped and not enemy loot, the sakura
	/// countdown drops below zero; then it reschedules and returns generic[1]. A choice that cannot
	/// spawn falls back to generic[0].
	/// </summary>
	public SpawnableData GetCollectableSpawn(bool enemyloot,bool spawnRare) {	
		SpawnableData returnData = genericCollectableSpawn[0];
		
		if (TutorialObject.tutorialSkip && !enemyloot) {
			nextCollectableSakura--;
			if (nextCollectableSakura < 0) {
				RandomizeNextSakuraDistance();
				returnData = genericCollectableSpawn[1];
			}
		}

		if (!returnData.CanSpawn()) {
			returnData = genericCollectableSpawn[0];
		}
		
		return returnData;
	}
	
	public float NextCollectableBuffDistance() {
		return nextCollectableBuff;
	}
	
	public void RandomizeNextBuffDistance() {
		// Base of 30 to 39 (the int max of Random.Range is exclusive), scaled up with speed: at
		// speed 1.2 and roll 5, 35 * (1 + 0.2 * 3) = 56, or 50.4 with a costume that allows more
		// buffs.
		float distance = (30 + Random.Range(0,10)) * (1+(RunnerHero.current.GetSpeedValue()-1.0f)*3);
		if (RunnerHero.current.playerModel.costume != null) {
			if (RunnerHero.current.playerModel.costume.CanMoreBuff()) {
				distance *= 0.9f;
			}
		}
		
		// Added rather than assigned, so whatever is left of the previous countdown carries over.
		nextCollectableBuff += distance;
	}
	public void RandomizeNextSakuraDistance() {
		// 120 to 209 divided by speed, so faster runs get shorter gaps: speed 1.5 and roll 30 give
		// 150 / 1.5 = 100.
		float distance = (120 + Random.Range(0,90)) * (1.0f/RunnerHero.current.GetSpeedValue());
		
		nextCollectableSakura += distance;
	}
	
	/// <summary>
	/// Static slot index that LoadTile is filling; AddTile consumes it and resets it to -1.
	/// </summary>
	public static int currentTileLoad = -1;
	
	public SpawnableData GetRareCollectable() {
		return GetRareCollectable(-1);
	}

	/// <summary>
	/// Returns null while the SpeedUp skill is usable or if any rare entry cannot spawn. Otherwise
	/// it returns a random entry, or the entry at forceCollectable when that is 0 or more.
	/// </summary>
	public SpawnableData GetRareCollectable(int forceCollectable) {
		if (RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp)) {
			return null;
		}
		
		for (int i=0;i <rareCollectableSpawn.Length;i++) {
			if (!rareCollectableSpawn[i].CanSpawn()) {
				return null;
			}
		}
		
		int randomItemId = Random.Range(0,rareCollectableSpawn.Length);
		if(forceCollectable >= 0) { randomItemId = forceCollectable; };
		return rareCollectableSpawn[randomItemId];
	}
	
	private bool firstGenerate = true;
	/// <summary>
	/// True on the first call only. The same flag shifts the first-spawn checks in AddLoop and
	/// GetUsableId by one loop count.
	/// </summary>
	public bool IsFirstGenerate() {
		if (firstGenerate) {
			firstGenerate = false;
			return true;
		}
		
		return false;
	}
	
	public bool HasNextTileSet() {
		// True whenever currentTileSet is below the set count, the last index included.
		return tileSet.Length >= (currentTileSet+1);
	}
	
	/// <summary>
	/// Once the next set's scene has finished loading, the next AddLoop switches sets and places
	/// the new set's transition tile.
	/// </summary>
	public void EndLoop() {
		PreloadNextTileSet();
		
		RunnerEnemySpawner.tileJustEnded = true;
		generateTransitionTile = true;
		loopEnded = true;
	}
	
	/// <summary>
	/// A tile counts as a turn when it may not appear on the rear path or has a nonzero rotationY;
	/// the current slot is checked first, then the next.
	/// </summary>
	public bool IsCurrentAndNextTileTurn() {
		if (currentLoop[1] == null) return false;
		
		if (currentLoop[1].allowedOnRear == false || currentLoop[1].rotationY!=0) {
			return true;
		}
		
		if (currentLoop[2] == null) return false;
		if (currentLoop[2].allowedOnRear == false || currentLoop[2].rotationY!=0) {
			return true;
		}	
		
		return false;
	}
	
	public bool IsCurrentTileTurn() {
		if (currentLoop[1] == null) return false;
		
		if (currentLoop[1].allowedOnRear == false || currentLoop[1].rotationY!=0) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same turn test, applied to slot 0, the tile behind.
	/// </summary>
	public bool IsLastTileTurn() {
		if (currentLoop[0] == null) return false;
		
		if (currentLoop[0].allowedOnRear == false || currentLoop[0].rotationY!=0) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Also true while loopCounts is below the tile count of the current set.
	/// </summary>
	public bool HasNext() {
		if (HasNextTileSet()) {
			return true;
		}
		
		return (GetGameTiles().Length >= loopCounts+1);
	}
	
	public int currentTileSet = -1;
	public int GetCurrentTileSet() {
		// Clamps into the array range and writes the clamped value back to currentTileSet.
		if (currentTileSet >= tileSet.Length) currentTileSet = tileSet.Length-1;
		if (currentTileSet < 0) currentTileSet = 0;
		
		return currentTileSet;
	}
	
	/// <summary>
	/// Searches every PivotTileSets in the loaded scenes and maps each one onto a slot by sceneId
	/// modulo 3. AddTile stores only the first match because it clears currentTileLoad, but any
	/// match marks the slot as loaded.
	/// </summary>
	public void LoadTile (int id) {
		if (tileSetAsyncScenesLoaded[id]) return;
		currentTileLoad = id;
		
		PivotTileSets[] allTiles = (PivotTileSets[])FindObjectsOfType(typeof(PivotTileSets));
		foreach (PivotTileSets tiles in allTiles) {
			if (tiles.sceneId%3 == id) {
				AddTile(tiles);
				tileSetAsyncScenesLoaded[id] = true;
			}
		}
	}
	
	public void AddTile(PivotTileSets newTileSet) {
		if (currentTileLoad < 0) return;
		tileSet[currentTileLoad] = newTileSet;
		
		currentTileLoad = -1;
	}
	
	/// <summary>
	/// Falls back to a synchronous scene search when the slot is empty; the result can still be
	/// null if no loaded set maps to that slot.
	/// </summary>
	public PivotTileSets GetTileSet() {
		int setId = GetCurrentTileSet();
		if (tileSet[setId] == null) {
			LoadTile(setId);
		}
		
		return tileSet[GetCurrentTileSet()];
	}
	
	public GameTile[] GetGameTiles() {
		return tileSet[GetCurrentTileSet()].gameTile;
	}
	
	/// <summary>
	/// Nonnegative ids map to -id-1 (0 becomes -1, 2 becomes -3), so IsUsed no longer excludes any
	/// index of the new set; negative ids stay as they are.
	/// </summary>
	private void ReverseAllId() {
		for (int i=0;i <currentLoopId.Length;i++) {
			if (currentLoopId[i] >= 0) {
				currentLoopId[i] *= -1;
				currentLoopId[i]--;
			}
		}
	}
	
	public void PreloadNextTileSet() {
		// The index wraps: with three sets and currentTileSet 2 it is 0.
		int nextIdx = ((currentTileSet+1)%tileSet.Length);
		if (nextIdx >= tileSet.Length) nextIdx = tileSet.Length-1;
		if (nextIdx < 0) nextIdx = 0;
		
		// This flag is set by LoadTile when it finds the set in the scene, not when the scene load
		// ends.
		if (tileSetAsyncScenesLoaded[nextIdx]) return;
		
		StartCoroutine(AdditiveLoadNextTile(nextIdx));
	}
	
	/// <summary>
	/// True while an additive load runs; set switching and transition tiles wait for it to clear.
	/// </summary>
	private bool nextTileIsLoading = false;
	
		/// <summary>
		/// Shows the load screen and waits one frame. It then loads the area scene additively at
		/// low background priority and polls every frame until the load is done, then signals the
		/// load screen.
		/// </summary>
		private IEnumerator AdditiveLoadNextTile(int loadScene) {
		nextTileIsLoading = true;
		
		RunnerHero.current.AddSuddenLoadScreen();
		yield return null;
		
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(AdditiveLoadSystem.GetAreaWithChapter(loadScene));
		while (!async.isDone) {
			yield return null;
		}
		
		SuddenLoadScreen.finishedLoading = true;
		nextTileIsLoading = false;
		
		yield return async;
	}
	
	public static bool JustChangedTileSet = false;
	
	/// <summary>
	/// Random mode draws 1 to Length, steps once more if the draw equals the current set, and wraps
	/// values at or past Length to 0. For example, with 3 sets and current set 1, a draw of 0
	/// becomes 1 and then 2.
	/// </summary>
	public bool NextTileSet() {
		if (randomTileSet) {
			int nextTile = Random.Range(0,tileSet.Length);
			nextTile++;
			if (nextTile == currentTileSet) {
				nextTile++;
			}
			
			currentTileSet = nextTile;
		} else {
			currentTileSet++;
		}
		
		if (currentTileSet < 0) currentTileSet = 0;
		if (currentTileSet >= tileSet.Length) currentTileSet = 0;
		
		if (ForceMap >= 0) currentTileSet = ForceMap;
		ForceMap = -1;
		
		// Runs before the counters reset, so ids from the previous set no longer block indices of
		// the new set.
		ReverseAllId();
		
		loopCounts = 0;
		isLoop = false;
		loopEnded = false;
		isRandom = false;
		
		
		// When a map name is already shown, the new name waits for the next GetUsableId call.
		if (RunnerHero.current.hudSystem.hasMapName == false) {
			RunnerHero.current.hudSystem.SetTileName(GetTileSet());
		} else {
			JustChangedTileSet = true;
		}
		
		GetTileSet().tileAmbience.UseAmbience();
		
		RunnerHero.current.ActivateSection(GetTileSet().transform);
		
		// Loop sets pick tiles at random until EndLoop. Other sets play their tiles in order until
		// the count runs out.
		if (GetTileSet().IsLoop()) {
			isLoop = true;
			loopEnded = false;
			isRandom = true;
		}
		
		return true;
	}
	
	/// <summary>
	/// Joins the pivots of slots start through end (inclusive), in slot order, into one array.
	/// </summary>
	private Transform[] FusePivot (int start, int end) {
		int pivotCount = 0;
		for (int i=start;i<=end;i++) {
			pivotCount += currentLoop[i].tilePivot.pivots.Count;
		}
		
		Transform[] pivotResult = new Transform[pivotCount];
		int currentCount = 0;
		for (int i=start;i<=end;i++) {
			for (int p=0;p<currentLoop[i].tilePivot.pivots.Count;p++) {
				pivotResult[currentCount] = currentLoop[i].tilePivot.pivots[p];
				currentCount++;
			}
		}
		
		return pivotResult;
	}
	
	public Transform[] GetCurrentPivotRouteTutorialStart() {
		return FusePivot(0,1);
	}
	
	/// <summary>
	/// Called once per tile. The first call fills all slots and returns the current tile's pivots;
	/// later calls add one tile first. When the last set runs out, it sets endReached, which stops
	/// AddLoop, and returns slots 1 and 2 joined.
	/// </summary>
	public Transform[] GetCurrentPivotRoute() {
		if (loopCounts == 0) {
			StartLoop();
			return currentLoop[1].tilePivot.pivots.ToArray();
		}
		
		AddLoop();
			
		if ((!isLoop && loopCounts >= GetGameTiles().Length) || (loopEnded && nextTileIsLoading == false)) {
			if ((currentTileSet+1) >= tileSet.Length) {
				endReached = true;
				return FusePivot(1,2);
			}
		}
		
		return currentLoop[1].tilePivot.pivots.ToArray();
	}
	
	private bool IsUsed(int id) {
		return (currentLoopId[0]==id || currentLoopId[1]==id || currentLoopId[2]==id);
	}
	
	private bool queueTurnTile = false;
	/// <summary>
	/// Chooses the next tile id. Drift tutorial steps queue a turn tile. A finished set switches
	/// sets and returns 0. Non-random sets return tiles in order, so loopCounts 2 gives id 2.
	/// Random sets collect the ids that pass the filters and are in no slot.
	/// </summary>
	private int GetUsableId() {
		if (RunnerHero.current.currentTutorial != null) {
			if (RunnerHero.current.currentTutorial.tutorialAction == TutorialAction.Drift || RunnerHero.current.currentTutorial.tutorialAction == TutorialAction.DriftEnd) {
				if (RunnerHero.current.currentTutorial.tutorialAction == TutorialAction.Drift) {
					RunnerHero.current.currentTutorial.tutorialAction = TutorialAction.DriftEnd;
				}
				tileSet[currentTileSet].RemoveTutorialIntroHackFix();
				
				QueueTurnTile();
			}
		}
		
		// Shows a set name that NextTileSet deferred.
		if (JustChangedTileSet) {
			JustChangedTileSet = false;
			RunnerHero.current.hudSystem.SetTileName(GetTileSet());
		}
		
		if (loopEnded && nextTileIsLoading == false) {
			NextTileSet();
			return 0;	
		}
		
		if (!isRandom) {
			if ((!isLoop && loopCounts >= GetGameTiles().Length) || (loopEnded && nextTileIsLoading == false)) {
				NextTileSet();
				return 0;
			} 
			
			return loopCounts%GetGameTiles().Length;
		}
		
		// Candidate ids fill the front of this array, and possibleAmount counts them.
		int[] possibleGround = new int[GetGameTiles().Length];
		int possibleAmount = 0;
		
		GameTile[] checkThese = GetGameTiles();
		for (int i=0;i<possibleGround.Length;i++) {
			if (checkThese[i].tileType == GameTile.TileType.TutorialIntro) {
				continue;
			}
			
			if (checkThese[i].tileType == GameTile.TileType.DebugNever) {
				continue;
			}
			
			// Boss battles and backward scenes never take turn tiles, even when a turn is queued.
			if ((RunnerHero.current.IsBossBattle() || RunnerHero.current.BackwardScene()) && (checkThese[i].tile.allowedOnRear == false || checkThese[i].tile.rotationY != 0)) {
				continue;
			}
			
			// A queued turn keeps only tiles with a nonzero rotationY. If the last index is
			// reached with no candidate and that tile is straight, the scan starts again with the
			// queue cleared. The filters then apply normally from index 0.
			if (queueTurnTile) {
				// Only the last index gets the restart check; when candidates already exist, it
				// goes on to IsUsed without a rotation test.
				if (i == possibleGround.Length-1) {
					if (checkThese[i].tile.rotationY == 0 && possibleAmount == 0) {
						i = -1;
						queueTurnTile = false;
						continue;
					}
				} else {
					if (checkThese[i].tile.rotationY == 0) {
						continue;
					}
				}
			} else {
				// Without a queued turn, transition tiles are excluded, turn tiles are excluded in
				// the first three tiles or while turns are disallowed, and NeverZero and
				// AlwaysFirst tiles are excluded on the very first spawn.
				if (checkThese[i].tileType == GameTile.TileType.Transition) {
					continue; //only used on endings
				}
				
				if (loopCounts <= 2) {
					if (checkThese[i].tile.allowedOnRear == false || checkThese[i].tile.rotationY!=0) {
						continue;
					}
				}
				
				if (!RunnerHero.current.isTurnTileAllowed()) {
					if (checkThese[i].tile.allowedOnRear == false || checkThese[i].tile.rotationY!=0) {
						continue;
					}	
				}
				
				// Equals -1 only when firstGenerate is still set and loopCounts is 0.
				if ((loopCounts - (firstGenerate ? 1 : 0)) == -1) {
					//first spawn
					if (checkThese[i].tileType == GameTile.TileType.NeverZero) {
						continue;
					} else if (checkThese[i].tileType == GameTile.TileType.AlwaysFirst) {
						continue;
					}
				}
			}
			
			// Slots are checked before AddLoop shifts them, so the tile about to leave slot 0 is
			// excluded too.
			if (IsUsed(i)) {
				continue;
			}
			
			possibleGround[possibleAmount] = i;
			possibleAmount ++;
		}

		if (queueTurnTile) {
			queueTurnTile = false;
		}
		
		// With no candidates, Random.Range(0,0) returns 0, and the untouched array then yields id
		// 0.
		Random.seed += 25;
		return possibleGround[Random.Range(0,possibleAmount)];
	}
	
	public void QueueTurnTile() {
		queueTurnTile = true;
	}
	
	/// <summary>
	/// Tutorial runs start on the first TutorialIntro tile and skipped tutorials on the first
	/// AlwaysFirst tile; if the set has neither, a normal pick is made.
	/// </summary>
	private int GetFirstId() { 
		GameTile[] checkThese = GetGameTiles();
		
		for (int i=0;i<checkThese.Length;i++) {
			if (TutorialObject.tutorialSkip == false) {
				if (checkThese[i].tileType != GameTile.TileType.TutorialIntro) {
					continue;
				}
			} else {
				if (checkThese[i].tileType != GameTile.TileType.AlwaysFirst) {
					continue;
				}
			}
			
			return i;
		}
		
		return GetUsableId();
	}
	
	/// <summary>
	/// Takes the set's first Transition tile, or makes a normal pick if there is none.
	/// </summary>
	private int GetTransitionId() { 
		GameTile[] checkThese = GetGameTiles();
		for (int i=0;i<checkThese.Length;i++) {
			if (checkThese[i].tileType != GameTile.TileType.Transition) {
				continue;
			}
			
			return i;
		}
		
		return GetUsableId();
	}
	
	public float GetRotationY() {
		return currentLoop[1].rotationY;
	}
	
	/// <summary>
	/// Loads a game tile into a slot and hides the tile it replaces. It first resets rotationY and
	/// the x and z scale to positive, then on a coin flip mirrors FlipX tiles by negating both, so
	/// the turn direction follows the mirror.
	/// </summary>
	private void ForceChangeTile(int loopNumber, int id) {
		if (currentLoop[loopNumber]) currentLoop[loopNumber].gameObject.SetActive(false);
		GameTile tileBlock = GetGameTiles()[id];
		currentLoop[loopNumber] = tileBlock.tile;
		
		// An intro tile hides slot 0.
		if (tileBlock.tileType == GameTile.TileType.TutorialIntro) {
			currentLoop[0].gameObject.SetActive(false);
		}
		
		Random.seed ++;
		
		Vector3 oldScale = currentLoop[loopNumber].transform.localScale;
		currentLoop[loopNumber].rotationY = Mathf.Abs(currentLoop[loopNumber].rotationY);
		oldScale.x = Mathf.Abs(oldScale.x); 
		oldScale.z = Mathf.Abs(oldScale.z); 
		
		if (Random.Range(0,2)==0 || (RunnerHero.DebugMode && Input.GetKeyDown(KeyCode.LeftControl))) {
			if (GetGameTiles()[id].tile.flipType == TileLoop.FlipType.FlipX) {
				currentLoop[loopNumber].rotationY *= -1;
				oldScale.x *= -1;
			}
		} 
		
		currentLoop[loopNumber].transform.localScale = oldScale;
		
		currentLoop[loopNumber].gameObject.SetActive(true);
		
		currentLoopId[loopNumber] = id;
	}
	
	public IEnumerator ActivateTileDelayed(int loopNumber) {
		yield return new WaitForEndOfFrame();
		// For enemy optimization to take account the activated collider
		currentLoop[loopNumber].gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		currentLoop[loopNumber].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Switches to the starting set and fills slots 0, 1 and 2, then moves all three tiles 100
	/// units back along world z.
	/// </summary>
	public void StartLoop() {
		NextTileSet();
		AddLoop();

		AddLoop();
		AddLoop();
		
		TeleportToNegative();
	}
	
	public void TeleportToNegative() {
		for (int i=0;i <3;i++) {
			currentLoop[i].transform.Translate(Vector3.forward*-100,Space.World);
		}
	}
	
	/// <summary>
	/// Set by GetCurrentPivotRoute when the last set runs out; from then on, AddLoop adds no more
	/// tiles.
	/// </summary>
	public bool endReached;
	
	/// <summary>
	/// Next slot to fill. It reaches 3 after the chain fills, and each push resets it to 2.
	/// </summary>
	private int addTo = 0;
	/// <summary>
	/// Accumulated yaw of the chain in degrees.
	/// </summary>
	private float currentRotation = 0;
	/// <summary>
	/// The id is chosen before PushLoop, then the slot is filled. Placement then uses the new addTo
	/// value: 1 puts slot 0 at the origin, 2 joins slots 0 and 1, and 3 (after a push) joins slot 2
	/// to slot 1.
	/// </summary>
	private bool AddLoop() {
		if (endReached) {
			return false;
		}
		
		int newTileId;
		// First tile: loopCounts is 0, or 1 while firstGenerate is still set.
		if (loopCounts - (firstGenerate ? 1 : 0) == 0) {
			newTileId = GetFirstId();
		} else if (generateTransitionTile && nextTileIsLoading == false) {
			// A pending transition waits for loading to end. The set switches first, so the
			// transition tile is taken from the new set.
			RunnerEnemySpawner.tileJustEnded = true;
			generateTransitionTile = false;
			
			if (loopEnded && nextTileIsLoading == false) {
				NextTileSet();
			}
			newTileId = GetTransitionId();
		} else {
			RunnerEnemySpawner.tileJustEnded = false;
			newTileId = GetUsableId();
		}
		
		// After the first three tiles the chain is full, so the oldest slot is dropped and the new
		// tile goes into slot 2.
		if (addTo > 2) {
			addTo = 2;
			PushLoop();
		}
		ForceChangeTile(addTo,newTileId);
		
		loopCounts ++;
		addTo++;
		
		UpdateLoopPlacement();

		return true;	
	}

	/// <summary>
	/// currentRotation collects the negated rotationY of each tile passed, so each new tile faces
	/// along the path so far; for example, turns of 90 and then -90 bring it back to 0.
	/// </summary>
	private void UpdateLoopPlacement() {
		if (addTo == 1) {
			currentLoop[0].transform.position = new Vector3(0,0,0);
			currentRotation = 0;
		} else {
			Transform midPivot = currentLoop[1].tilePivot.pivots[0];

			if (addTo >= 3) {
				currentRotation -= (currentLoop[1].rotationY);
				
				Quaternion newRotation = Quaternion.Euler(0,currentRotation,0);
				currentLoop[2].transform.localRotation = newRotation;
				// Moves slot 2 so its first pivot lands on slot 1's last pivot.
				ConnectTiles(2,1,false);
			} else {
				currentRotation -= (currentLoop[0].rotationY);
				
				Quaternion newRotation = Quaternion.Euler(0,currentRotation,0);
				currentLoop[1].transform.localRotation = newRotation;
				// While the chain is filling, slot 0 is moved to meet slot 1, so slot 0's last
				// pivot lands on slot 1's first pivot.
				ConnectTiles(0,1,true);
			}
		}
	}
	
	/// <summary>
	/// Translates the moving tile in world space by the gap between the chosen pivots: its last
	/// pivot goes to the target's first when clipEndToStart is set, otherwise its first pivot goes
	/// to the target's last.
	/// </summary>
	private void ConnectTiles (int moveId, int toId, bool clipEndToStart) {
		int moveOffset = 0;
		int toOffset = 0;
		
		if (clipEndToStart) {
			moveOffset = (currentLoop[moveId].tilePivot.pivots.Count-1);
		} else {
			toOffset =  (currentLoop[toId].tilePivot.pivots.Count-1);
		}
		
		Transform moveFrom = currentLoop[moveId].tilePivot.pivots[moveOffset];
		Transform moveTo = currentLoop[toId].tilePivot.pivots[toOffset];
		
		Debug.DrawLine(moveFrom.position,moveTo.position,Color.red);

		currentLoop[moveId].transform.Translate(moveTo.position-moveFrom.position,Space.World);
	}
	
	
	/// <summary>
	/// Hides the tile leaving slot 0 and shifts the ids along with the tiles; slot 2 is left empty
	/// for the caller to fill.
	/// </summary>
	private void PushLoop() {
		currentLoop[0].gameObject.SetActive(false);
		for (int i=0;i <2;i++) {
			currentLoop[i] = currentLoop[i+1];
			currentLoopId[i] = currentLoopId[i+1];
		}
		
		currentLoop[2] = null;
		currentLoopId[2] = 0;
	}
	
	public void EndCurrentTile() {
		EndLoop();
	}
	
	private void Update () {
		if (RunnerHero.DebugMode && Input.GetKeyDown(KeyCode.F4)) {
			EndCurrentTile();
		}
	}
	
	private void Start() {

	}
	
	/// <summary>
	/// Picks the start slot as (area + 2) % 3, so with three sets the first NextTileSet lands on
	/// the area number: area 0 gives 2, and 3 then wraps to 0. Story mode and an unskipped tutorial
	/// force set 0. The slot after the start is looked up right away.
	/// </summary>
	private void Awake() {
		tileSetAsyncScenesLoaded = new bool[tileSet.Length];
		RandomizeNextSakuraDistance();
		RandomizeNextBuffDistance();
		
		currentTileSet = Random.Range(0,tileSet.Length);
		currentTileSet = RunnerHero.current.GetMission().GetAreaNumber();
		currentTileSet = (currentTileSet+2) % 3;
		
		genericEnemySpawn.Init();
		foreach (SpawnableData collectable in genericCollectableSpawn) {
			collectable.Init();
		}
		foreach (SpawnableData rareCollectable in rareCollectableSpawn) { 
			rareCollectable.Init();
		}
		
		JustChangedTileSet = false;
		
		if (RunnerHero.StoryMode) {
			ForceMap = 0;
		}
		if (!TutorialObject.tutorialSkip) {
			ForceMap = 0;
		}
		
		LoadTile((currentTileSet+1)%3);
		
		// Set to -1 so IsUsed matches no real tile before the first tiles are placed.
		currentLoopId[0] = -1;
		currentLoopId[1] = -1;
		currentLoopId[2] = -1;
	}
}
