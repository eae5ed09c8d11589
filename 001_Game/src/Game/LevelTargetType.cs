/*
 * Kinds of level target. Level files store these numbers.
 */
namespace Game
{
    public enum LevelTargetType
    {
        None = 0,
        Score = 1,
        CollectCandyItem = 2,
        CollectBlockItem = 3,
        CollectHiddenItem = 4,
        CollectMatch = 5,
        CollectSpecialPair = 6,
    }
}
