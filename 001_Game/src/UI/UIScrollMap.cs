using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Game;
using UI.UIComponents;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Dorrimex.UI;
using Dorrimex.Pool;
namespace UI
{
    /// <summary>
    /// Vertical level map. Each cell is a page, and pages are laid out from LayoutList.
    /// </summary>
    public class UIScrollMap : UIBehaviour<UIScrollMap>, IEnhancedScrollerDelegate
    {
        public EnhancedScroller Scroller;
        public EnhancedScrollerCellView UIMapPagePrefab;
        public UILevelBtn UILevelBtnPrefab;

        [Dorrimex.Inspector.Reorderable]
        public List<UIMapPageLayout> LayoutList;

        public int LoopStartIndex;
        public List<List<LevelData>> LevelDataList { get; private set; }

        public int PageCount
        {
            get { return LevelDataList.Count; }
        }

        public Pool ScrollPool { get; private set; }


        private bool _isInit = false;
        private bool _isFirstIn = true;
        private float _currentScrollerPosition = 1f;
        public UIMapPageLayout GetPageLayout(int pageIndex)
        {
            var layoutIndex = GetPageLayoutIndex(pageIndex);

            return LayoutList[layoutIndex];
        }

        /// <summary>
        /// Pages up to LoopStartIndex each use their own layout. After that, the layouts from
        /// LoopStartIndex to the end repeat. For example, with 5 layouts and LoopStartIndex 2, page
        /// 5 uses layout 2 + (3 % 3) = 2.
        /// </summary>
        public int GetPageLayoutIndex(int pageIndex)
        {
            if (pageIndex <= LoopStartIndex)
            {
                return pageIndex;
            }

            int loopCount = LayoutList.Count - LoopStartIndex;
            int index = (pageIndex - LoopStartIndex) % loopCount;
            int loopIndex = LoopStartIndex + index;

            return loopIndex;
        }

        /// <summary>
        /// Scroller data is reversed, so data index 0 is the last page. This puts the first levels
        /// at the bottom.
        /// </summary>
        public int GetPageIndex(int dataIndex)
        {
            return PageCount - dataIndex - 1;
        }

        /// <summary>
        /// Splits all levels into pages sized by each page's layout LevelCount. The last page can
        /// be partly filled. This runs only once.
        /// </summary>
        public void InitLevelData()
        {
            if (_isInit)
            {
                return;
            }

            InitInsertList();

            var levelDatas = GameSetting.Level.LevelDatas;
            int pageIndex = 0;
            LevelDataList = new List<List<LevelData>>();

            var currentLayoutIndex = GetPageLayoutIndex(pageIndex);
            var currentLayout = LayoutList[currentLayoutIndex];
            int currentLevelCount = currentLayout.LevelCount;
            var currentLevelDatas = new List<LevelData>();
            for (int i = 0; i < levelDatas.Count; i++)
            {
                var levelData = levelDatas[i];
                currentLevelDatas.Add(levelData);
                // Checking for the last level also closes a partly filled final page.
                if (currentLevelDatas.Count == currentLevelCount
                || i == levelDatas.Count - 1)
                {
                    LevelDataList.Add(currentLevelDatas);
                    pageIndex++;

                    currentLayoutIndex = GetPageLayoutIndex(pageIndex);
                    currentLayout = LayoutList[currentLayoutIndex];
                    currentLevelCount = currentLayout.LevelCount;
                    currentLevelDatas = new List<LevelData>();
                }
            }

            _isInit = true;
        }


        public override void Awake()
        {
            base.Awake();

            ScrollPool = PoolManager.Ins["UIMap"];

            // Indexes are assigned before preloading, so each layout knows its place in the list.
            for (int i = 0; i < LayoutList.Count; i++)
            {
                var layout = LayoutList[i];
                layout.Index = i;
            }

            for (int i = 0; i < LayoutList.Count; i++)
            {
                var layout = LayoutList[i];
                ScrollPool.PreLoad(layout.gameObject, 2, null, (obj) => { });
            }

            // Buttons are preloaded so the first scroll does not create them on demand.
            ScrollPool.PreLoad(UILevelBtnPrefab.gameObject, 40);

            _currentScrollerPosition = 1f;

            Scroller.Delegate = this;
            Scroller.scrollerScrolled += ScrollerScrolled;
        }

        public override void Enable()
        {
            base.Enable();

            // The map reloads at the saved position so returning to it keeps the scroll.
            Reload(_currentScrollerPosition);

            if (_isFirstIn)
            {
                // Only on the first open does the map jump near the current unlocked level.
                BackCurrentLevel();

                _isFirstIn = false;
            }

        }

        public void Reload(float pos)
        {
            InitLevelData();
            Scroller.ReloadData(pos);
            _currentScrollerPosition = pos;
        }

        void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
        {
            // Vertical normalized position is 1 at the top. It is inverted to match the 0-at-top
            // position given to ReloadData.
            var pos = 1 - Mathf.Clamp01(scroller.ScrollRect.verticalNormalizedPosition);
            _currentScrollerPosition = pos;
        }

        #region EnhancedScroller Handlers

        /// <summary>
        /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <returns>The number of cells</returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // in this example, we just pass the number of our data elements
            return PageCount;
        }

        /// <summary>
        /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
        /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
        /// cell size will be the width.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <returns>The size of the cell</returns>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            var index = GetPageIndex(dataIndex);
            var layoutData = GetPageLayout(index);
            return layoutData.Height;
        }

        /// <summary>
        /// This is where the scroller requests each cell to be setup for and where you can link elements in the cell
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
        /// <returns>The cell to display</returns>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var index = GetPageIndex(dataIndex);

            var cellView = scroller.GetCellView(UIMapPagePrefab) as UIMapPage;
            cellView.SetData(this, index, LevelDataList[index]);

            return cellView;
        }

        #endregion


        public void BackCurrentLevel()
        {
            // The target is a fraction of all levels. Early levels get a +3 offset, so with unlock
            // 2 of 100 levels the result is 0.05.
            if ((int)GameSetting.Level.UnlockIndex > 5)
            {
                var pos = (int)GameSetting.Level.UnlockIndex / (float)GameSetting.Level.LevelDatas.Count;
                Scroller.ScrollRect.verticalNormalizedPosition = pos;
            }
            else
            {
                var pos = ((int)GameSetting.Level.UnlockIndex + 3) / (float)GameSetting.Level.LevelDatas.Count;
                Scroller.ScrollRect.verticalNormalizedPosition = pos;
            }
        }

        /// <summary>
        /// Adds every unlocked, never-played level to the player's InsertList, skipping ones
        /// already in it.
        /// </summary>
        public void InitInsertList()
        {
            var levelDatas = GameSetting.Level.LevelDatas;
            for (int i = 0; i < levelDatas.Count; i++)
            {
                if (levelDatas[i].Lock == false
                && levelDatas[i].PlayCount == 0
                && !PlayerData.Ins.InsertList.Contains(levelDatas[i].GeneralIndex))
                {
                    PlayerData.Ins.InsertList.Add(levelDatas[i].GeneralIndex);
                }
            }
        }

    }
}
