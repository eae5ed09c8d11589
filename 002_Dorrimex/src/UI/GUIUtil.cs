/*
 * Wraps IMGUI layout group pairs so the caller passes a group's contents as a delegate. Each
 * method opens a horizontal, vertical or scroll group, runs the delegate to draw inside it, then
 * closes the group, so every Begin call is matched by its End call. The array overloads repeat
 * this once per delegate, and the shorter overloads forward to the longer ones with a spacing of
 * zero. Like the GUILayout calls they wrap, all of them must run inside OnGUI.
 */
using System;
using UnityEngine;

namespace Dorrimex.UI
{
    public static class GUIUtil
    {
        #region Horizontal
        public static void Horizontal(Action action, params GUILayoutOption[] options)
        {
            GUILayout.BeginHorizontal(options);
            action();
            GUILayout.EndHorizontal();
        }
        
        /// <summary>
        /// Each action gets its own horizontal group rather than sharing one row. The groups sit
        /// one after another in the enclosing layout, and each is followed by Space(space),
        /// including the last one. For example, three actions with space 5 produce three groups and
        /// three 5-pixel gaps.
        /// </summary>
        public static void Horizontal(Action[] actions, int space, params GUILayoutOption[] options)
        {
            foreach (var a in actions)
            {
                Horizontal(a, options);
                GUILayout.Space(space);
            }
        }

        public static void Horizontal(Action[] actions, params GUILayoutOption[] options)
        {
            Horizontal(actions, 0, options);
        }

        public static void Horizontal(Action action, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayout.BeginHorizontal(style, options);
            action();
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Unlike the other array overloads, options is not params here, so callers must pass an
        /// array explicitly.
        /// </summary>
        public static void Horizontal(Action[] actions, int space, GUIStyle style, GUILayoutOption[] options)
        {
            foreach (var a in actions)
            {
                Horizontal(a, style, options);
                GUILayout.Space(space);
            }
        }

        public static void Horizontal(Action[] actions, GUIStyle style, params GUILayoutOption[] options)
        {
            Horizontal(actions, 0, style, options);
        }
        #endregion
        #region Vertical
        public static void Vertical(Action action, params GUILayoutOption[] options)
        {
            GUILayout.BeginVertical(options);
            action();
            GUILayout.EndVertical();
        }
        
        public static void Vertical(Action[] actions, int space, params GUILayoutOption[] options)
        {
            foreach (var a in actions)
            {
                Vertical(a, options);
                GUILayout.Space(space);
            }
        }

        public static void Vertical(Action[] actions, params GUILayoutOption[] options)
        {
            Vertical(actions, 0, options);
        }

        public static void Vertical(Action action, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayout.BeginVertical(style, options);
            action();
            GUILayout.EndVertical();
        }

        public static void Vertical(Action[] actions, int space, GUIStyle style, GUILayoutOption[] options)
        {
            foreach (var a in actions)
            {
                Vertical(a, style, options);
                GUILayout.Space(space);
            }
        }

        public static void Vertical(Action[] actions, GUIStyle style, params GUILayoutOption[] options)
        {
            Vertical(actions, 0, style, options);
        }
        #endregion

        #region ScrollView

        /// <summary>
        /// The new scroll position is both written back through pos and returned. The caller must
        /// keep pos between OnGUI calls, for example in a field, or the view returns to its start
        /// every frame.
        /// </summary>
        public static Vector2 ScrollView(Action action, ref Vector2 pos, params GUILayoutOption[] options)
        {
            pos = GUILayout.BeginScrollView(pos, options);
            action();
            GUILayout.EndScrollView();
            return pos;
        }

        public static Vector2 ScrollView(Action action, ref Vector2 pos, GUIStyle style, params GUILayoutOption[] options)
        {
            pos = GUILayout.BeginScrollView(pos, style, options);
            action();
            GUILayout.EndScrollView();
            return pos;
        }
        #endregion
    }
}
