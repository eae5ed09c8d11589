/*
 * Runs one tutorial guide as a sequence of steps. A start trigger on the same object calls
 * StartGuide, which shows the overlay if GuideMask is set, clears old highlights and activates the
 * first step. Each step's completion calls NextSetp, which stops the current step and starts the
 * next one. When the list runs out, Complete hides everything, saves completion under Key and
 * unhooks the start trigger. Enable must be called before the trigger can start the guide.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Data.Persistent;
using Dorrimex.Inspector;
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.Events;

namespace Dorrimex.UI.Guide
{
    /// <summary>
    /// 引导动作
    /// </summary>
    public class GuideAction : MonoBehaviour
    {
        [ComplexHeader("Config", Style.Box, Alignment.Left, ColorEnum.Cyan, ColorEnum.Black)]
        public string Key;

        /// <summary>
        /// 控制开始的触发条件，比如点击或其他前置引导完成
        /// </summary>
        private GuideTrigger _startTrigger;
        /// <summary>
        /// Looks up the GuideTrigger on this GameObject on first use and caches it. Unity's null
        /// check also fetches it again if the cached component was destroyed.
        /// </summary>
        public GuideTrigger StartTrigger
        {
            get
            {
                if (!_startTrigger)
                {
                    _startTrigger = GetComponent<GuideTrigger>();
                }
                return _startTrigger;
            }
        }
        /// <summary>
        /// Persisted through SaveData under Key with a default of false, so guides that share a Key
        /// also share completion.
        /// </summary>
        public bool IsComplete
        {
            // 记录状态
            get { return SaveData.Get(Key, false); }
            set { SaveData.Set(Key, value); }
        }
        public int Index { get; private set; }
        public GuideStep Step { get; private set; }
        /// <summary>
        /// 引导步骤
        /// </summary>
        [Reorderable]
        public List<GuideStep> Steps;

        [ComplexHeader("Callback", Style.Box, Alignment.Left, ColorEnum.Cyan, ColorEnum.Black)]
        public GuideStartEvent OnStart;
        public GuideCompleteEvent OnComplete;


        public bool GuideMask = true;

        public Action OnCompleteCallback = () => { };

        public void Awake()
        {
            Index = 0;
            Step = null;

            // Hides every step up front, so only the step that StartStep activates is visible.
            for (int i = 0; i < Steps.Count; i++)
            {
                GuideStep step = Steps[i];
                step.gameObject.SetActive(false);   // 先执行失活
            }
        }

        /// <summary>
        /// 需要在mono 激活和时，
        /// </summary>
        public virtual void Enable()
        {
            StartTrigger.Enable();
            StartTrigger.OnTriggerCallback += StartGuide;
        }

        /// <summary>
        /// 需要在mono 失活和销毁时，
        /// </summary>
        public virtual void Disable()
        {
            StartTrigger.Disable();
            StartTrigger.OnTriggerCallback -= StartGuide;
        }

        /// <summary>
        /// 开始引导，如果条件未达成需要操作OnStart来达成，其中可以通过状态机来防止状态混乱
        /// </summary>
        public virtual void StartGuide()
        {
            gameObject.SetActive(true);
            if (GuideMask)
            {
                UIGuideMask.Ins.gameObject.SetActive(true);
                UIGuideMask.Ins.ClearHighlight();
            }
            // A running step is stopped first. Index is reset together with Step, so a restarted
            // guide begins again at the first step. OnStart fires only after the first step is
            // already running.
            if (Step != null)
            {
                StopStep(Step);
            }
            Step = Steps.First();
            Index = 0;
            StartStep(Step);
            OnStart.Invoke(this);
        }

        public virtual void NextSetp()
        {
            if (Step != null)
            {
                StopStep(Step);
            }

            // For example, with three steps, completing the step at Index 2 makes Index 3. That
            // equals Count, so the guide ends instead of reading past the list.
            Index++;
            if (Index >= Steps.Count)
            {
                Complete();
            }
            else
            {
                Step = Steps[Index];
                StartStep(Step);
            }
        }

        public virtual void Complete()
        {
            gameObject.SetActive(false);
            if (GuideMask)
            {
                UIGuideMask.Ins.gameObject.SetActive(false);
                UIGuideMask.Ins.ClearHighlight();
            }
            // Completion is saved and the start trigger unhooked before the callbacks run.
            // Listeners therefore already see IsComplete as true, and the trigger can no longer
            // restart the guide.
            IsComplete = true;
            Disable();
            OnCompleteCallback();
            OnComplete.Invoke(this);
        }

        private void StartStep(GuideStep step)
        {
            Step = step;
            Step.gameObject.SetActive(true);
            // The owner must be set before Enable, so that the step's complete trigger can call
            // back into NextSetp.
            Step.Action = this;
            Step.Enable();
        }
        private void StopStep(GuideStep step)
        {
            step.Disable();
            step.gameObject.SetActive(false);
        }

        [Serializable]
        public class GuideStartEvent : UnityEvent<GuideAction>{}
        [Serializable]
        public class GuideCompleteEvent : UnityEvent<GuideAction>{}
    }
}
