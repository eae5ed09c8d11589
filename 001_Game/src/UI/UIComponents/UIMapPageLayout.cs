using UnityEngine;

namespace UI.UIComponents
{
    /// <summary>
    /// One map page's art, pooled by UIScrollMap: Height is the page's height in the scroller, and
    /// LevelPoints are where its level buttons sit, first level first. Index is the layout's place
    /// in UIScrollMap.LayoutList, set there before the copies are made.
    /// </summary>
    public class UIMapPageLayout : MonoBehaviour
    {
        public float Height;
        public RectTransform[] LevelPoints;

        [HideInInspector]
        public int Index;

        public int LevelCount
        {
            get { return LevelPoints.Length; }
        }
    }
}
