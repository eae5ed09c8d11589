using System.Collections.Generic;

namespace Game
{
    public class MatchActionSquare : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Square;

        public static int[][,] Templates = new[]
        {
            new int[,]
            {
                {1, 1},
                {1, 1}
            }
        };

        public override List<MatchActionBase> GetMatch()
        {
            // A 2x2 block of one colour. No square candy exists, so the match only clears its
            // four candies.
            return GetMatchByTemplates<MatchActionSquare>(Templates, true, false);
        }
    }
}
