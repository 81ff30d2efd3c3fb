/*
 * Animates a two-material slice effect. On enable it clears both materials' offsets and
 * transparency and picks a random tilt. Each frame it then pushes the materials apart in opposite
 * directions along that tilt as the offset grows, and sets transparency to one minus speed once
 * the decaying speed drops below 0.2.
 */
using UnityEngine;

public class SliceDistortion : MonoBehaviour {

	float lastUpdate = 0f;
	float rotZ = 0f;
	float offset = 0.01f;
	float speed = 1f;
	
	void OnEnable () {
		speed = 3f;
		lastUpdate = Time.realtimeSinceStartup;
		offset = 0.01f;
		renderer.materials[0].SetFloat("offsetx",0f);
		renderer.materials[1].SetFloat("offsetx",0f);
		
		renderer.materials[0].SetFloat("offsety",0f);
		renderer.materials[1].SetFloat("offsety",0f);
		
		renderer.materials[0].SetFloat("transparency",0f);
		renderer.materials[1].SetFloat("transparency",0f);
		
		rotZ = 0f;
		// Integer Range gives a tilt of -90 to 89 degrees.
		rotZ = Random.Range(-90,90);
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y,rotZ);
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.realtimeSinceStartup - lastUpdate;
		offset += speed*0.1f*dt;
		Vector3 direction = Vector3.zero;
		direction.z = Mathf.Sin(Mathf.Deg2Rad*rotZ);
		direction.x = Mathf.Cos(Mathf.Deg2Rad*rotZ);
		if(direction.z > 1)
		{
			direction.z = 0;
		}
		if(direction.x > 1)
		{
			direction.x = 0;
		}
		direction.x *= offset;
		direction.z *= offset;
		renderer.materials[0].SetFloat("offsetx",direction.x);
		renderer.materials[1].SetFloat("offsetx",-direction.x);
		
		renderer.materials[0].SetFloat("offsety",direction.z);
		renderer.materials[1].SetFloat("offsety",-direction.z);
		
		if(speed < 0.2f)
		{
			renderer.materials[0].SetFloat("transparency",1f-speed);
			renderer.materials[1].SetFloat("transparency",1f-speed);
		}
		
		// Speed falls by 3 per real second, so from 3 it passes 0.2 after about 0.93 s.
		speed -= dt*3;
		
		lastUpdate = Time.realtimeSinceStartup;
	}
}
