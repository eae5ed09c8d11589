/*
 * Keeps sound, effect and toggles for each match action and each special pair, sharing one base of
 * fields. Init indexes both lists by their types.
 */
using Dorrimex;
using Dorrimex.Inspector;
using Dorrimex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shared fields: whether the match is active, counts toward combos and eliminates nearby
    /// blocks.
    /// </summary>
    [Serializable]
    public class MatchSettingDataBase
    {
        public bool Enable = true;

        public bool EnableCombo = true;

        public bool EnableAroundEliminateBlock;

        public AudioClip Se;

        public GameObject Fx;
    }

    [Serializable]
    public class MatchSettingData : MatchSettingDataBase
    {
        public MatchActionType Type;
    }

    [Serializable]
    public class MatchSpecialPairSettingData : MatchSettingDataBase
    {
        public MatchActionSpecialPairType Type;
    }

    [CreateAssetMenu(menuName = "Setting/Match Setting")]
    public class MatchSetting : SettingBase<MatchSetting>
    {
        [Reorderable] public List<MatchSettingData> Match;
        [NonSerialized] public Dictionary<MatchActionType, MatchSettingData> MatchDic;

        [Reorderable] public List<MatchSpecialPairSettingData> MatchSpecialPair;
        [NonSerialized] public Dictionary<MatchActionSpecialPairType, MatchSpecialPairSettingData> MatchSpecialPairDic;

        public override IEnumerator Init()
        {
            yield return base.Init();
            MatchDic = Match.ToDictionary(setting => setting.Type);
            // Either ToDictionary throws if its list repeats a Type.
            MatchSpecialPairDic = MatchSpecialPair.ToDictionary(setting => setting.Type);
        }
    }
}
