// Stand-in for EnhancedUI.EnhancedScroller.EnhancedScrollerCellView: a cell the scroller lays out and recycles.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Cells are recycled only into requests for a prefab of the same identifier.</summary>
        public string cellIdentifier;
    }
}
