/*
 * Moves this object left as the text mesh's text gets longer, recomputing only when the text
 * changes.
 */
using UnityEngine;

public class SnapToTextMeshPosition:MonoBehaviour
{
	public TextMesh textMesh;
	string lastText = string.Empty;
	// Update is called once per frame
	void Update ()
	{
		if(lastText == textMesh.text)
			return;
		
		lastText = textMesh.text;
		Vector3 pos = this.transform.localPosition;
		pos.x = -5.83f;
		// For example, "123" gives x = -5.83 - 2 * 0.7 = -7.23.
		pos.x-=(lastText.Length-1)*0.7f;
		this.transform.localPosition = pos;
		
	}
}
