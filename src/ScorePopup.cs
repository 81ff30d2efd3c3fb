/*
 * Shows a short-lived popup that faces the first camera and starts two units up along that
 * camera's up axis. It then drifts upward while slowing and is destroyed after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class ScorePopup : MonoBehaviour {
	float timeFromStart;
	float speed = 20;
	
	void Start()
	{
		Destroy(gameObject,0.2f);
		transform.rotation = Camera.allCameras[0].transform.rotation;
		transform.Translate(Camera.allCameras[0].transform.rotation*new Vector3(0,2,0), Space.World);
		timeFromStart = Time.realtimeSinceStartup;
		
	}
	
	IEnumerator BumpText()
	{
		while(true)
		{
			yield return 0;	
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Camera.allCameras[0].transform.rotation;
		if(speed > 0)
		{
			transform.Translate(transform.up*speed*2.2f*(Time.realtimeSinceStartup - timeFromStart), Space.World);
			// Speed drops by 100 per real second, so from 20 it reaches zero after about 0.2 s.
			speed -= (Time.realtimeSinceStartup - timeFromStart)*100;
		}
		timeFromStart = Time.realtimeSinceStartup;
	}
}
