/*
 * Directions on the board, and the axis of a line (a striped cell in a level is colour * 10 + axis).
 */
namespace Game
{
    public enum MatchDirectionType
    {
        None = 0,
        Left,
        Right,
        Up,
        Down,
        LeftUp,
        RightUp,
        LeftDown,
        RightDown,
    }

    public enum MatchAxisType
    {
        Horizontal = 0,
        Vertical = 1,
        None = 2,
        Both = 3,
    }
}
