/*
 * Holds the effect prefabs for special candy eliminations, colour bombs, ground range and
 * countdown tips, extra change, special pairs, the no-match notice, level completion and the guide
 * arrow. Its Init does nothing beyond base initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Pairs a block type with its elimination effect; FxSetting itself holds no list of these.
    /// </summary>
    [Serializable]
    public class BlockFxSettingData
    {
        public MatchBlockType Type;
        public GameObject Eliminate;
    }

    [CreateAssetMenu(menuName = "Setting/Fx Setting")]
    public class FxSetting : SettingBase<FxSetting>
    {
        public GameObject EliminateWrapped3;
        public GameObject EliminateWrapped5;

        public GameObject EliminateColorBomb;
        public GameObject EliminateColorBombTarget;
        public GameObject EliminateColorBombColorBomb;
        public GameObject EliminateColorBombFly;

        public GameObject GroundRangeTip;

        public GameObject CountDownTip;
        public GameObject CountDownFinish;

        public GameObject ExtraChange;

        public GameObject MatchSpecialPair;

        public GameObject NoMoreMatch;

        public GameObject LevelComplete;

        public GameObject GuideMoveArrow;

        public override IEnumerator Init()
        {
            yield return base.Init();
        }
    }
}
