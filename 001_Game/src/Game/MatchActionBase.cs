/*
 * Defines the base for match patterns on the candy board: a subclass supplies a Type, and its
 * Setting and Score are looked up lazily from GameSetting by that Type. Subclasses find their
 * matches through GetMatchByTemplates, which scans the grid held in MatchCore for template shapes
 * and wraps each hit in a new instance holding the matched candies in Items. IsMoveAction and
 * CanBeTriggered compare those Items with the swap pair that MatchCore.From and MatchCore.To hold.
 * Eliminate then clears each item and stores in Time how long the board animations need.
 */
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using System.Collections.Generic;
using UnityEngine;
using static UI.UIGame;
using Dorrimex.Analysis;
using Dorrimex.Sound;

namespace Game
{
    public class MatchActionBase
    {
        /// <summary>
        /// Starts empty so that IsMoveAction and Eliminate work on an instance that has matched
        /// nothing yet.
        /// </summary>
        public CandyData[] Items = new CandyData[0];
        private MatchSettingDataBase _setting;
        private MatchScoreSettingDataBase _score;
        public virtual bool Enable
        {
            get
            {
                return Setting != null && Setting.Enable;
            }
        }
        public virtual bool EnableCombo
        {
            get
            {
                return Setting != null && Setting.EnableCombo;
            }
        }
        public virtual MatchSettingDataBase Setting
        {
            get
            {
                // The cache is only filled by a non-null lookup, so a Type missing from MatchDic
                // is looked up again on every access, and Enable stays false for it.
                if (_setting == null)
                {
                    _setting = GameSetting.Match.MatchDic.GetValue(Type);
                }
                return _setting;
            }
        }
        public virtual MatchScoreSettingDataBase Score
        {
            get
            {
                if (_score == null)
                {
                    // Passes a new MatchScoreSettingData built for this Type together with the
                    // key.
                    _score = GameSetting.Score.MatchDic.GetValue(Type, new MatchScoreSettingData(Type));
                }
                return _score;
            }
        }
        public CandyData From
        {
            get
            {
                return MatchCore.From;
            }
        }
        public CandyData To
        {
            get
            {
                return MatchCore.To;
            }
        }
        public virtual MatchActionType Type
        {
            get
            {
                return MatchActionType.None;
            }
        }
        public virtual MatchActionTriggerType TriggerType
        {
            get
            {
                return MatchActionTriggerType.Auto;
            }
        }
        /// <summary>
        /// True only while a swap pair is recorded in MatchCore and one of its two candies is among
        /// this match's Items.
        /// </summary>
        public virtual bool IsMoveAction
        {
            get
            {
                bool isMove = false;
                if (From == null || To == null)
                {
                    return false;
                }
                isMove = Items.Contains(From) || Items.Contains(To);
                return isMove;
            }
        }
        /// <summary>
        /// An Action-triggered match needs one of the swapped candies in its Items, a
        /// Drop-triggered one must not contain them, and an Auto match passes in every case. For
        /// example, after a swap, a Drop match made only of candies that fell into place passes,
        /// while one that includes MatchCore.To does not.
        /// </summary>
        public virtual bool CanBeTriggered
        {
            get
            {
                if (TriggerType == MatchActionTriggerType.Action && !IsMoveAction)
                {
                    return false;
                }
                if (TriggerType == MatchActionTriggerType.Drop && IsMoveAction)
                {
                    return false;
                }
                return true;
            }
        }
        public virtual float Time
        {
            get;
            set;
        }
        /// <summary>
        /// Relies on the subclass's GetMatch and is true when that returns at least one match.
        /// </summary>
        public virtual bool CheckMatch()
        {
            var matchResult = this.GetMatch();
            return matchResult.Count > 0;
        }
        public virtual List<MatchActionBase> GetMatch()
        {
            return null;
        }
        /// <summary>
        /// Items are sorted by their Type's integer value before they are eliminated, so lower
        /// types go first. time1 keeps the longest first-pass time. time2 keeps the longest
        /// second-pass time, which is only taken for items that the first pass left activated but
        /// not eliminated. Time is the sum: first-pass times 0.3 and 0.5 plus one second pass of
        /// 0.4 give 0.5 + 0.4 = 0.9.
        /// </summary>
        public virtual void Eliminate()
        {
            SfxManager.Ins.PlayOneShot(SfxType.SE, Setting.Se, 1);
            Items.Sort((item1, item2) => { return (int)item1.Type - (int)item2.Type; });
            float time1 = 0;
            float time2 = 0;
            for (int i = 0; i < Items.Length; i++)
            {
                var item = Items[i];
                // Setting is read inside the loop, so Setting must resolve for this Type before
                // Eliminate is called.
                if (Setting.EnableAroundEliminateBlock)
                {
                    MatchCore.EliminateAround(item);
                }
                var t1 = MatchCore.EliminateOrActivate(item, false);
                if (item.IsActived && !item.IsEliminated)
                {
                    var t2 = MatchCore.EliminateOrActivate(item, false);
                    if (t2 > time2)
                    {
                        time2 = t2;
                    }
                }
                MatchUtil.AddScore(item, Score.EliminateOtherScore, item.Color);
                if (t1 > time1)
                {
                    time1 = t1;
                }
            }
            Time = time1 + time2;
        }
        /// <summary>
        /// Builds one new T per template hit, with the hit's candies as its Items, and returns them
        /// all in scan order.
        /// </summary>
        protected virtual List<MatchActionBase> GetMatchByTemplates<T>(int[][,] templates, bool checkValue, bool checkType) where T : MatchActionBase, new()
        {
            List<MatchActionBase> matchResult = new List<MatchActionBase>();
            ForeachMatch<T>(templates, checkValue, checkType, (candies) =>
            {
                T match = new T
                {
                    Items = candies
                };
                matchResult.Add(match);
            });
            return matchResult;
        }
        /// <summary>
        /// Each template is an x-by-y grid indexed [x, y]. Nonzero cells mark the positions that
        /// must hold a matchable candy, and zero cells are ignored. Every placement whose template
        /// fits inside MatchCore.Width by MatchCore.Height is tested. For a 3x1 template on a
        /// 9-wide board, xIndex runs from 0 to 6.
        /// </summary>
        protected virtual void ForeachMatch<T>(int[][,] templates, bool checkValue, bool checkType, System.Action<CandyData[]> onMatch) where T : MatchActionBase, new()
        {
            var width = MatchCore.Width;
            var height = MatchCore.Height;
            for (int i = 0; i < templates.Length; i++)
            {
                var template = templates[i];
                var templateWidth = template.GetLength(0);
                var templateHeight = template.GetLength(1);
                for (int xIndex = 0; xIndex < width - templateWidth + 1; xIndex++)
                {
                    for (int yIndex = 0; yIndex < height - templateHeight + 1; yIndex++)
                    {
                        bool valid = true;
                        // int.MinValue marks "not yet taken", so the first accepted candy's value
                        // becomes the reference. Values of 0 or less are rejected before this
                        // point.
                        int targetValue = int.MinValue;
                        MatchCandyType targetType = MatchCandyType.None;
                        var indexCount = 0;
                        for (int index0 = 0; index0 < templateWidth; index0++)
                        {
                            for (int index1 = 0; index1 < templateHeight; index1++)
                            {
                                // A cell fails if it is empty, has a value of 0 or less, has
                                // matching disabled in its setting, or sits on ground that locks
                                // matching.
                                var candy = MatchCore.CandyDatas[index0 + xIndex, index1 + yIndex];
                                var templateValue = template[index0, index1];
                                if (templateValue == 0)
                                {
                                    continue;
                                }
                                if (candy == null)
                                {
                                    if (templateValue != 0)
                                    {
                                        valid = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (candy.Value <= 0)
                                    {
                                        valid = false;
                                        break;
                                    }
                                    if (!candy.Setting.EnableMatch && templateValue != 0)
                                    {
                                        valid = false;
                                        break;
                                    }
                                    if (candy.Ground.LockMatch && templateValue != 0)
                                    {
                                        valid = false;
                                        break;
                                    }
                                    var candyValue = candy.Value;
                                    var candyType = candy.Type;
                                    if (targetValue < -1)
                                    {
                                        targetValue = candyValue;
                                    }
                                    if (targetType == MatchCandyType.None)
                                    {
                                        targetType = candyType;
                                    }
                                    // With checkValue set, every required cell must carry the same
                                    // Value as the first accepted one. checkType does the same for
                                    // Type.
                                    if (checkValue && candyValue != targetValue)
                                    {
                                        valid = false;
                                        break;
                                    }
                                    if (checkType && candyType != targetType)
                                    {
                                        valid = false;
                                        break;
                                    }
                                    // Counts the required cells so the result array is sized
                                    // exactly. It is filled in the same x-major order the check
                                    // used.
                                    indexCount++;
                                }
                            }
                            if (!valid)
                            {
                                break;
                            }
                        }
                        if (valid)
                        {
                            CandyData[] candies = new CandyData[indexCount];
                            var index = 0;
                            for (int w = 0; w < templateWidth; w++)
                            {
                                for (int h = 0; h < templateHeight; h++)
                                {
                                    var v = template[w, h];
                                    if (v == 0)
                                    {
                                        continue;
                                    }
                                    var candy = MatchCore.CandyDatas[w + xIndex, h + yIndex];
                                    candies[index] = candy;
                                    index++;
                                }
                            }
                            onMatch?.Invoke(candies);
                            // Together with the loop increment, this moves the next test in this
                            // column to the first row below the hit. A height-3 hit at y = 0 means
                            // y = 3 is tested next, so overlapping placements in the same column
                            // are not reported twice.
                            yIndex += templateHeight - 1;
                        }
                    }
                }
            }
        }
    }
}
