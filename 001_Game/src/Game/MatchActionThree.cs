/*
 * Detects three candies in a straight horizontal or vertical line using the shared template
 * search, and keeps the base elimination unchanged.
 */
using System;
using System.Collections.Generic;
using GameClient;

namespace Game
{
    public class MatchActionThree : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Three;

        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1, 1, 1},
            },
            new int[,]
            {
                {1},
                {1},
                {1}
            }
        };

        public override List<MatchActionBase> GetMatch()
        {
            return GetMatchByTemplates<MatchActionThree>(Templates, true, false);
        }
    }
}
