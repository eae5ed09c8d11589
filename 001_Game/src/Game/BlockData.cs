/*
 * Holds one board obstacle's position, type, value and eliminated flag, which are the only fields
 * that are serialized. Everything else is derived on demand from Type. Logic, Setting, Score and
 * the sprite setting are each looked up once in the MatchCore or GameSetting tables and then
 * cached, so after Type changes ResetSetting must run before they reflect it. Copy and ToString
 * work only on the serialized fields.
 */
using System;
using Dorrimex.Data.Json;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class BlockData
    {
        #region Inner fields

        /// <summary>
        /// The caches below are filled on the first read of their property and cleared by
        /// ResetSetting, and none of them is serialized.
        /// </summary>
        private MatchBlockBase _logic;

        private BlockSettingData _setting;

        private BlockScoreSettingData _score;

        private BlockSpriteSettingData _spriteSetting;

        #endregion

        #region Seriailzation fields

        public int X;
        public int Y;
        public MatchBlockType Type = MatchBlockType.None;
        public int Value = -1;
        public bool IsEliminated = false;

        #endregion

        #region Properties

        [JsonIgnore]
        public BlockItem Item { get; set; }

        [JsonIgnore]
        public MatchBlockBase Logic
        {
            get
            {
                if (_logic == null)
                {
                    _logic = MatchCore.MatchBlockDic.GetValue(Type);
                }
                return _logic;
            }

            set
            {
                _logic = value;
            }
        }

        [JsonIgnore]
        public BlockSettingData Setting
        {
            get
            {
                if (_setting == null)
                {
                    _setting = GameSetting.Block.BlockDic.GetValue(Type);
                }
                return _setting;
            }

            set
            {
                _setting = value;
            }
        }

        [JsonIgnore]
        public BlockScoreSettingData Score
        {
            get
            {
                if (_score == null)
                {
                    // A missing entry yields a fresh default BlockScoreSettingData, so Score is
                    // not null after this read, even for a type with no score row.
                    _score = GameSetting.Score.BlockDic.GetValue(Type, new BlockScoreSettingData());
                }
                return _score;
            }

            set
            {
                _score = value;
            }
        }

        [JsonIgnore]
        public Color Color
        {
            get
            {
                if (_spriteSetting == null)
                {
                    _spriteSetting = GameSetting.Sprite.BlockDic.GetValue(Type);
                }
                // If Type has no sprite entry, the gizmo colour falls back to white instead of
                // failing.
                return _spriteSetting != null ? _spriteSetting.GizmosColor : Color.white;
            }
        }

        [JsonIgnore]
        public GroundData Ground
        {
            get
            {
                // The position is resolved through the board's grid view, not through
                // GameStatus.Ground, so this read needs CandyBoard.Ins to exist.
                return CandyBoard.Ins.Grids[X, Y].Data;
            }
        }

        [JsonIgnore]
        public int SortingOrder
        {
            get
            {
                // The sort key is the index of Type in the configured order list, and IsCoverCandy
                // below treats a negative index as not listed.
                return GameSetting.Block.SortingOrder.IndexOf(Type);
            }
        }

        [JsonIgnore]
        public bool IsCoverCandy
        {
            get
            {
                int index = GameSetting.Block.TopSortingOrder.IndexOf(Type);
                return index >= 0;
            }
        }

        [JsonIgnore]
        public bool BlockSpecialCandy
        {
            get
            {
                return Setting.BlockSpecialCandy;
            }
        }

        #endregion

        #region Static methods util

        public static BlockData Copy(BlockData block)
        {
            // Only position, type and value carry over. IsEliminated starts false and the caches
            // and Item start empty, so the copy reloads its settings from Type.
            return new BlockData() { X = block.X, Y = block.Y, Type = block.Type, Value = block.Value };
        }

        #endregion

        #region Methods

        public void ResetSetting()
        {
            // Assigning null through the properties empties the caches, so the next read looks
            // Type up again.
            Logic = null;
            Setting = null;
            Score = null;
            _spriteSetting = null;
        }

        public override string ToString()
        {
            string result = "Pos: " + X + "," + Y + "  " +
                            "Type: " + Type + "  " +
                            "Value: " + Value + "  " +
                            "Eliminate: " + IsEliminated;
            return result;
        }

        #endregion
    }
}
