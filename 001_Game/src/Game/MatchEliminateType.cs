/*
 * How a candy or a block can be cleared: by a match on it, by a match beside it, or both.
 */
namespace Game
{
    public enum MatchCandyEliminateType
    {
        None = 0,
        Direct,
        Around,
        DirectAndAround,
        Disable,
    }

    public enum MatchBlockEliminateType
    {
        None = 0,
        Direct,
        Around,
        DirectAndAround,
        Disable,
    }
}
