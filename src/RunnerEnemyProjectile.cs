using UnityEngine;

public class RunnerEnemyProjectile : MonoBehaviour 
{
	public float MovementSpeed = 30f;
	// Use this for initialization
	void Start () 
	{
        // The projectile is destroyed 3 seconds after it spawns whatever it hits.
        Destroy(gameObject, 3f);
	}
     
	
	// Update is called once per frame
	void Update () 
	{
        transform.Translate(Vector3.forward * MovementSpeed * Time.deltaTime);	
	}
}
