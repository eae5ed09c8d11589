namespace Game
{
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using UnityEngine;
	using Dorrimex.Util;

	[CreateAssetMenu(menuName = "Setting/Score Setting")]
	public class ScoreSetting : SettingBase<ScoreSetting>
	{
		[Dorrimex.Inspector.Reorderable]
		public List<CandyScoreSettingData> Candy;

		[Dorrimex.Inspector.Reorderable]
		public List<BlockScoreSettingData> Block;

		[Dorrimex.Inspector.Reorderable]
		public List<MatchScoreSettingData> Match;

		[Dorrimex.Inspector.Reorderable]
		public List<MatchSpecialPairScoreSettingData> MatchSpecialPair;

		[Dorrimex.Inspector.Reorderable]
		public List<DropItemScoreSettingData> DropItem;

		[NonSerialized]
		public Dictionary<MatchCandyType, CandyScoreSettingData> CandyDic;

		[NonSerialized]
		public Dictionary<MatchBlockType, BlockScoreSettingData> BlockDic;

		[NonSerialized]
		public Dictionary<MatchActionType, MatchScoreSettingData> MatchDic;

		[NonSerialized]
		public Dictionary<MatchActionSpecialPairType, MatchSpecialPairScoreSettingData> MatchSpecialPairDic;

		[NonSerialized]
		public Dictionary<int, DropItemScoreSettingData> DropItemDic;

		/// <summary>
		/// Each lookup table is built from its list only after the base step has run. ToDictionary
		/// throws on a repeated Type or Index, so every key may appear only once per list.
		/// </summary>
		public override IEnumerator Init()
		{
			yield return base.Init();

			MatchDic = Match.ToDictionary(setting => setting.Type);
			CandyDic = Candy.ToDictionary(setting => setting.Type);
			BlockDic = Block.ToDictionary(setting => setting.Type);
			MatchSpecialPairDic = MatchSpecialPair.ToDictionary(setting => setting.Type);
			// Drop items are keyed by Index rather than by an enum, so lookups take whatever Index
			// values the asset holds, not list positions.
			DropItemDic = DropItem.ToDictionary(setting => setting.Index);
		}
	}
}
