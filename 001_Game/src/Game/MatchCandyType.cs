/*
 * Kinds of candy on the board. Level targets store these numbers; drop items are 1000.
 */
namespace Game
{
    public enum MatchCandyType
    {
        None = 0,
        Normal = 1,
        Striped = 2,
        Wrapped1 = 3,
        Wrapped2 = 4,
        ColorBomb = 5,
        RollingPin = 6,
        Square = 7,
        Lucky = 8,
        DropItem = 1000,
        PortableMultilayerBlocker = 1001,
    }
}
