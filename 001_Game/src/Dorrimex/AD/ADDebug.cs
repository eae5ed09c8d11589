/*
 * Writes ad-module messages to the Unity console behind a colored [AD] tag, but only while IsDebug
 * is true. IsDebug takes Client.Config.DebugLog when the class is first used and can be changed at
 * runtime afterwards.
 */
using GameClient;
using UnityEngine;

namespace Dorrimex.AD
{
    /// <summary>
    /// 调式输出工具
    /// </summary>
    public static class ADDebug
    {
        public static bool IsDebug = Client.Config.DebugLog;

        public static void Log(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=yellow>[AD]</color>\t" + msg);
            }
        }

        public static void Warning(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=yellow>[AD]</color>\t" + msg);
            }
        }

        public static void Error(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=red>[AD]</color>\t" + msg);
            }
        }
    }
}
