/*
 * Counts special pairs made from two configured candy types. The constructor reads both types from
 * the level parameters. Each collect-special-pair event hands its first argument to the static
 * Check, and Value goes up by one when it matches.
 */
using System;
using Dorrimex;
using GameClient;
using UnityEngine;

namespace Game
{
    public class LevelTargetCollectSpecialPair : LevelTargetBase
    {
        public LevelTargetCollectSpecialPair(LevelTargetParam param) : base(param)
        {
            // 当前值
            Value = 0;
            MatchCandyType1 = (MatchCandyType)(int)param.Value1;
            MatchCandyType2 = (MatchCandyType)(int)param.Value2;
            // 集合元素数目
            Count = param.Count;
        }

        public override EventEnum Event => EventEnum.CollectSpecialPair;

        public MatchCandyType MatchCandyType1 { get; protected set; }
        public MatchCandyType MatchCandyType2 { get; protected set; }

        public override void OnEvent(EventEnum eventType, params object[] args)
        {
            // An argument of any other type becomes null, and Check then returns false.
            var matchInfo = args[0] as MatchActionSpecialPairBase;
            var checkTarget = Check(this, matchInfo);
            if (checkTarget)
            {
                Value++;
            }
        }

        public static bool Check(LevelTargetBase levelTarget, MatchActionSpecialPairBase matchAcion)
        {
            // These guards stop counting once the target's Complete flag is set, and they reject
            // targets of another type.
            if (levelTarget == null || levelTarget.Type != LevelTargetType.CollectSpecialPair || levelTarget.Complete)
            {
                return false;
            }
            if (matchAcion == null)
            {
                return false;
            }
            var target = levelTarget as LevelTargetCollectSpecialPair;
            if (target == null)
                return false;

            // Either order matches. With types A and B, a pair from A to B or from B to A counts.
            // If both configured types are the same, only A to A counts.
            var t12 = (matchAcion.FromType == target.MatchCandyType1 && matchAcion.ToType == target.MatchCandyType2);
            var t21 = (matchAcion.FromType == target.MatchCandyType2 && matchAcion.ToType == target.MatchCandyType1);

            if (t12 || t21)
            {
                return true;
            }
            return false;
        }
    }
}
