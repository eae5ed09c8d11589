/*
 * Match rules, and the kinds of special pair swapped together.
 */
namespace Game
{
    public enum MatchActionType
    {
        None = 0,
        Three,
        Striped,
        Wrapped,
        ColorBomb,
        Square,
        SpecialPair,
        Active,
        Extra,
    }

    public enum MatchActionSpecialPairType
    {
        None = 0,
        StripedStriped,
        StripedWrapped,
        StripedSquare,
        StripedColorBomb,
        StripedRollingPin,
        WrappedWrapped,
        WrappedSquare,
        WrappedColorBomb,
        WrappedRollingPin,
        ColorBombNormal,
        ColorBombSquare,
        ColorBombColorBomb,
        ColorBombRollingPin,
        SquareSquare,
        SquareRollingPin,
        RollingPinRollingPin,
        RollingPinLucky,
    }

    /// <summary>
    /// Auto: any match; Action: only matches holding a swapped candy; Drop: only ones that don't.
    /// </summary>
    public enum MatchActionTriggerType
    {
        Auto = 0,
        Action,
        Drop,
    }
}
