using UnityEngine;

public class SpawnTimerText:MonoBehaviour
{
	public static string spawnTimeLeft;
	public TextMesh textMesh;
	// Update is called once per frame
	void Update ()
	{
		// Every instance mirrors the shared static string, so one write updates all of them.
		textMesh.text = spawnTimeLeft;
	}
}
