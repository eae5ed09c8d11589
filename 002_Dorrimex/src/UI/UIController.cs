/*
 * Owns the Menu, Dialog and Tip pools and routes preloads and back navigation to them, with
 * dialogs always taking priority over menus. Tips are never popped by Back or BackTo. The pools
 * invoke the OnPreload, OnShow and OnHide events here, so listeners see every screen change in all
 * three layers.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Dorrimex.Util;
using EnhancedUI;
using Dorrimex.UI;
using Dorrimex.Pool;

namespace Dorrimex.UI
{
    public class UIController : MonoSingleton<UIController>
    {
        #region Field
        [Inspector.ComplexHeader("Main", Inspector.Style.Box, Inspector.Alignment.Left, Inspector.ColorEnum.Cyan)]
        public Camera UICamera;
        public EventSystem EventSystem;
        [Inspector.ComplexHeader("Content", Inspector.Style.Box, Inspector.Alignment.Left, Inspector.ColorEnum.Cyan)]
        public UIPool Menu;
        public UIPool Dialog;
        public UIPool Tip;
        [Inspector.ComplexHeader("Config", Inspector.Style.Box, Inspector.Alignment.Left, Inspector.ColorEnum.Cyan)]
        public Vector2 DesignSize;
        [Inspector.ComplexHeader("Callback", Inspector.Style.Box, Inspector.Alignment.Left, Inspector.ColorEnum.Cyan)]
        public OnPreloadEvent OnPreload;
        public OnShowEvent OnShow;
        public OnHideEvent OnHide;

        public float DesignWidth
        {
            get { return this.DesignSize.x; }
        }

        public float DesignHeight
        {
            get { return this.DesignSize.y;  }
        }

        /// <summary>
        /// Returns the topmost visible screen: the top dialog, else the top menu, else whatever
        /// the Tip pool's Current last held.
        /// </summary>
        public UIBehaviour Current
        {
            get
            {
                if (Dialog.ShowCount > 0)
                    return Dialog.Current;
                if (Menu.ShowCount > 0)
                    return Menu.Current;
                return Tip.Current;
            }
        }

        #endregion 

        #region Unity

        protected override void Awake()
        {
            base.Awake();
        }

        public void Start()
        {            
        }

        #endregion

        #region Public Method
        
        /// <summary>
        /// 從PrefabURL預載入UI
        /// </summary>
        public void Preload(string prefabPath)
        {
            var prefab = Resources.Load(prefabPath) as GameObject;
            Preload(prefab);
        }

        public void Preload(GameObject prefab)
        {
            // The prefab's own UIBehaviour Layer picks the pool, so the prefab must carry a
            // UIBehaviour component.
            var ui = prefab.GetComponent<UIBehaviour>();
            switch(ui.Layer)
            {
                case UIBehaviour.UILayer.Menu:
                    Menu.Preload(prefab);                    
                    break;

                case UIBehaviour.UILayer.Dialog:
                case UIBehaviour.UILayer.Layer2:
                    Dialog.Preload(prefab);
                    break;

                case UIBehaviour.UILayer.Tip:
                    Tip.Preload(prefab);
                    break;
            }
        }

        /// <summary>
        /// 返回上一層UI
        /// </summary>
        public void Back()
        {
            // Only one screen is popped per call; with no dialogs or menus showing, nothing
            // happens.
            if (Dialog.ShowCount > 0)
                Dialog.Back();
            else
            if (Menu.ShowCount > 0)
                Menu.Back();
        }

        /// <summary>
        /// 返回到指定UI
        /// </summary>
        public void BackTo(UIBehaviour ui)
        {
            // Dialog is searched first, popping dialogs on the way; Menu is tried only when Dialog
            // reports that the target was not reached.
            if (!Dialog.BackTo(ui))
                Menu.BackTo(ui);
        }
        #endregion                

        #region Event Define
        /// <summary>
        /// These are serializable UnityEvent subclasses, so the callbacks can be wired in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class OnPreloadEvent : UnityEvent<UIBehaviour>
        { }
        [Serializable]
        public class OnShowEvent : UnityEvent<UIBehaviour>
        { }
        [Serializable]
        public class OnHideEvent : UnityEvent<UIBehaviour>
        { }
        #endregion    
    }
}
