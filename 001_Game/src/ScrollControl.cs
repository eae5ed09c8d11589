/*
 * Every frame, sets the Content rect's height to ChildHeightSize times its child count. For
 * example, 5 children at 120 give a height of 600.
 */
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.UI;

public class ScrollControl : MonoBehaviour
{
    public GameObject Content;
    public float ChildHeightSize;
    private RectTransform ContentRect;
    void Start()
    {
        ContentRect = Content.GetComponent<RectTransform>();
    }
    void Update()
    {
        ContentRect.SetHeight(ChildHeightSize * Content.transform.childCount);
    }
}
