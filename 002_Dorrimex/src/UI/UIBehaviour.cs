/*
 * Gives each screen a Canvas and a GraphicRaycaster. It collects the screen's child tweens once
 * and hooks the pointer-triggered ones to event listeners; Enable and Disable (called by the pool
 * as the screen shows and hides) play the show and hide ones. Show and Back are routed to the
 * UIController pool that matches the screen's Layer. Awake must run CacheTweens before
 * InitAUITriggerEvent, because the trigger list is filled only there. The generic subclass adds a
 * static instance per type: the first T to awake claims it, and Ins finds or preloads one when
 * asked. Sort pushes this screen's canvas order down to every child UISorting.
 */
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrimex.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Layer decides which UIController pool Show uses; Layer2 screens go to the Dialog pool,
        /// so Back pops them like dialogs.
        /// </summary>
        public enum UILayer
        {
            Menu,
            Dialog,
            Layer2 = 2,
            Tip = 3,
        }

        public UILayer Layer;

        /// <summary>
        /// Prefab is set by UIPool.Show to the prefab this copy was spawned from, and Pool is set
        /// there to the owning pool.
        /// </summary>
        public GameObject Prefab { get; internal set; }
        public UIPool Pool { get; set; }
        public Canvas Canvas { get; private set; }
        /// <summary>
        /// Assigned by UIPool.Show only when another screen was already showing in that pool;
        /// otherwise it keeps whatever value it had.
        /// </summary>
        public UIBehaviour Previous { get; internal set; }


        /// <summary>
        /// Guards CacheTweens so the child search runs once; pass force to rescan after the
        /// children change.
        /// </summary>
        private bool _isTweenCached = false;
        private List<TweenBase> _controlTweens;
        private List<TweenBase> _showTweens;
        private List<TweenBase> _hideTweens;
        private List<TweenBase> _showHideTweens;
        private List<TweenBase> _triggerTweens;
        private List<UISorting> _uiSortings;

        /// <summary>
        /// 一般寫fun init()
        /// </summary>
        public virtual void Awake()
        {
            Canvas = transform.GetOrAddComponent<Canvas>();
            transform.GetOrAddComponent<GraphicRaycaster>();                //為自已內的UI 增加射線偵測
            CacheTweens();
            InitAUITriggerEvent();
        }

        public virtual string UIName
        {
            // The default is the runtime class name, which Show passes to the pool as a Resources
            // path, so the prefab must be loadable under that name unless a subclass overrides
            // this.
            get { return GetType().Name; }
        }

        public virtual void PreLoad()
        {
        }

        public virtual IEnumerator PreLoadAsync()
        {
            // The default async preload runs the synchronous PreLoad and then yields one frame.
            PreLoad();
            yield return null;
        }

        /// <summary>
        /// 設定子項目的 Sorting
        /// </summary>
        public void Sort(bool force = false)
        {
            // The child UISorting list is gathered on the first call only; force re-gathers it,
            // and UIPool passes force on every sort pass so newly added children are included.
            if (_uiSortings == null || force)
            {
                _uiSortings = transform.GetComponentsInChildren<UISorting>().ToList();
            }
            for (int i = 0; i < _uiSortings.Count; i++)
            {
                var sorting = _uiSortings[i];
                sorting.Sort(this);
            }
        }

        /// <summary>
        /// 一般寫fun show()
        /// </summary>
        public virtual void Show()
        {
            // The pool loads the prefab from Resources by UIName and pushes the copy it spawns,
            // which may be a different object from this one.
            switch (Layer)
            {
                case UILayer.Menu:
                    UIController.Ins.Menu.Show(UIName);
                    break;
                case UILayer.Dialog:
                case UILayer.Layer2:
                    UIController.Ins.Dialog.Show(UIName);
                    break;
                case UILayer.Tip:
                    UIController.Ins.Tip.Show(UIName);
                    break;
            }
        }




        /// <summary>
        /// 一般寫fun Back()
        /// </summary>
        public virtual void Back()
        {
            // Back is global: it pops the top dialog, or the top menu if no dialog is showing,
            // whichever screen calls it.
            UIController.Ins.Back();
        }

        public virtual void Enable()
        {
            _hideTweens.ForEach(tween => tween.Stop());
            _showTweens.ForEach(tween => tween.Restart());
            _showHideTweens.ForEach(tween => tween.Restart());
        }

        public virtual void Disable()
        {
            _showTweens.ForEach(tween => tween.Stop());
            _hideTweens.ForEach(tween => tween.Restart());
            _showHideTweens.ForEach(tween => tween.PlayBackword());
        }

        public void CacheTweens(bool force = false)
        {
            if (_isTweenCached && !force)
                return;

            // _controlTweens holds every tween with any control type, so it overlaps the show,
            // hide and show-hide lists; each list comes from its own child scan.
            _controlTweens = GetComponentsInChildren<TweenBase>().Find(tween => tween.Control != AUIControlType.None);
            _showTweens = GetComponentsInChildren<TweenBase>().Find(tween => tween.Control == AUIControlType.Show);
            _hideTweens = GetComponentsInChildren<TweenBase>().Find(tween => tween.Control == AUIControlType.Hide);
            _showHideTweens = GetComponentsInChildren<TweenBase>().Find(tween => tween.Control == AUIControlType.ShowHide);
            _triggerTweens = GetComponentsInChildren<TweenBase>().Find(tween => tween.Trigger != AUITriggerType.None);
            _isTweenCached = true;
        }

        protected void InitAUITriggerEvent()
        {
            // Needs CacheTweens to have run first, since _triggerTweens is null until then; each
            // call adds another set of handlers, so it runs once per instance in Awake.
            _triggerTweens.ForEach(tween =>
            {
                var listener = UIEventListener.Get(tween.gameObject);
                switch (tween.Trigger)
                {
                    case AUITriggerType.Enter:
                        listener.onEnter += (go, ev) => tween.Restart();
                        break;
                    case AUITriggerType.Leave:
                        listener.onExit += (go, ev) => tween.Restart();
                        break;
                    case AUITriggerType.Hover:
                        // Hover plays ping-pong while the pointer is over the object; on exit it
                        // switches to a single pass and calls PlayBackwordImmediately.
                        listener.onEnter += (go, ev) =>
                        {
                            tween.PlayType = PlayType.PingPong;
                            tween.Play();
                        };
                        listener.onExit += (go, ev) =>
                        {
                            tween.PlayType = PlayType.Once;
                            tween.PlayBackwordImmediately();
                        };
                        break;
                    case AUITriggerType.Down:
                        listener.onDown += (go, ev) => tween.Restart();
                        break;
                    case AUITriggerType.Up:
                        listener.onUp += (go, ev) => tween.Restart();
                        break;
                    case AUITriggerType.Click:
                        listener.onClick += (go, ev) => tween.Restart();
                        break;
                    case AUITriggerType.DoubleClick:
                        listener.onDoubleClick += (go, ev) => tween.Restart();
                        break;
                }
            });
        }
    }

    public class UIBehaviour<T> : UIBehaviour where T : UIBehaviour<T>
    {
        /// <summary>
        /// Shared by all instances of T; set by the first T to awake and cleared in its OnDestroy.
        /// </summary>
        protected static T Instance;

        /// <summary>
        /// Set by the stored instance's OnDestroy so that Ins returns null instead of searching or
        /// preloading during teardown; the next Awake of a T clears it.
        /// </summary>
        private static bool _isAppQuiting = false;

        public static T Ins
        {
            get
            {
                if (_isAppQuiting)
                    return null;

                // The lookup order is the stored instance, then any T in the scene, then a
                // Resources prefab named after T's class, preloaded into its layer's pool.
                // Instance is set by that preload only if it leads to an Awake of T.
                if (Instance == null)
                {
                    Instance = FindObjectOfType(typeof(T)) as T;

                    #region 自动预加载
                    if (Instance == null)
                    {
                        var prefab = Resources.Load(typeof(T).Name) as GameObject;
                        UIController.Ins.Preload(prefab);
                    }
                    #endregion
                }
                return Instance;
            }
        }

        public override void Awake()
        {
            base.Awake();
            _isAppQuiting = false;

            // A later T does not replace the stored instance, so Ins keeps returning the first
            // one.
            if (Instance == null)
            {
                _isAppQuiting = false;
				Instance = this as T;
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the stored instance clears it; another T going leaves Ins on the live one.
            if (Instance != this)
                return;
            Instance = null;
            _isAppQuiting = true;
        }

        /// <summary>
        /// 自動會被UIPool呼叫,跟OnEnable類似
        /// </summary>
        public virtual void OnUISpawn()
        {

        }

        /// <summary>
        /// 自动会被UIPool呼叫,跟OnDisable类似
        /// </summary>
        public virtual void OnUIDespawn()
        {
            
        }
    }
}
