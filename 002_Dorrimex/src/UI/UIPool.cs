/*
 * Keeps one layer's screens as a stack. ShowList is ordered from bottom to top, and HideList holds
 * pooled copies that were preloaded or backed out. Show spawns a copy from the object pool and
 * pushes it; Back despawns the top. Both hide or reactivate the screen beneath unless AllowOverlay
 * is set. After every change CaculateSortOrder restacks the canvases of the active screens above
 * this pool's canvas.
 */
using Dorrimex.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using Dorrimex.Util;
using Dorrimex.Pool;
using System.Linq;
using UnityEngine.UI;

namespace Dorrimex.UI
{
    public class UIPool : MonoBehaviour
    {
        /// <summary>
        /// When false, only the top screen stays active: the one beneath is deactivated on Show and
        /// reactivated on Back.
        /// </summary>
        public bool AllowOverlay = false;
        /// <summary>
        /// Sort-order gap between consecutive active screens. Child UISorting offsets at or above
        /// it overlap the next screen: with a gap of 20, a screen at 100 with a child offset of 25
        /// gives 125, above a screen at 120.
        /// </summary>
        public int SortOrderOffset = 20;

        private Canvas _thisCanvas;

        public Canvas ThisCanvas
        {
            get
            {
                if (this._thisCanvas == null)
                {
                    this._thisCanvas = gameObject.GetOrAddComponent<Canvas>();
                }
                return this._thisCanvas;
            }
        }
        protected Pool.Pool Pool;
        protected List<UIBehaviour> ShowList;
        protected List<UIBehaviour> HideList;
        public int ShowCount
        {
            get { return ShowList.Count; }
        }
        /// <summary>
        /// Set in Show to the copy just pushed, and in Back to the new top (null once none is left).
        /// </summary>
        public UIBehaviour Current { get; internal set; }

        #region Unity
        public void Awake()
        {
            // Awake builds the pool and both lists; every public method depends on them existing.
            Pool = new Pool.Pool(transform, -1, false, 5f);

            ShowList = new List<UIBehaviour>();
            HideList = new List<UIBehaviour>();

            this.transform.ClearChild ();
        }
        #endregion

        #region Public Method
        public void Preload(string prefabPath)
        {
            var prefab = Load(prefabPath);
            Preload(prefab);
        }

        /// <summary>
        /// 從Prefab指定預載入UI
        /// </summary>
        public void Preload(GameObject prefab)
        {
            // Spawning and then despawning at once creates a pooled copy before the first Show;
            // the copy is recorded in HideList and announced through OnPreload.
            var ui = Pool.Spawn(prefab).GetOrAddComponent<UIBehaviour>();            
			ui.transform.ResetLocal ();
			Pool.Despawn (ui.gameObject);
            HideList.Add(ui);
            UIController.Ins.OnPreload.Invoke(ui);
        }

        /// <summary>
        /// 從Pool解除對UI對象的控制
        /// </summary>
        public void Unload(UIBehaviour ui)
        {
            if (ui == null)
                return;

            // There are three cases. The top screen goes through Back, so the one beneath is
            // restored, and then leaves the HideList that Back put it in. A buried screen is
            // removed and the stack re-sorted. A hidden copy leaves HideList. The object is
            // destroyed in every case, even if neither list held it.
            var index = ShowList.IndexOf(ui);
            if (index >= 0 && index == ShowList.Count - 1)
            {
                Back();
                HideList.Remove(ui);
            }
            else if(index >= 0)
            {
                ShowList.Remove(ui);
                CaculateSortOrder();
            }
            else if(HideList.Contains(ui))
            {
                HideList.Remove(ui);
            }
            Destroy(ui.gameObject);
        }

        public void Show(string path)
        {
            var prefab = Load(path);
            this.Show(prefab);
        }

        /// <summary>
        /// 依照Prefab顯示指定UI
        /// </summary>
        public void Show(GameObject prefab)
        {
            // The spawned copy is removed from HideList if it was a pooled one, then pushed on top
            // of ShowList.
            var ui = Pool.Spawn(prefab).GetOrAddComponent<UIBehaviour>();

            if (HideList.Contains(ui))
                HideList.Remove(ui);

            ShowList.Add(ui);
            ui.Enable();
            ui.Prefab = prefab;
            ui.gameObject.name = prefab.name;

            ui.transform.ResetLocal();
            ui.Pool = this;
            // OnUISpawn is sent as a message, so any component on the screen object may receive
            // it; missing receivers are ignored.
            ui.SendMessage("OnUISpawn", SendMessageOptions.DontRequireReceiver);
            UIController.Ins.OnShow.Invoke(ui);

            this.Current = ui;

            // Example: with menus A and B showing and C shown next, C.Previous becomes B and,
            // unless AllowOverlay is set, B is deactivated and reported through OnHide.
            if (ShowList.Count >= 2)
            {
                ui.Previous = ShowList[ShowList.Count - 2];
            }

            if (!AllowOverlay && ShowList.Count >= 2)
            {
                var prevUI = ShowList[ShowList.Count - 2];
                prevUI.gameObject.SetActive(false);
                prevUI.Disable();
                prevUI.SendMessage("OnUIDespawn", SendMessageOptions.DontRequireReceiver);
                UIController.Ins.OnHide.Invoke(prevUI);
            }

            CaculateSortOrder();
        }

        /// <summary>
        /// 回上一层UI
        /// </summary>
        public void Back()
        {
            // The top screen is despawned and moved from ShowList to HideList, so a later Show can
            // take it back out.
            var ui = ShowList.Last();
            if (ui == null)
                return;
            ui.Disable();
            Pool.Despawn(ui.gameObject);
            ShowList.Remove(ui);
            HideList.Add(ui);
            this.Current = ShowList.Last();
            ui.SendMessage("OnUIDespawn", SendMessageOptions.DontRequireReceiver);
            UIController.Ins.OnHide.Invoke(ui);

            if (!AllowOverlay)
            {
                // The new top, if any, is reactivated and announced the same way Show announces a
                // new screen.
                var prevUI = ShowList.Last();
                if (prevUI != null)
                {
                    prevUI.gameObject.SetActive(true);
                    prevUI.Enable();
                    prevUI.SendMessage("OnUISpawn", SendMessageOptions.DontRequireReceiver);
                    UIController.Ins.OnShow.Invoke(prevUI);
                }
            }

            CaculateSortOrder();
        }

        /// <summary>
        /// 回到指定UI
        /// </summary>
        public bool BackTo(UIBehaviour ui)
        {
            // Pops one screen at a time until the target is on top, then returns whether it was
            // reached.
            while (ShowList.Last() != ui && ShowList.Count > 0)
            {
                Back();
            }

            if (ShowList.Last() == ui)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Private & Protected Method
        protected GameObject Load(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        /// <summary>
        /// Inactive screens are skipped and don't use up an index. Example: with a pool canvas
        /// order of 100 and an offset of 20, three active screens get 100, 120 and 140; with
        /// AllowOverlay off only the top screen is active and gets 100. Each screen's child
        /// UISortings are then rescanned and re-sorted from the new order.
        /// </summary>
        protected void CaculateSortOrder()
        {
            var index = 0;
            for (int i = 0; i < ShowList.Count; i++)
            {
                var ui = ShowList[i];
                if (!ui.gameObject.activeSelf)
                    continue;
                ui.Canvas.overrideSorting = true;
                ui.Canvas.sortingLayerID = ThisCanvas.sortingLayerID;
                ui.Canvas.sortingOrder = (index * SortOrderOffset) + ThisCanvas.sortingOrder;
                ui.Sort(true);
                index++;
            }
        }
        #endregion
    }
}
