/*
 * Holds global toggles and default currency amounts, while the logging switch is read from the
 * client config rather than the asset.
 */
using Dorrimex;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Setting/General Setting")]
    public class GeneralSetting : SettingBase<GeneralSetting>
    {
        public bool EnableLog => GameClient.Client.Config.DebugLog;

        /// <summary>
        /// These defaults apply to a newly created asset; values saved in the asset replace them
        /// when Unity loads it.
        /// </summary>
        public GeneralSetting()
        {
            EnableFx = true;
            EnableTip = true;
            EnableShowScore = true;
            TipTimeWithoutOperatation = 2;
        }

        public bool EnableFx;
        public bool EnableTip;
        public bool EnableShowScore;
        public float TipTimeWithoutOperatation;

        public int DefaultCoin;
        public int DefaultDimaond;
    }
}
