/*
 * Shortcuts on GameObject, Component, Transform, RectTransform and MonoBehaviour: fetching or
 * adding components, resetting transforms, reading and setting RectTransform sizes and corners,
 * and running an action later through a coroutine on the given MonoBehaviour (so it stops when
 * that object is disabled or destroyed).
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dorrimex.Util
{
    public static class UnityExtension
    {
        #region Component
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }

        public static T GetOrAddComponent<T>(this Component self) where T : Component
        {
            return self.gameObject.GetOrAddComponent<T>();
        }

        /// <summary>
        /// Searches this object first, then each parent upward; inactive objects are included.
        /// </summary>
        public static T FindComponentInParents<T>(this GameObject go) where T : Component
        {
            for (Transform trans = go.transform; trans != null; trans = trans.parent)
            {
                T component = trans.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// How long the object's particles play: the longest duration plus start lifetime among its
        /// particle systems. A null object or one without particles gives 0.
        /// </summary>
        public static float GetParticleTime(this GameObject go, bool includeInactive = false)
        {
            if (go == null)
            {
                return 0;
            }
            float time = 0;
            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>(includeInactive);
            for (int i = 0; i < particles.Length; i++)
            {
                ParticleSystem.MainModule main = particles[i].main;
                time = Mathf.Max(time, main.duration + main.startLifetime.constantMax);
            }
            return time;
        }
        #endregion

        #region Transform
        public static void ClearChild(this Transform trans)
        {
            for (int i = trans.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(trans.GetChild(i).gameObject);
            }
        }

        public static void ResetLocal(this Transform trans)
        {
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
        }

        public static void ResetLocalScale(this Transform trans)
        {
            trans.localScale = Vector3.one;
        }

        public static void SetLocalScale(this Transform trans, float scale)
        {
            trans.localScale = Vector3.one * scale;
        }

        public static void SetLocalEulerAnglesZ(this Transform trans, float z)
        {
            Vector3 angles = trans.localEulerAngles;
            angles.z = z;
            trans.localEulerAngles = angles;
        }
        #endregion

        #region RectTransform
        public static Vector2 GetSize(this RectTransform rect)
        {
            return rect.rect.size;
        }

        public static void SetSize(this RectTransform rect, float width, float height)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        public static void SetSize(this RectTransform rect, Vector2 size)
        {
            rect.SetSize(size.x, size.y);
        }

        public static void SetHeight(this RectTransform rect, float height)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        public static Vector3 GetLeftTopCorner(this RectTransform rect, bool world)
        {
            return GetCorners(rect, world)[1];
        }

        public static Vector3 GetRightTopCorner(this RectTransform rect, bool world)
        {
            return GetCorners(rect, world)[2];
        }

        /// <summary>
        /// Unity's corner order: bottom left, top left, top right, bottom right.
        /// </summary>
        private static Vector3[] GetCorners(RectTransform rect, bool world)
        {
            Vector3[] corners = new Vector3[4];
            if (world)
            {
                rect.GetWorldCorners(corners);
            }
            else
            {
                rect.GetLocalCorners(corners);
            }
            return corners;
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Runs action after delay seconds; with realtime the wait ignores Time.timeScale.
        /// </summary>
        public static Coroutine ExecuteDelay(this MonoBehaviour mono, Action action, float delay, bool realtime = false)
        {
            return mono.StartCoroutine(DelayRoutine(action, delay, realtime));
        }

        public static Coroutine ExecuteNextFrame(this MonoBehaviour mono, Action action)
        {
            return mono.StartCoroutine(WaitRoutine(action, null));
        }

        public static Coroutine ExecuteEndOfFrame(this MonoBehaviour mono, Action action)
        {
            return mono.StartCoroutine(WaitRoutine(action, new WaitForEndOfFrame()));
        }

        /// <summary>
        /// Checks when once a frame, starting now, and runs action the first time it is true.
        /// </summary>
        public static Coroutine ExecuteWhen(this MonoBehaviour mono, Action action, Func<bool> when)
        {
            return mono.StartCoroutine(WhenRoutine(action, when));
        }

        private static IEnumerator DelayRoutine(Action action, float delay, bool realtime)
        {
            if (realtime)
            {
                yield return new WaitForSecondsRealtime(delay);
            }
            else
            {
                yield return new WaitForSeconds(delay);
            }
            action();
        }

        private static IEnumerator WaitRoutine(Action action, object wait)
        {
            yield return wait;
            action();
        }

        private static IEnumerator WhenRoutine(Action action, Func<bool> when)
        {
            while (!when())
            {
                yield return null;
            }
            action();
        }
        #endregion
    }
}
