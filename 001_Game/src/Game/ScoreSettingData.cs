/*
 * Defines score entries for candies, blocks, matches, special pairs and drop items. Every Score
 * property reads MatchCore.Game.IsExtraPhase on each access and returns the Extra value during the
 * extra phase and the normal value otherwise.
 */
using System;
using Dorrimex;
using Dorrimex.Inspector;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class CandyScoreSettingData
    {
        public CandyScoreSettingData()
        {

        }
        /// <summary>
        /// Creates an entry already set to a candy type; the empty constructor is what
        /// serialization uses.
        /// </summary>
        public CandyScoreSettingData(MatchCandyType type)
        {
            Type = type;
        }

        public MatchCandyType Type = default;
        public int Active;
        public int Spawn;
        public int Eliminate;
        public int Collect;
        public int EliminateOther;
        public int ExtraActive;
        public int ExtraSpawn;
        public int ExtraEliminate;
        public int ExtraEliminateOther;
        public int ExtraCollect;

        /// <summary>
        /// With Active 10 and ExtraActive 30, ActiveScore returns 30 during the extra phase and 10
        /// otherwise.
        /// </summary>
        public int ActiveScore => MatchCore.Game.IsExtraPhase ? ExtraActive : Active;
        public int SpawnScore => MatchCore.Game.IsExtraPhase ? ExtraSpawn : Spawn;
        public int EliminateScore => MatchCore.Game.IsExtraPhase ? ExtraEliminate : Eliminate;
        public int EliminateOtherScore => MatchCore.Game.IsExtraPhase ? ExtraEliminateOther : EliminateOther;
        public int CollectScore => MatchCore.Game.IsExtraPhase ? ExtraCollect : Collect;
    }

    /// <summary>
    /// Block scores for elimination and collection, switched by phase in the same way as candy
    /// scores.
    /// </summary>
    [Serializable]
    public class BlockScoreSettingData
    {
        public MatchBlockType Type;
        public int Eliminate;
        public int Collect;
        public int ExtraEliminate;
        public int ExtraCollect;

        public int EliminateScore => MatchCore.Game.IsExtraPhase ? ExtraEliminate : Eliminate;
        public int CollectScore => MatchCore.Game.IsExtraPhase ? ExtraCollect : Collect;
    }

    /// <summary>
    /// Score base for a match or special pair: points for the match itself and for other pieces it
    /// eliminates.
    /// </summary>
    [System.Serializable]
    public class MatchScoreSettingDataBase
    {
        public int Match;
        public int EliminateOther;
        public int ExtraMatch;
        public int ExtraEliminateOther;

        public int MatchScore => MatchCore.Game.IsExtraPhase ? ExtraMatch : Match;
        public int EliminateOtherScore => MatchCore.Game.IsExtraPhase ? ExtraEliminateOther : EliminateOther;
    }

    [System.Serializable]
    public class MatchScoreSettingData : MatchScoreSettingDataBase
    {
        public MatchScoreSettingData()
        {

        }
        /// <summary>
        /// Creates an entry tied to a match action type.
        /// </summary>
        public MatchScoreSettingData(MatchActionType type)
        {
            Type = type;
        }

        public MatchActionType Type = default;
    }

    [System.Serializable]
    public class MatchSpecialPairScoreSettingData : MatchScoreSettingDataBase
    {
        public MatchSpecialPairScoreSettingData()
        {

        }
        /// <summary>
        /// Creates an entry tied to a special pair type.
        /// </summary>
        public MatchSpecialPairScoreSettingData(MatchActionSpecialPairType type)
        {
            Type = type;
        }

        public MatchActionSpecialPairType Type = default;
    }

    /// <summary>
    /// Pairs an Index with a fixed collect score that does not change with the phase.
    /// </summary>
    [System.Serializable]
    public class DropItemScoreSettingData
    {
        public int Index;
        public int CollectScore;
    }
}
