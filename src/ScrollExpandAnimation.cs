/*
 * Holds a target RectTransform, two vectors and a flag, with no behavior.
 */
using UnityEngine;

public class ScrollExpandAnimation : MonoBehaviour
{

    public RectTransform ScrollObject;

    private Vector2 originalVector;
    private Vector2 scrollVectorOff;

    private bool animate;
}
