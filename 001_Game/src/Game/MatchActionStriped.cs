/*
 * Detects four candies in a straight horizontal or vertical line. On elimination it clears them
 * through the base logic, then spawns a striped candy from the match via SpawnWithMatch.
 */
using System;
using System.Collections.Generic;
using GameClient;

namespace Game
{
    public class MatchActionStriped : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Striped;

        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1, 1, 1, 1}
            },
            new int[,]
            {
                {1},
                {1},
                {1},
                {1}
            }
        };

        public override List<MatchActionBase> GetMatch()
        {
            return GetMatchByTemplates<MatchActionStriped>(Templates, true, false);
        }

        public override void Eliminate()
        {
            base.Eliminate();
            // Runs after base.Eliminate, so the striped candy is spawned once the matched candies
            // have been handled.
            MatchCore.SpawnWithMatch(this, MatchCandyType.Striped);
        }
    }
}
