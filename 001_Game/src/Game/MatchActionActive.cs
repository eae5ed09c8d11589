/*
 * Collects every candy that has been activated and is waiting for a match into one action, then
 * fires them all together. GetMatch returns either an empty list or a list with a single action.
 * Eliminate orders the items by their type's numeric value, then calls EliminateOrActivate on each
 * one.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Util;

namespace Game
{
    /// <summary>
    /// 激活
    /// </summary>
    public class MatchActionActive : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Active;

        public override List<MatchActionBase> GetMatch()
        {
            var matchs = new List<MatchActionBase>();

            var activeCandies = new List<CandyData>();

            MatchCore.ForEachCandy((candy) =>
            {
                if (candy.IsActivedAndWiatForMatch)
                {
                    activeCandies.Add(candy);
                }

            }, false, false);

            if (activeCandies.Count > 0)
            {
                var matchAction = new MatchActionActive() { Items = activeCandies.ToArray() };
                matchs.Add(matchAction);
            }

            return matchs;
        }

        public override void Eliminate()
        {
            // Sorts ascending by the integer value of Type, so lower-valued types are processed
            // first.
            Items.Sort((item1, item2) => (int)item1.Type - (int)item2.Type);

            float max = 0;
            for (int i = 0; i < Items.Length; i++)
            {
                CandyData candyData = Items[i];
                var time = MatchCore.EliminateOrActivate(candyData);
                if (time > max) max = time;
            }
            // The action lasts as long as its slowest candy; for example, returned times of 0.3,
            // 0.5 and 0.2 give a Time of 0.5.
            Time = max;
        }
    }
}
