/*
 * Each frame eases the panel's width toward 32 units per character of the text, which is 160 for
 * five characters, closing about ten times the frame time of the remaining gap.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAdjust:MonoBehaviour
{
	public Text text;
	public RectTransform panel;
	RectTransform newRect;
	Vector2 newVector;
	// Update is called once per frame
	void Update ()
	{
		newRect = panel;
		newVector = panel.sizeDelta;
		newVector.x = Mathf.Lerp(panel.sizeDelta.x,text.text.Length*32,Time.deltaTime*10);
		newRect.sizeDelta = newVector;
		panel = newRect;
	}

}
