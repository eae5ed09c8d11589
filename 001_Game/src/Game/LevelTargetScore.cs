/*
 * Tracks the score for a level target. Each score-change event casts its first argument to int and
 * copies it into Value, replacing the old value rather than adding to it. Count comes from the
 * parameters.
 */
using GameClient;
using UnityEngine;
using Dorrimex;
using Dorrimex.Util;

namespace Game
{
    public class LevelTargetScore : LevelTargetBase
    {
        public LevelTargetScore(LevelTargetParam param) : base(param)
        {
            // 当前值
            Value = 0;
            // 集合元素数目
            Count = param.Count;
        }

        public override EventEnum Event => EventEnum.ScoreChange;

        public override void OnEvent(EventEnum eventType, params object[] args)
        {
            Value = args[0].CastType<int>();
        }
    }
}
