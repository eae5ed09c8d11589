/*
 * Base class for guide triggers: subclasses start listening in Enable, stop in Disable, and call
 * OnTrigger to notify subscribers.
 */
using System;
using Dorrimex.Data.Persistent;
using Dorrimex.UI.Guide;
using UnityEngine;
using UnityEngine.Events;

namespace Dorrimex.UI.Guide
{
	[Serializable]
	public class GuideTrigger : MonoBehaviour
	{
        /// <summary>
        /// Starts as an empty delegate, so OnTrigger never invokes null, even after every handler
        /// has been removed.
        /// </summary>
        public Action OnTriggerCallback = () => { };

		public virtual void Enable()
		{
		}

		public virtual void Disable()
		{
		}

        public virtual void OnTrigger()
        {
            OnTriggerCallback();
        }
	}
}
