/*
 * Handles one step of a guide. Enabling the step hooks Complete to the GuideTrigger on the same
 * object and shows GuideObject. When that trigger fires, Complete asks the owning GuideAction to
 * advance, which disables this step and unhooks it again.
 */
using Dorrimex.UI.Guide;
using UnityEngine;

namespace Dorrimex.UI.Guide
{
    /// <summary>
    /// 引导步骤
    /// </summary>
    public class GuideStep : MonoBehaviour
    {
        public GameObject GuideObject;
        public GuideAction Action { get; internal set; }

        private GuideTrigger _completeTrigger;
        public GuideTrigger CompleteTrigger
        {
            get
            {
                if (_completeTrigger == null)
                {
                    _completeTrigger = GetComponent<GuideTrigger>();
                }
                return _completeTrigger;
            }
        }

        public void Awake()
        {
        }

        public virtual void Enable()
        {
            CompleteTrigger.OnTriggerCallback += Complete;
            CompleteTrigger.Enable();

            if (GuideObject != null) GuideObject.SetActive(true);
        }

        public virtual void Disable()
        {
            CompleteTrigger.OnTriggerCallback -= Complete;
            CompleteTrigger.Disable();
            if (GuideObject != null) GuideObject.SetActive(false);
        }

        /// <summary>
        /// Action is set by GuideAction.StartStep before Enable, so it is null for a step that was
        /// never started.
        /// </summary>
        public virtual void Complete()
        {
            Action.NextSetp();
        }
    }
}
