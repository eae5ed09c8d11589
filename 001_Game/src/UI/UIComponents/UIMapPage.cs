using System.Collections.Generic;
using Dorrimex.Util;
using EnhancedUI.EnhancedScroller;
using Game;

namespace UI.UIComponents
{
    /// <summary>
    /// Scroller cell for one map page. SetData takes a layout copy and a level button for each of
    /// the page's levels from the map's pool; a recycled cell returns its old ones first.
    /// </summary>
    public class UIMapPage : EnhancedScrollerCellView
    {
        private UIMapPageLayout _layout;
        private List<UILevelBtn> _levelBtns = new List<UILevelBtn>();

        public void SetData(UIScrollMap map, int pageIndex, List<LevelData> levelDatas)
        {
            var pool = map.ScrollPool;
            _levelBtns.ForEach(btn => pool.Despawn(btn.gameObject));
            _levelBtns.Clear();
            if (_layout != null)
            {
                pool.Despawn(_layout.gameObject);
            }

            _layout = pool.Spawn(map.GetPageLayout(pageIndex).gameObject, transform).GetComponent<UIMapPageLayout>();
            _layout.transform.ResetLocal();
            for (int i = 0; i < levelDatas.Count; i++)
            {
                var btn = pool.Spawn(map.UILevelBtnPrefab.gameObject, _layout.LevelPoints[i]).GetComponent<UILevelBtn>();
                btn.transform.ResetLocal();
                btn.SetData(levelDatas[i]);
                _levelBtns.Add(btn);
            }
        }
    }
}
