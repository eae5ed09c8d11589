/*
 * Phases of a game and of one turn, the kinds of level and game mode, and a candy's status.
 */
namespace Game
{
    public enum GamePhase
    {
        Init = 0,
        Gaming,
        Pause,
        Extra,
        Complete,
    }

    public enum ActionPhase
    {
        Operate = 0,
        Switch,
        Match,
        DropAndSupply,
        Refresh,
        Combo,
        Check,
    }

    public enum LevelType
    {
        None = 0,
        Score,
        Collect,
    }

    public enum GameMode
    {
        Normal = 0,
        Berth,
    }

    public enum CandyStatusType
    {
        Normal = 0,
    }
}
