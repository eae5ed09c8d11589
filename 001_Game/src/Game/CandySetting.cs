/*
 * Keeps per-candy-type settings, such as elimination, matching, click and colour flags, effects
 * and sounds, and indexes them by type after base initialization. A candy's effect lists are
 * chosen by position for Normal and Striped candies; every other type always gets its first
 * effect. The file also declares combo entry data, which caches the particle length of its effect
 * on first read.
 */
using Dorrimex;
using Dorrimex.Inspector;
using Dorrimex.Util;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Game
{
    /// <summary>
    /// One entry per candy type; the three CanEliminated flags are computed from EliminateType and
    /// are not stored.
    /// </summary>
    [Serializable]
    public class CandySettingData
    {
        public bool Enable = true;
        public MatchCandyType Type;
        public MatchCandyEliminateType EliminateType = MatchCandyEliminateType.Direct;
        public bool IsColorful = true;
        public bool EnableMatch = true;
        public bool CanEliminated => EliminateType != MatchCandyEliminateType.Disable && EliminateType != MatchCandyEliminateType.None;
        public bool CanEliminatedDirect => EliminateType == MatchCandyEliminateType.Direct || EliminateType == MatchCandyEliminateType.DirectAndAround;
        public bool CanEliminatedAround => EliminateType == MatchCandyEliminateType.Around || EliminateType == MatchCandyEliminateType.DirectAndAround;
        public bool BlockSpecialCandy;
        public bool EnableClick;
        [Reorderable] public List<GameObject> FxEliminates;
        /// <summary>
        /// For Normal and Striped candies the index is one-based: with three effects, index 2
        /// returns the second.
        /// </summary>
        public GameObject GetFxEliminate(int index)
        {
            if (FxEliminates == null || FxEliminates.Count == 0) return null;
            if (index < 0 || index > FxEliminates.Count) return null;
            switch (Type)
            {
                case MatchCandyType.Normal:
                case MatchCandyType.Striped:
                    if (index <= FxEliminates.Count) return FxEliminates[index - 1];
                    else return FxEliminates.Last();
                default:
                    // For every other candy type the index only passes the range check and the
                    // first effect is always returned.
                    return FxEliminates.First();
            }
        }
        public List<GameObject> FxCollect;
        /// <summary>
        /// Follows the same index rules as GetFxEliminate, but reads from the collect effect list.
        /// </summary>
        public GameObject GetFxCollect(int index)
        {
            if (FxCollect == null || FxCollect.Count == 0) return null;
            if (index < 0 || index > FxCollect.Count) return null;
            switch (Type)
            {
                case MatchCandyType.Normal:
                case MatchCandyType.Striped:
                    if (index <= FxCollect.Count) return FxCollect[index - 1];
                    else return FxCollect.Last();
                default:
                    return FxCollect.First();
            }
        }
        public GameObject FxActive;
        public bool FxActiveLoop;
        public AudioClip SeEliminate;
        public AudioClip SeActive;

    }

    [CreateAssetMenu(menuName = "Setting/Candy Setting")]
    public class CandySetting : SettingBase<CandySetting>
    {
        [Reorderable] public List<CandySettingData> Candy;
        [NonSerialized] public Dictionary<MatchCandyType, CandySettingData> CandyDic;

        public override IEnumerator Init()
        {
            yield return base.Init();
            // Throws if two entries share a Type.
            CandyDic = Candy.ToDictionary(setting => setting.Type);
        }
    }
    /// <summary>
    /// One combo step: its match count, eliminate count, sound and effect.
    /// </summary>
    [Serializable]
    public class ComboSettingData
    {
        public int MatchCount;
        public int EliminateCount;
        public AudioClip Se;
        public GameObject Fx;

        /// <summary>
        /// A value of -1 marks the particle length as not yet measured.
        /// </summary>
        float _fxTime = -1;

        public float FxTime
        {
            get
            {
                // A result of zero or less is not kept, so in that case GetParticleTime runs again
                // on every read.
                if (_fxTime <= 0)
                {
                    _fxTime = Fx.GetParticleTime();
                }
                return _fxTime;
            }
        }
    }
}
