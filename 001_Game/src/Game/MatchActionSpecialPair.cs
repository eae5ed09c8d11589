/*
 * Finds adjacent pairs of candies and hands them to a fixed set of pair-combination handlers, one
 * per combination of candy types. GetMatch first refreshes the static SpecialPairs list with every
 * horizontal and vertical pair on the board. It then asks each enabled handler for matches,
 * keeping only those that can be triggered and that CheckMatchRepeat does not flag against matches
 * already accepted. Handlers are asked in registration order, so earlier entries win any overlap.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Util;

namespace Game
{
    public class MatchActionSpecialPair : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.SpecialPair;

        /// <summary>
        /// Two-cell templates: one pair side by side, and one pair stacked one above the other.
        /// </summary>
        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1,1}
            },
            new int[,]
            {
                {1},
                {1}
            }
        };

        /// <summary>
        /// Shared by all instances; each constructor call replaces both this list and the
        /// dictionary below.
        /// </summary>
        public static List<MatchActionSpecialPairBase> MatchActionList;

        public static Dictionary<MatchActionSpecialPairType, MatchActionSpecialPairBase> MatchActionDic;

        public static List<CandyData[]> SpecialPairs { get; set; }

        protected List<CandyData[]> GetPairs()
        {
            var result = new List<CandyData[]>();

            // Collects every placement of the templates that ForeachMatch reports, each as a candy
            // array.
            ForeachMatch<MatchActionSpecialPairBase>(Templates, false, false, (candies) =>
            {
                result.Add(candies);
            });

            return result;
        }

        public override List<MatchActionBase> GetMatch()
        {
            var matchs = new List<MatchActionBase>();

            // Refreshed on every GetMatch call, before any handler is asked.
            SpecialPairs = GetPairs();

            for (int i = 0; i < MatchActionList.Count; i++)
            {
                var matchAction = MatchActionList[i];

                if (!matchAction.Enable)
                {
                    continue;
                }

                var matches = matchAction.GetMatch();
                for (int j = 0; j < matches.Count; j++)
                {
                    MatchActionBase temp = matches[j];

                    if (!temp.CanBeTriggered)
                        continue;

                    if (MatchCore.CheckMatchRepeat(matchs, temp))
                    {
                        continue;
                    }

                    matchs.Add(temp);
                }
            }

            return matchs;
        }
        public MatchActionSpecialPair()
        {
            // Registers seventeen handlers; this order is the priority GetMatch uses when it drops
            // repeats.
            var list = new List<MatchActionSpecialPairBase>();

            list.Add(new MatchActionStripedStripped());
            list.Add(new MatchActionStripedWrapped());
            list.Add(new MatchActionStripedSquare());
            list.Add(new MatchActionStripedColorBomb());
            list.Add(new MatchActionStripedRollingPin());

            list.Add(new MatchActionWrappedWrapped());
            list.Add(new MatchActionWrappedSquare());
            list.Add(new MatchActionWrappedColorBomb());
            list.Add(new MatchActionWrappedRollingPin());

            list.Add(new MatchActionColorBombNormal());
            list.Add(new MatchActionColorBombSquare());
            list.Add(new MatchActionColorBombColorBomb());
            list.Add(new MatchActionColorBombRollingPin());

            list.Add(new MatchActionSquareSquare());
            list.Add(new MatchActionSquareRollingPin());

            list.Add(new MatchActionRollingPinRollingPin());
            list.Add(new MatchActionRollingPinLucky());

            MatchActionList = list;

            // Indexes each handler by its PairType for direct lookup.
            MatchActionDic = MatchActionList.ToDictionary(matchAction => matchAction.PairType);
        }
    }
}
