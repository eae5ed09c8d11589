/*
 * Writes SDK messages to the Unity console behind a colored [SDK] tag while IsDebug is true, as
 * ADDebug does for ads.
 */
using GameClient;
using UnityEngine;

namespace Dorrimex.SDK
{
    public static class SDKDebug
    {
        public static bool IsDebug = Client.Config.DebugLog;

        public static void Log(string msg)
        {
            if (IsDebug)
            {
                Debug.Log("<color=cyan>[SDK]</color>\t" + msg);
            }
        }
    }
}
