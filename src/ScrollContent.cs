/*
 * Shows one content panel at a time inside a ScrollRect and switches between the scroll and
 * no-scroll objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollContent : MonoBehaviour
{

    public UnityEngine.UI.ScrollRect scrollRect;

    public GameObject scroll;
    public GameObject noScroll;

    //list of the content that can be scrolled through
    public GameObject[] contentList;

    private int current;

    void Awake()
    {
        ChangeContent(0);
    }

    /// <summary>
    /// Hides the previously shown panel, shows the one at index and points the ScrollRect content
    /// at it; index must lie within contentList.
    /// </summary>
    public void ChangeContent(int index)
    {
        contentList[current].gameObject.SetActive(false);

        contentList[index].gameObject.SetActive(true);

        scrollRect.content = contentList[index].GetComponent<RectTransform>();

        current = index;
    }

    public void ScrollEnable(bool enableScroll)
    {
        if (enableScroll)
        {
            scroll.SetActive(true);
            noScroll.SetActive(false);
        }
        else
        {
            noScroll.SetActive(true);
            scroll.SetActive(false);
        }
    }
}
