/*
 * Finds L and T matches through a list of 3x3 templates and turns each into a wrapped candy.
 * Eliminate runs the base elimination first, and MatchCore then spawns the new candy from the same
 * match.
 */
using System.Collections.Generic;

namespace Game
{
    public class MatchActionWrapped : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Wrapped;

        // Two lines of three that share an end cell (L) or whose end meets the other's middle (T).
        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1, 1, 1},
                {1, 0, 0},
                {1, 0, 0}
            },
            new int[,]
            {
                {1, 1, 1},
                {0, 0, 1},
                {0, 0, 1}
            },
            new int[,]
            {
                {1, 0, 0},
                {1, 0, 0},
                {1, 1, 1}
            },
            new int[,]
            {
                {0, 0, 1},
                {0, 0, 1},
                {1, 1, 1}
            },
            new int[,]
            {
                {1, 1, 1},
                {0, 1, 0},
                {0, 1, 0}
            },
            new int[,]
            {
                {0, 1, 0},
                {0, 1, 0},
                {1, 1, 1}
            },
            new int[,]
            {
                {1, 0, 0},
                {1, 1, 1},
                {1, 0, 0}
            },
            new int[,]
            {
                {0, 0, 1},
                {1, 1, 1},
                {0, 0, 1}
            }
        };

        /// <summary>
        /// Templates holds eight 3x3 grids with five cells set each: the first four are the L
        /// turned to each corner, the last four the T pointing each way, so every orientation has
        /// its own entry.
        /// </summary>
        public override List<MatchActionBase> GetMatch()
        {
            // An L or T shape of five gives a wrapped candy.
            return GetMatchByTemplates<MatchActionWrapped>(Templates, true, false);
        }

        public override void Eliminate()
        {
            base.Eliminate();
            // The kind spawned from a fresh L or T match is Wrapped1, not Wrapped2.
            MatchCore.SpawnWithMatch(this, MatchCandyType.Wrapped1);
        }
    }
}
