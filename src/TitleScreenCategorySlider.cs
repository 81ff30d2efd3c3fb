/*
 * Holds a pivot transform reference; its mouse-down handler has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScreenCategorySlider : MonoBehaviour {
	public Transform pivotTransform;

	void OnMouseDown(){
	}
}
