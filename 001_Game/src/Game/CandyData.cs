/*
 * Describes one candy on the board: its authored kind, value, power, axis, guide and countdown
 * options, plus runtime flags such as eliminated, active, locked or waiting for the next turn.
 * Matching logic, settings and score data are pulled lazily from MatchCore and GameSetting tables,
 * keyed by Type or by Value for drop items, and cached until ResetSetting clears them. Copy clones
 * the authored fields so play can start from a fresh candy. CanEliminatedOrActive combines the
 * runtime flags with the type's setting to decide whether the candy can be eliminated or
 * activated.
 */
using System;
using Dorrimex.Data.Json;
using Dorrimex.Security;
using UnityEngine;
using Dorrimex.Util;

namespace Game
{
    [Serializable]
    public class CandyData : CellData
    {
        #region Inner fields

        private MatchCandyBase _logic;

        private CandySettingData _setting;

        private CandyScoreSettingData _score;

        private DropItemScoreSettingData _dropItemScore;

        #endregion

        #region Seriailzation fields

        /// <summary>
        /// The fields from here through CountDownValue are exactly the ones Copy carries, and the
        /// fields after them are runtime state that a copy starts without.
        /// </summary>
        public MatchCandyType Type = MatchCandyType.None;
        public int Value = -1;
        public int Power = 1;
        public MatchAxisType Axis = MatchAxisType.None;
        public bool IsGuideHighlightCandy = false;
        public bool IsGuideOperateCandy = false;
        public bool RandomValue = false;
        public bool CountDown = false;
        public int CountDownValue;

        public bool IsEliminated = false;
        public CandyStatusType Status;
        public bool IsActived = false;
        public bool IsEliminateSelf = false;
        public bool WaitForNextTurn = false;
        public bool Lock = false;
        public bool CountDownTip = false;

        #endregion

        #region Properties

        [JsonIgnore]
        public CandyItem Item { get; set; }

        [JsonIgnore]
        public GroundData Ground
        {
            get
            {
                // Reads the ground from the current game mode's status grid, so it relies on
                // GameModeBase.Ins.Status being set.
                return GameModeBase.Ins.Status.Ground[X, Y];
            }
        }

        [JsonIgnore]
        public MatchCandyBase Logic
        {
            get
            {
                if (_logic == null)
                {
                    _logic = MatchCore.MatchCandyDic.GetValue(Type);
                }
                return _logic;
            }

            set
            {
                _logic = value;
            }
        }

        [JsonIgnore]
        public MatchDrop DropData { get; set; }

        [JsonIgnore]
        public CandySettingData Setting
        {
            get
            {
                if (_setting == null)
                {
                    _setting = GameSetting.Candy.CandyDic.GetValue(Type);
                }
                return _setting;
            }

            set
            {
                _setting = value;
            }
        }

        [JsonIgnore]
        public CandyScoreSettingData Score
        {
            get
            {
                if (_score == null)
                {
                    // A missing score row yields a fresh default object, so Score is not null
                    // after this read.
                    _score = GameSetting.Score.CandyDic.GetValue(Type, new CandyScoreSettingData());
                }
                return _score;
            }

            set
            {
                _score = value;
            }

        }

        [JsonIgnore]
        public DropItemScoreSettingData DropItemScore
        {
            get
            {
                if (_dropItemScore == null)
                {
                    // Drop item values are one-based here, so Value 1 reads entry 0. The cache is
                    // not keyed by Value, so after a change of Value, ResetSetting must run before
                    // this is read again.
                    _dropItemScore = GameSetting.Score.DropItemDic.GetValue(Value - 1, new DropItemScoreSettingData());
                }
                return _dropItemScore;
            }
            set
            {
                _dropItemScore = value;
            }
        }

        [JsonIgnore]
        public Color Color
        {
            get
            {
                switch (Type)
                {
                    case MatchCandyType.Normal:
                        // Normal, striped and wrapped candies share the colour table indexed
                        // directly by Value, while drop items below use Value - 1.
                        return GameSetting.Sprite.Colorful[Value].GizmosColor;

                    case MatchCandyType.ColorBomb:
                        return GameSetting.Sprite.ColorBomb.GizmosColor;

                    case MatchCandyType.DropItem:
                        return GameSetting.Sprite.DropItem[Value - 1].GizmosColor;

                    case MatchCandyType.Striped:
                        return GameSetting.Sprite.Colorful[Value].GizmosColor;

                    case MatchCandyType.Wrapped1:
                    case MatchCandyType.Wrapped2:
                        return GameSetting.Sprite.Colorful[Value].GizmosColor;
                }
                return Color.white;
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

        /// <summary>
        /// 迷惑罐。
        /// </summary>
        [JsonIgnore]
        public bool IsBlockCandy
        {
            get
            {
                return Type == MatchCandyType.PortableMultilayerBlocker;
            }
        }

        #endregion

        #region Static methods util

        public static CandyData Copy(CandyData candy)
        {
            // Runtime flags, Status, DropData and the caches are not copied, so the new candy
            // starts not eliminated, not active and not locked.
            return new CandyData() { X = candy.X, Y = candy.Y, Type = candy.Type, Value = candy.Value, Power = candy.Power, Axis = candy.Axis, IsGuideHighlightCandy = candy.IsGuideHighlightCandy, IsGuideOperateCandy = candy.IsGuideOperateCandy, RandomValue = candy.RandomValue, CountDown = candy.CountDown, CountDownValue = candy.CountDownValue };
        }

        #endregion

        #region Methods

        public void SetStatus(CandyStatusType status)
        {
        }

        /// <summary>
        /// 罐子是否激活。且等待下次匹配。
        /// </summary>
        [JsonIgnore]
        public bool IsActivedAndWiatForMatch
        {
            get
            {
                // True only for a candy that is active and not held back to the next turn by
                // WaitForNextTurn.
                return IsActived && !WaitForNextTurn;
            }
        }

        /// <summary>
        /// 罐子是否可以被消除或激活。
        /// </summary>
        public bool CanEliminatedOrActive
        {
            get
            {
                // Every runtime flag is checked before Setting is read, so a locked, eliminated or
                // deferred candy returns false without triggering the settings lookup.
                if (Lock)
                {
                    return false;
                }

                if (IsEliminated)
                {
                    return false;
                }

                if (WaitForNextTurn)
                {
                    return false;
                }

                // A type whose setting disables elimination is rejected even when no runtime flag
                // is set.
                if (Setting.EliminateType == MatchCandyEliminateType.Disable)
                {
                    return false;
                }

                return true;
            }
        }

        public void ResetSetting()
        {
            // DropData is cleared together with the cached settings, so it must be assigned again
            // after a reset.
            Logic = null;
            Setting = null;
            Score = null;
            DropItemScore = null;
            DropData = null;
        }

        public override string ToString()
        {
            string result = "Pos: " + X + "," + Y + "  " +
                            "Type: " + Type + "  " +
                            "Value: " + Value + "  " +
                            "Power: " + Power + "  " +
                            "Eliminate: " + IsEliminated + "  " +
                            "Active: " + IsActived;
            return result;
        }

        #endregion
    }
}
