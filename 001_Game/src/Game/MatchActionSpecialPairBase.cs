/*
 * Shared base for actions set off by swapping two special candies. Each subclass names a PairType
 * and two candy types. The base uses these to lazily fetch its setting and score data, and
 * GetMatch uses them to find matching candy pairs and turn each one into a fresh instance of the
 * subclass. FromCandy and ToCandy then resolve which candy in the pair plays which role, so
 * subclasses do not depend on the swap direction.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Util;

namespace Game
{
    public class MatchActionSpecialPairBase : MatchActionBase
    {
        /// <summary>
        /// Cached on first read. If the dictionary has no entry for PairType, the result is null,
        /// and that null is looked up again on every later read.
        /// </summary>
        private MatchSettingDataBase mSetting;
        public override MatchSettingDataBase Setting
        {
            get
            {
                if (mSetting == null)
                {
                    mSetting = GameSetting.Match.MatchSpecialPairDic.GetValue(PairType, null);
                }
                return mSetting;
            }
        }

        /// <summary>
        /// Cached on first read. When no score entry exists, a new MatchSpecialPairScoreSettingData
        /// built for PairType is used instead, so Score is not null after the lookup.
        /// </summary>
        private MatchScoreSettingDataBase mScore;
        public override MatchScoreSettingDataBase Score
        {
            get
            {
                if (mScore == null)
                {
                    mScore = GameSetting.Score.MatchSpecialPairDic.GetValue(PairType, new MatchSpecialPairScoreSettingData(PairType));
                }
                return mScore;
            }
        }

        public override MatchActionType Type
        {
            get
            {
                return MatchActionType.SpecialPair;
            }
        }

        public virtual MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.None;
            }
        }

        public override MatchActionTriggerType TriggerType
        {
            get
            {
                return MatchActionTriggerType.Action;
            }
        }

        public virtual MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.None;
            }
        }

        public virtual MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.None;
            }
        }

        /// <summary>
        /// When true, GetMatch accepts the two types in either order; when false, pair[0] must be
        /// FromType and pair[1] must be ToType.
        /// </summary>
        public virtual bool TwoWay
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When the two types differ, this returns the first item of FromType, whatever its
        /// position in the pair. Wrapped1 here also matches Wrapped2. When the types are the same,
        /// the pair order decides.
        /// </summary>
        public CandyData FromCandy
        {
            get
            {
                if (FromType != ToType)
                {
                    if (FromType == MatchCandyType.Wrapped1)
                    {
                        return Items.First(item =>
                        {
                            return item.Type == MatchCandyType.Wrapped1 || item.Type == MatchCandyType.Wrapped2;
                        });
                    }
                    return Items.First(item =>
                    {
                        return item.Type == FromType;
                    });
                }
                return Items[0];
            }
        }

        /// <summary>
        /// Mirrors FromCandy: it finds the item of ToType, treating Wrapped2 as Wrapped1, or takes
        /// Items[1] when both types are the same.
        /// </summary>
        public CandyData ToCandy
        {
            get
            {
                if (FromType != ToType)
                {
                    if(ToType == MatchCandyType.Wrapped1)
                    {
                        return Items.First(item =>
                        {
                            return item.Type == MatchCandyType.Wrapped1 || item.Type == MatchCandyType.Wrapped2;
                        });
                    }
                    return Items.First(item =>
                    {
                        return item.Type == ToType;
                    });
                }
                return Items[1];
            }
        }

        /// <summary>
        /// Builds one new action per accepted pair, or returns null when there is no pair list to
        /// search.
        /// </summary>
        public override List<MatchActionBase> GetMatch()
        {
            List<CandyData[]> pairs = null;
            if(TriggerType == MatchActionTriggerType.Action)
            {
                // A swap yields exactly one candidate pair, the two candies From and To. Other
                // trigger types search the shared SpecialPairs list instead.
                pairs = new List<CandyData[]>() { new CandyData[] { From, To } };
            }
            else
            {
                pairs = MatchActionSpecialPair.SpecialPairs;
            }
            if (pairs == null)
            {
                return null;
            }
            List<MatchActionBase> matchSpecialPairs = new List<MatchActionBase>();
            // Pairs with a null member are dropped before any types are compared. For example,
            // with TwoWay true, a StripedColorBomb action accepts both {Striped, ColorBomb} and
            // {ColorBomb, Striped}.
            List<CandyData[]> datas = pairs.FindAll(pair =>
            {
                if (pair[0] == null || pair[1] == null)
                {
                    return false;
                }
                bool flag = false;
                if(TwoWay)
                {
                    flag = FromType == pair[0].Type && ToType == pair[1].Type || FromType == pair[1].Type && ToType == pair[0].Type;
                }
                else
                {
                    flag = FromType == pair[0].Type && ToType == pair[1].Type;
                }
                return flag;
            });
            for (int i = 0; i < datas.Count; i++)
            {
                CandyData[] temp = datas[i];
                // A new instance of the runtime subclass is created through its parameterless
                // constructor, so each match keeps its own cached setting and items. Items keeps
                // the pair's original order.
                MatchActionBase match = Activator.CreateInstance(GetType()) as MatchActionBase;
                match.Items = temp;
                matchSpecialPairs.Add(match);
            }
            return matchSpecialPairs;
        }
    }
}
