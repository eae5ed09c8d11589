/*
 * Kinds of block on a ground cell. The names are the level's layer names.
 */
namespace Game
{
    /// <summary>
    /// Each member after None takes the next integer, so TopLocker1 is 1, MultilayerBlocker1 is 13
    /// and SpecialMultilayerBlocker is 25; a member added before the end renumbers all that follow.
    /// </summary>
    public enum MatchBlockType
    {
        /// <summary>
        /// Zero, the default of an unset value.
        /// </summary>
        None = 0,
        TopLocker1,
        TopLocker2,
        TopHolder1,
        TopHolder2,
        TopMultilayerBlocker1,
        TopMultilayerBlocker2,
        TopMultilayerBlocker3,
        TopMultilayerBlocker4,
        TopMultilayerBlocker5,
        TopMultilayerBlocker6,
        BottomMultilayer1,
        BottomMultilayer2,
        MultilayerBlocker1,
        MultilayerBlocker2,
        MultilayerBlocker3,
        MultilayerBlocker4,
        MultilayerBlocker5,
        MultilayerBlocker6,
        MultilayerBlocker7,
        MultilayerBlocker8,
        MultilayerBlocker9,
        MultilayerBlocker10,
        Clone,
        CloneSpawner,
        SpecialMultilayerBlocker,
    }
}
