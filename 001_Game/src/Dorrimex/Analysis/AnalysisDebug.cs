/*
 * Writes analytics messages to the Unity console behind a colored [Analysis] tag while IsDebug is
 * true, as ADDebug does for ads.
 */
using GameClient;
using UnityEngine;

namespace Dorrimex.Analysis
{
    public static class AnalysisDebug
    {
        public static bool IsDebug = Client.Config.DebugLog;

        public static void Log(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=green>[Analysis]</color>\t" + msg);
            }
        }

        public static void Error(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=red>[Analysis]</color>\t" + msg);
            }
        }
    }
}
