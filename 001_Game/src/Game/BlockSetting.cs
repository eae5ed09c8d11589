/*
 * Keeps per-block-type settings and, once base initialization finishes, indexes them by type and
 * gives each entry a drawing order. The order comes from the top list followed by the down list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dorrimex;
using Dorrimex.Inspector;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One entry per block type; SortingOrder is a property, so Unity does not serialize it and it
    /// is filled only by BlockSetting.Init.
    /// </summary>
    [Serializable]
    public class BlockSettingData
    {
        public int SortingOrder { get; set; }
        public bool Enable = true;
        public MatchBlockType Type;
        public MatchBlockEliminateType EliminateType;
        /// <summary>
        /// Any eliminate type other than Disable or None counts as eliminable, and DirectAndAround
        /// makes both the direct and the around flags true.
        /// </summary>
        public bool CanEliminated => EliminateType != MatchBlockEliminateType.Disable && EliminateType != MatchBlockEliminateType.None;
        public bool CanEliminatedDirect => EliminateType == MatchBlockEliminateType.Direct || EliminateType == MatchBlockEliminateType.DirectAndAround;
        public bool CanEliminatedAround => EliminateType == MatchBlockEliminateType.Around || EliminateType == MatchBlockEliminateType.DirectAndAround;
        public bool LockGround;
        public bool LockOperate;
        public bool LockMatch;
        public bool PersistCandy;
        public bool BlockSpecialCandy;
        public GameObject FxEliminate;
        public GameObject FxCollect;
        public AudioClip SeEliminate;

    }

    [CreateAssetMenu(menuName = "Setting/Block Setting")]
    public class BlockSetting : SettingBase<BlockSetting>
    {
        [Reorderable] public List<MatchBlockType> TopSortingOrder;
        [Reorderable] public List<MatchBlockType> DownSortingOrder;
        [NonSerialized] public List<MatchBlockType> SortingOrder;
        [Reorderable] public List<BlockSettingData> Block;
        [NonSerialized] public Dictionary<MatchBlockType, BlockSettingData> BlockDic;

        public override IEnumerator Init()
        {
            yield return base.Init();
            // ToDictionary throws if two entries share a Type, and disabled entries are indexed
            // too.
            BlockDic = Block.ToDictionary(setting => setting.Type);
            SortingOrder = new List<MatchBlockType>();
            // Top entries come first and take the lower indices: Top [A, B] with Down [C] gives
            // A=0, B=1, C=2.
            SortingOrder.AddRange(TopSortingOrder);
            SortingOrder.AddRange(DownSortingOrder);
            Block.ForEach(block =>
            {
                // IndexOf gives -1 for a type in neither list and the first position for a type
                // listed twice.
                block.SortingOrder = SortingOrder.IndexOf(block.Type);
            });
        }
    }
}
