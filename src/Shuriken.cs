/*
 * Drives a projectile that starts inactive, turns toward its target each frame while spinning its
 * mesh, and moves forward. When it reaches the target or hits an enemy-tagged collider, it kills
 * the owning enemy, plays hit sounds and an impact, then deactivates itself and its trail.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour {
	public   Transform shurikenMesh;
	public   Transform target;
	public   ScarfSystem trailParticle;
	public   AudioClip shurikenHit;
	
	float 	   speed = 400;
	Vector3    rotateSpeed = new Vector3(500,100,0);
	
	void KillMe()
	{
		trailParticle.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
	
	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	void KillTarget()
	{
		KillTarget(target);
	}
	
	/// <summary>
	/// A null reference anywhere in the lookup or effects still ends in KillMe, so a missing part
	/// does not leave the projectile active.
	/// </summary>
	void KillTarget(Transform victim)
	{
		try
		{
		RunnerEnemy enemy = victim.transform.GetComponentInParent<RunnerEnemy>();
		
		if(enemy == null)
		{
			KillMe();
			return;
		}
		enemy.KillMe(true);
		RunnerHero.current.PlaySound3DClip(shurikenHit,transform);
		RunnerHero.current.PlaySound3DClip(RunnerHero.current.playerModel.soundLibrary.hitConfirm[0],transform);
		KillMe();
		if(enemy.shadowObject != null) RunnerHero.current.ImpactObject(transform,enemy.shadowObject.position,true,true);
		else RunnerHero.current.ImpactObject(enemy.transform,enemy.transform.position,true,true);
		}
		catch (System.NullReferenceException)
		{
			KillMe();
		}
	}
	
	void OnCollisionEnter(Collision hit)
	{
		if(hit.transform.tag == "Enemy")
		{
			KillTarget(hit.transform);
		}
	}

	void UpdateSpeed()
	{
	}

	void OnEnable()
	{
		trailParticle.gameObject.SetActive(true);
		// The y spin is 100 to 199 and the z spin 1000 to 2999 degrees per second, because integer
		// Range excludes its maximum. Each sign is then flipped on a coin toss.
		rotateSpeed = new Vector3(0,Random.Range(100,200),Random.Range(1000,3000));
		if(Random.Range(0,2)==0) rotateSpeed.y = -rotateSpeed.y;
		if(Random.Range(0,2)==0) rotateSpeed.z = -rotateSpeed.z;
		
		if(shurikenMesh != null)
		{
		  shurikenMesh.transform.localRotation = Quaternion.Euler(90,0,0);
		}
	}

	void UpdateRotation()
	{
		if(shurikenMesh != null)
		{
		  shurikenMesh.transform.Rotate(rotateSpeed*Time.deltaTime, Space.Self); 
		}
	}

	// Update is called once per frame
	void Update () {
		UpdateRotation();
		
		if(target != null)
		{
			transform.LookAt(target.position+target.rotation*new Vector3(0,1,0));
		}
		Vector3 move = transform.rotation*Vector3.forward*speed*0.4f*Time.deltaTime;
		if(target != null)
		{
			// Snaps onto the target once within one step plus two units, so a large step cannot
			// overshoot it.
			if((transform.position - target.position).magnitude < move.magnitude + 2)
			{
				rigidbody.MovePosition(target.position);
				KillTarget();
			}
		}
		transform.position += move;
		
		rigidbody.MovePosition(transform.position);
		UpdateSpeed();
	}
}
