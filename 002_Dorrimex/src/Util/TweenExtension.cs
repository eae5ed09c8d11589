/*
 * Finds, adds, stops and retargets the tweens on a component's object. A tween is told apart from
 * others of its type by its Tag, so one object can hold several tweens of the same type.
 */
using Dorrimex.UI.Tween;
using UnityEngine;

namespace Dorrimex.Util
{
    public static class TweenExtension
    {
        /// <summary>
        /// The tween of type T with this Tag on the component's own object; one is added and tagged
        /// when there is none.
        /// </summary>
        public static T GetOrAddTween<T>(this Component self, string tag) where T : TweenBase
        {
            T[] tweens = self.GetComponents<T>();
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i].Tag == tag)
                {
                    return tweens[i];
                }
            }
            T tween = self.gameObject.AddComponent<T>();
            tween.Tag = tag;
            return tween;
        }

        /// <summary>
        /// The first tween of type T with this Tag on the object or its children, or null.
        /// </summary>
        public static T GetTweenByTag<T>(this Component self, string tag) where T : TweenBase
        {
            T[] tweens = self.GetComponentsInChildren<T>(true);
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i].Tag == tag)
                {
                    return tweens[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Stops every playing tween on the object and its children.
        /// </summary>
        public static void StopAllAnimas(this Component self)
        {
            TweenBase[] tweens = self.GetComponentsInChildren<TweenBase>(true);
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i].IsPlaying)
                {
                    tweens[i].Stop();
                }
            }
        }

        /// <summary>
        /// Points every tween on the component's own object at target.
        /// </summary>
        public static void SetAllAnimeTarget(this Component self, GameObject target)
        {
            TweenBase[] tweens = self.GetComponents<TweenBase>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].SetTarget(target);
            }
        }
    }
}
