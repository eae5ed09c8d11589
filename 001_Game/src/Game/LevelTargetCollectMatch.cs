/*
 * Counts matches of one configured kind. The constructor reads a match action type and a
 * special-pair kind from the level parameters. Each collect-match event hands its first argument
 * to the static Check, and Value goes up by one when Check returns true.
 */
using System;
using Dorrimex;
using GameClient;
using UnityEngine;

namespace Game
{
    public class LevelTargetCollectMatch : LevelTargetBase
    {
        public LevelTargetCollectMatch(LevelTargetParam param) : base(param)
        {
            // 当前值
            Value = 0;
            MatchActionType = (MatchActionType)(int)param.Value1;
            SpecailPairType = (MatchActionSpecialPairType)(int)param.Value2;
            // 集合元素数目
            Count = param.Count;
        }

        public override EventEnum Event => EventEnum.CollectMatch;

        public MatchActionType MatchActionType { get; protected set; }
        public MatchActionSpecialPairType SpecailPairType { get; protected set; }

        public override void OnEvent(EventEnum eventType, params object[] args)
        {
            // A first argument that is not a MatchActionBase becomes null, and Check then returns
            // false.
            var matchInfo = args[0] as MatchActionBase;
            var checkTarget = Check(this, matchInfo);
            if (checkTarget)
            {
                Value++;
            }
        }

        /// <summary>
        /// Returns false for a null target, a target of another type or class, a target whose
        /// Complete flag is set, or a null action. For a non-SpecialPair target, equal action types
        /// alone decide. A SpecialPair target also needs a special-pair action with the same pair
        /// kind. For example, a SpecialPair target of kind A accepts only SpecialPair actions of
        /// kind A.
        /// </summary>
        public static bool Check(LevelTargetBase levelTarget, MatchActionBase matchAcion)
        {
            if (levelTarget == null || levelTarget.Type != LevelTargetType.CollectMatch || levelTarget.Complete)
            {
                return false;
            }
            if (matchAcion == null)
            {
                return false;
            }
            var target = levelTarget as LevelTargetCollectMatch;
            if (target == null)
                return false;

            if (matchAcion.Type == target.MatchActionType && target.MatchActionType != MatchActionType.SpecialPair)
            {
                return true;
            }

            var specailPair = matchAcion as MatchActionSpecialPairBase;
            if (specailPair == null)
            {
                return false;
            }

            if (specailPair.Type == target.MatchActionType && target.MatchActionType == MatchActionType.SpecialPair && specailPair.PairType == target.SpecailPairType)
            {
                return true;
            }
            return false;
        }
    }
}
