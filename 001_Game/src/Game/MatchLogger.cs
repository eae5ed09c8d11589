/*
 * Writes match-related debug lines to the Unity console with a white "[Match]" prefix, but only
 * when the general log setting is enabled.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Dorrimex;
using Dorrimex.Data;
using Dorrimex.Util;
using Dorrimex.UI.Tween;
using Dorrimex.Sound;

namespace Game
{
    public static class MatchLogger
    {
        public static bool DebugLog
        {
            get { return GameSetting.General.EnableLog; }
        }

        public static void Log(string log)
        {
            if (DebugLog)
            {
                Debug.Log(MarkupExtension.ToMarkup("[Match]\t", Color.white) + log);
            }
        }

    }
}
