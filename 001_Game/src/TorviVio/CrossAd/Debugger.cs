/*
 * Writes cross-promotion messages to the Unity console behind a colored [CrossAd] tag while
 * IsDebug is true; IsDebug follows CrossAdSetting.DebugLog.
 */
using UnityEngine;

namespace TorviVio.CrossAd
{
    public static class Debugger
    {
        public static bool IsDebug
        {
            get { return SDKSettingBase<CrossAdSetting>.Ins.DebugLog; }
        }

        public static void Log(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=orange>[CrossAd]</color>\t" + msg);
            }
        }

        public static void Error(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=red>[CrossAd]</color>\t" + msg);
            }
        }
    }
}
