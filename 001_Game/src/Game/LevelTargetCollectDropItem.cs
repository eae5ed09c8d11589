/*
 * Counts eliminated drop items of one configured value. The constructor reads the candy type and
 * value from the level parameters. Each eliminate-candy event whose payload is a drop item with
 * that value adds one to Value.
 */
using System;
using Dorrimex.Security;
using Dorrimex.Util;
using GameClient;
using UnityEngine;

namespace Game
{
    public class LevelTargetCollectDropItem : LevelTargetBase
    {
        public LevelTargetCollectDropItem(LevelTargetParam param) : base(param)
        {
            // 当前值
            Value = 0;
            // 集合元素属性
            CandyType = (MatchCandyType)(int)param.Value1;
            CandyValue = param.Value2;
            // 集合元素数目
            Count = param.Count;
        }

        public override EventEnum Event => EventEnum.EliminateCandy;

        public MatchCandyType CandyType { get; protected set; }

        public cInt CandyValue { get; protected set; }

        public override void OnEvent(EventEnum eventType, params object[] args)
        {
            // The first event argument must be the eliminated candy's data. Only the literal type
            // DropItem is accepted here, so the stored CandyType plays no part in the check.
            var candyData = args[0].CastType<CandyData>();
            // The stored Value2 is compared with CandyData.Value as it is, so it must use the same
            // encoding.
            if (candyData.Type == MatchCandyType.DropItem && candyData.Value == CandyValue)
            {
                Value++;
            }
        }
    }
}
