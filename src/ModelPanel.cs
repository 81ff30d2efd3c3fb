/*
 * Picks a character thumbnail from a scrolling panel each frame. The panel offset is compared with
 * each active thumbnail's local position, and the last one past the threshold is activated through
 * ChangeTo and drawn larger. Start must run first to cache the RectTransforms and number the
 * panel's children.
 */
using UnityEngine;

public class ModelPanel : MonoBehaviour {
	public CharacterUseButton[] modelThumbnails;
	private RectTransform[] modelThumbnailsRect;
	public RectTransform panelTransform;
	public bool vertical;
	public bool scale = true;

	public void Start (){
		modelThumbnailsRect = new RectTransform[modelThumbnails.Length];
		for (int i = 0; i < modelThumbnails.Length; ++i){
			modelThumbnailsRect[i] = modelThumbnails[i].GetComponent<RectTransform>();
		}

		for (int i = 0; i < panelTransform.childCount; ++i){
			panelTransform.GetChild(i).GetComponent<CharacterUseButton>().index = i;
		}
	}

	public void MoveTo(CharacterUseButton thumbnail){
		RectTransform thumbnailRect = thumbnail.GetComponent<RectTransform>();
	}

	/// <summary>
	/// selected carries over between frames, so ChangeTo keeps being called on the last pick even
	/// when no thumbnail qualifies.
	/// </summary>
	private CharacterUseButton selected; 
	private int selectedId; 

	public void Update(){
		float offset = 315f;
		if (vertical){
			offset -= panelTransform.localPosition.y;
		} else {
			offset -= panelTransform.localPosition.x;
		}

		// offset ends as 630 minus the panel position. Horizontally, panel x -200 gives 830: a
		// thumbnail at x 200 (threshold 775) qualifies, but one at x 300 (threshold 875) does not.
		// The vertical test needs offset at most y + 795.
		offset = 315f + offset;

		for (int i = 0; i < modelThumbnails.Length; ++i){
			if (!modelThumbnailsRect[i].gameObject.activeSelf){
				continue;
			}
			if (vertical){
				if (offset <= modelThumbnailsRect[i].localPosition.y + 315f + 130 +130+130+90){
					selected = modelThumbnails[i];
					selectedId = i;
				}
			} else if (offset >= modelThumbnailsRect[i].localPosition.x + 315f + 130 +130){
				selected = modelThumbnails[i];
				selectedId = i;
			}
			if (scale){
				modelThumbnailsRect[i].localScale = 2.5f * Vector3.one ;
			}
		}

		if (selected != null){
			selected.ChangeTo();
			if (scale){
				modelThumbnailsRect[selectedId].localScale= 3f * Vector3.one ;
			}
		}
	}
}
