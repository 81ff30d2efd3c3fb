/*
 * On enable, stores the layout element's preferred width and height, plus a copy with zero height;
 * each frame moves that copy toward the stored size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPreferredHeight:MonoBehaviour
{
    public LayoutElement scroll;
    Vector2 original;
    Vector2 newHeight;
    void OnEnable()
    {
        original = new Vector2(scroll.preferredWidth,scroll.preferredHeight);
        newHeight = new Vector2(scroll.preferredWidth,0);
    }
    void AnimateScroll()
    {
        if(newHeight != original)
        {
           // A t of 1.0 makes Lerp return original exactly, so the copy matches it after the first
           // Update.
           newHeight = Vector2.Lerp(newHeight,original,1.0f);
        }
    }
    // Update is called once per frame
    void Update()
    {
        AnimateScroll();
    }
}
