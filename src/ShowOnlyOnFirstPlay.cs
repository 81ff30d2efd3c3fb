using UnityEngine;

public class ShowOnlyOnFirstPlay : MonoBehaviour {

	public GameObject obj;
	// Use this for initialization
	void Start () {
		// Calling Update from Start sets the object's state before the first frame; it is
		// rechecked every frame after that.
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(RunnerHero.FirstPlay)
		{
			obj.SetActive(true);
		}
		else
		{
			obj.SetActive(false);
		}
	
	}
}
