/*
 * On enable, scrolls the linked ScrollRect back to its top, but only when it has a content rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollReset : MonoBehaviour {

	public ScrollRect scroll;

	void OnEnable()
	{
		if (scroll.content!=null)
		{
			scroll.verticalNormalizedPosition = 1;
		}
	}
}
