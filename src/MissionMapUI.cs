/*
 * Drives the campaign map screen. A vertical UI scroll position is turned into the z position of a
 * map camera. A title-screen character eases toward a marker spot and changes its facing and run
 * animation by how it moves. The area name and a window of nearby map tiles follow the camera.
 * Start finds the highest unlocked mission icon, scrolls to it and snaps everything into place.
 * Update reruns that search whenever ScoreTable.GetKeys() changes and keeps the content's y at or
 * above that icon's scroll position plus spotOffset.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionMapUI : MonoBehaviour{
	public ScrollRect scrollRect;
	public RectTransform content;
	public GameObject scrollCamera;
	public TitleScreenCharacter titleScreenCharacter;
	public Transform titleScreenCharacterSpot;

	//Map shit
	public Transform[] mapChecks;
	public GameObject[] mapTiles;
	public GameObject[] missionObjects;

	//Scroll Stuff
	public float minZ = -26.00f;
	public float maxZ =1053.00f;

	/// <summary>
	/// Scroll distance that matches maxZ in world z; convertToScroll and Update scale between the
	/// two ranges with the same ratio.
	/// </summary>
	private float scrollMax = 33300.00f;
	private float startY = -450.0f;


	private Vector3 newPosition;
	private float minY, maxY;

	//Character FX
	float lastSpeed;

	//Icon
	public MissionLevelIcon[] levelIcons;

	//Text
	public Text mapName;

	private int lastStars = -1;

	private MissionLevelIcon newestIcon;
	//Auto Scroll
	private int newestLevel = -1;
	public float newestLevelY = -1;

	public float spotOffset = 357f;

	void Start(){
		RunnerHero.WentToGameplayOrMenu = true;

		for(int i = 0; i < levelIcons.Length; ++i) {
			levelIcons[i].Awake();
		}

		// The content's starting y, which replaces the inspector default; Update measures scroll
		// distance from here.
		startY = content.localPosition.y;

		minY = 0 ;
		maxY = - (content.sizeDelta.y/2);
		newPosition = scrollCamera.transform.localPosition;

		// newestLevel is still -1 on the first Start, so this runs. Update and Snap are called
		// directly so the camera, map text and character land on the newest level in the same
		// frame instead of easing there.
		if (newestLevel < 0){
			LookForNewestLevel();
			GotoNewestLevel();
			Update();
			Snap();
		}

		lastStars = ScoreTable.GetKeys();
	}

	public void SetActive(bool toggle) {
		foreach(GameObject obj in missionObjects) {
			if(obj != null) {
				obj.SetActive(toggle);
			}
		}
	}

	private float convertToScroll(float positionZ){
		// Linear map from world z to scroll distance; z 526.5 over maxZ 1053 is 0.5, giving 16650.
		float percentage = positionZ / maxZ;
		return scrollMax * percentage;
	}

	public MissionLevelIcon GetNewestIcon(){
		return newestIcon;
	}

	/// <summary>
	/// newestLevel only rises. The first loop keeps the highest mission number among unlocked icons
	/// that beats the stored one. The second loop turns that icon's world z into a negative scroll
	/// y. If no icon matches, newestLevelY keeps its previous value.
	/// </summary>
	private void LookForNewestLevel(){
		for (int i = 0; i < levelIcons.Length; ++i ){
			if (!levelIcons[i].IsUnlocked()){
				continue;
			}
			if (newestLevel < levelIcons[i].missionSettings.missionNumber ) {
				newestIcon = levelIcons[i];
				newestLevel = levelIcons[i].missionSettings.missionNumber;
			}
		}

		for (int i = 0; i < levelIcons.Length; ++i ){
			if (newestLevel == levelIcons[i].missionSettings.missionNumber ) {
				newestLevelY = -convertToScroll(levelIcons[i].transform.position.z);
				break;
			}
		}
	}

	public void GotoNewestLevel(){
		content.localPosition = new Vector3(0, newestLevelY + spotOffset, 0);

		Vector3 pos = titleScreenCharacterSpot.position;
		pos.y -= 100f;
		titleScreenCharacter.transform.position = pos;

		Snap();
	}

	void Update(){
		// When the value from ScoreTable.GetKeys() changes, the search reruns so that newestLevelY
		// and the scroll limit below stay current.
		if (lastStars != ScoreTable.GetKeys()){
			LookForNewestLevel();
			lastStars = ScoreTable.GetKeys();
		}


		if (RunnerHero.DebugMode && Input.GetKey(KeyCode.F12)){
			PlayerPrefs.DeleteAll();
		}

		// Clamp: the content's y may not drop below the position that GotoNewestLevel sets.
		if (content.localPosition.y <  newestLevelY + spotOffset){
			Vector3 pos = content.localPosition;
			pos.y = newestLevelY + spotOffset;
			content.localPosition = pos;
		}

		//Scrolling
		float currentScroll = -content.localPosition.y + startY;

		// Inverse of convertToScroll, measured from startY. Content moved 16650 below startY gives
		// 0.5, which with maxZ 1053 places the camera at z 526.5.
		currentScroll /= scrollMax;

		newPosition = scrollCamera.transform.localPosition;
		newPosition.z = maxZ * currentScroll;

		//Character code
		Vector3 oldPos = titleScreenCharacter.transform.position;

		// Each frame the character closes deltaTime*10 of the remaining distance. If its z fell by
		// at least 0.001, it gets Look(true), otherwise Look(false). The absolute z change drives
		// the Run animator float.
		titleScreenCharacter.transform.position = Vector3.Lerp(titleScreenCharacter.transform.position,titleScreenCharacterSpot.position , Time.deltaTime*10.0f);

		float difference = (oldPos - titleScreenCharacter.transform.position).z;
		if (difference >= 0.001f){
			titleScreenCharacter.Look(true);
		} else {
			titleScreenCharacter.Look(false);
		}

		difference = Mathf.Abs(difference);
		titleScreenCharacter.animator[titleScreenCharacter.currentCharacter].SetFloat("Run",difference);
		lastSpeed = difference;

		scrollCamera.transform.localPosition = newPosition;
		ChangeMapText(newPosition);

	}

	public void UnlockAll() {
		foreach(MissionLevelIcon icon in levelIcons) {
			icon.ForceUnlock(true);
		}
	}

	public void Snap(){
		titleScreenCharacter.transform.position = titleScreenCharacterSpot.position;
		scrollRect.StopMovement();
		lastSpeed = 0.0f;
		titleScreenCharacter.animator[titleScreenCharacter.currentCharacter].SetFloat("Run",0.0f);
	}
	private void ChangeMapText(Vector3 cameraPosition){
		int mapId = 0;
		for (int i = 0; i < mapChecks.Length; ++i){
			// Keeps the highest index whose check z is at or below the camera z; the result is 0
			// when none is.
			if (cameraPosition.z >= mapChecks[i].localPosition.z){
				mapId = i;
			}
		}

		// Tiles are toggled only when the name changes, and only the tile at mapId and its two
		// neighbours stay on; mapId 3 leaves tiles 2, 3 and 4 active. mapTiles must be at least as
		// long as mapChecks.
		if (mapName.text != mapChecks[mapId].name){
			mapName.text = mapChecks[mapId].name;
			for (int i = 0; i < mapChecks.Length; ++i){
				mapTiles[i].SetActive(mapId == i || mapId-1 == i || mapId+1 == i);
			}
		}

	}

	void OnDisable(){
		// Skips the reset when no character is assigned or it no longer exists.
		if (titleScreenCharacter == null){
			return;
		}
		titleScreenCharacter.ResetTurn();
		titleScreenCharacter.animator[titleScreenCharacter.currentCharacter].SetFloat("Run",0.0f);

	}
}
