/*
 * Opens the store view: it shows the last mission window, moves the menu slider to its pivot,
 * switches three object lists on or off, and puts TitleScreen into store mode.
 */
using UnityEngine;

public class TitleScreenStoreButton : MonoBehaviour {
	public GameObject[] immediateEnableObjects;
	public GameObject[] disableObjects;
	public GameObject[] enableObjects;
	public GameObject[] hackEnableObjects;
	public MissionWindow missionWindow;
	public MenuCategorySliderButton menuCategorySliderButton;

	bool opened = false;

	public void Open()
	{
		missionWindow.OpenLast();
		menuCategorySliderButton.ChangeToPivot();

		foreach(var i in immediateEnableObjects)
		{
			if(i != null)
				i.SetActive(true);
		}

		foreach(var i in disableObjects)
		{
			if(i != null)
				i.SetActive(false);
		}
		foreach(var i in enableObjects)
		{
			if(i != null)
				i.SetActive(true);
		}
		// The flag makes the next Update enable hackEnableObjects one frame after the other lists
		// and then clear itself.
		opened = true;
		TitleScreen.current.TurnStoreMode(true);
	}

	void Update()
	{
		if(!opened)
			return;

		opened = false;
		foreach(var i in hackEnableObjects)
		{
			if(i != null)
				i.SetActive(true);
		}
	}
}
