/*
 * Finds five candies in a straight row or column through two templates; Eliminate runs the base
 * elimination first and then has MatchCore spawn a ColorBomb candy from the match.
 */
using System.Collections.Generic;

namespace Game
{
    public class MatchActionColorBomb : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.ColorBomb;

        /// <summary>
        /// The two shapes: one row of five cells and one column of five.
        /// </summary>
        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1, 1, 1, 1, 1}
            },
            new int[,]
            {
                {1},
                {1},
                {1},
                {1},
                {1}
            }
        };

        public override List<MatchActionBase> GetMatch()
        {
            // A straight line of five gives a colour bomb.
            return GetMatchByTemplates<MatchActionColorBomb>(Templates, true, false);
        }

        public override void Eliminate()
        {
            base.Eliminate();
            MatchCore.SpawnWithMatch(this, MatchCandyType.ColorBomb);
        }
    }
}
