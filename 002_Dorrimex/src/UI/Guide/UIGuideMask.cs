/*
 * Owns the dimming background and the highlight shapes of the guide overlay. Highlights are
 * spawned from a pool under HeighlightTrans, sized and placed over a target RectTransform, and
 * tracked in GuideMaskItems. ClearHighlight returns them all to the pool and also empties
 * GuideMask's pass-through rects, so it needs GuideMask.Ins to exist.
 */
using System.Collections.Generic;
using Dorrimex.Inspector;
using Dorrimex.Pool;
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Guide
{
    public class UIGuideMask : MonoSingleton<UIGuideMask>
    {
        [ComplexHeader("Black Back", Style.Box, Alignment.Left, ColorEnum.Cyan, ColorEnum.Black)]
        public GameObject BlackBack;

        [ComplexHeader("Heighlight Area", Style.Box, Alignment.Left, ColorEnum.Cyan, ColorEnum.Black)]
        public GameObject HighlightCircle;  // 引导区域预制件

        public GameObject HighlightRect;  // 引导区域预制件
        public Transform HeighlightTrans;  // 引导对象的容器
        public List<GameObject> GuideMaskItems = new List<GameObject>();  // 当前屏幕上的引导对象

        public Pool.Pool GuidePool { get; set; }

        protected override void Awake()
        {
            base.Awake();
            
            // Setting the pool's parent makes every spawned highlight a child of HeighlightTrans.
            // The two prefabs are hidden because they only serve as spawn templates.
            GuidePool = PoolManager.Ins.CreatePool("Guide", -1, false, 5f);
            GuidePool.Parent = HeighlightTrans;
            HighlightCircle.gameObject.SetActive(false);
            HighlightRect.gameObject.SetActive(false);
        }

        public void ShowGuideMask(bool show)
        {
            BlackBack.SetActive(show);
        }

        public void AddHighlightCircle(RectTransform target)
        {
            GameObject go = GuidePool.Spawn(HighlightCircle);
            RectTransform guiderect = go.GetOrAddComponent<RectTransform>();
            go.SetActive(true);
            // Copies the target's sizeDelta and world position at this moment, so the highlight
            // covers the target now but does not follow it if it moves later.
            guiderect.sizeDelta = target.sizeDelta;
            go.transform.position = target.transform.position;
            GuideMaskItems.Add(go);
        }

        public void AddHighlightRect(RectTransform target)
        {
            GameObject go = GuidePool.Spawn(HighlightRect);
            RectTransform guiderect = go.GetOrAddComponent<RectTransform>();
            go.SetActive(true);
            guiderect.sizeDelta = target.sizeDelta;
            go.transform.position = target.transform.position;
            GuideMaskItems.Add(go);
        }

        public void ClearHighlight()
        {
            for (int i = 0; i < GuideMaskItems.Count; i++)
            {
                GameObject go = GuideMaskItems[i];
                GuidePool.Despawn(go);
            }
            GuideMaskItems.Clear();
            GuideMask.Ins.ClearMask();
        }
    }
}
