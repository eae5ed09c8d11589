/*
 * Level targets that count collected blocks or candies. Each constructor reads the type to match
 * from Value1, the value from Value2 and the needed amount from Count, and starts Value at 0.
 * OnEvent casts the first event argument, runs the static Check, and adds one to Value when it
 * passes. Check refuses a null argument, a target of another type, and a target that is already
 * Complete.
 */
using Dorrimex;
using Dorrimex.Security;
using Dorrimex.Util;
using GameClient;

namespace Game
{
	public class LevelTargetCollectBlockItem : LevelTargetBase
	{
		public LevelTargetCollectBlockItem(LevelTargetParam param) : base(param)
		{
			// Value1 is cast through int to the block type; BlockValue is stored, but Check does
			// not compare it.
			Value = 0;
			BlockType = (MatchBlockType)(int)param.Value1;
			BlockValue = param.Value2;
			Count = param.Count;
		}
		public override EventEnum Event
		{
			get
			{
				return EventEnum.CollectBlockItem;
			}
		}

		public MatchBlockType BlockType
		{
			get;
			protected set;
		}

		public cInt BlockValue
		{
			get;
			protected set;
		}
		public override void OnEvent(EventEnum eventType, params object[] args)
		{
			var blockData = args[0].CastType<BlockData>();
			bool pass = Check(this, blockData);
			if (pass)
			{
				Value++;
			}
		}
		/// <summary>
		/// Matches on block type alone, so any block of that type counts toward the target.
		/// </summary>
		public static bool Check(LevelTargetBase levelTarget, BlockData blockData)
		{
			if (levelTarget == null || levelTarget.Type != LevelTargetType.CollectBlockItem || levelTarget.Complete)
			{
				return false;
			}
			if (blockData == null)
			{
				return false;
			}
			LevelTargetCollectBlockItem target = levelTarget as LevelTargetCollectBlockItem;
			if (target == null)
			{
				return false;
			}

			if (blockData.Type == target.BlockType)
			{
				return true;
			}

			return false;
		}
	}

	public class LevelTargetCollectCandyItem : LevelTargetBase
	{
		public LevelTargetCollectCandyItem(LevelTargetParam param) : base(param)
		{
			Value = 0;
			CandyType = (MatchCandyType)(int)param.Value1;
			CandyValue = param.Value2;
			Count = param.Count;
		}
		public override EventEnum Event
		{
			get
			{
				return EventEnum.CollectCandyItem;
			}
		}

		public MatchCandyType CandyType
		{
			get;
			protected set;
		}

		public cInt CandyValue
		{
			get;
			protected set;
		}
		public override void OnEvent(EventEnum eventType, params object[] args)
		{
			var candyData = args[0].CastType<CandyData>();
			bool pass = Check(this, candyData);
			if (pass)
			{
				Value++;
			}
		}
		public static bool Check(LevelTargetBase levelTarget, CandyData candyData)
		{
			if (levelTarget == null || levelTarget.Type != LevelTargetType.CollectCandyItem || levelTarget.Complete)
			{
				return false;
			}
			if (candyData == null)
			{
				return false;
			}
			LevelTargetCollectCandyItem target = levelTarget as LevelTargetCollectCandyItem;
			if (target == null)
			{
				return false;
			}

			// A Normal target never counts Wrapped1 candies, but with a positive CandyValue it
			// counts any other candy of that value, whatever its type. A striped candy of value 3
			// counts for a Normal target of value 3.
			if (target.CandyType == MatchCandyType.Normal)
			{
				if (candyData.Type == MatchCandyType.Wrapped1)
				{
					return false;
				}
				if (target.CandyValue > 0 && candyData.Value == target.CandyValue)
				{
					return true;
				}
			}

			// Past the Normal shortcut above, a Wrapped2 candy with power 2 never counts.
			if (candyData.Type == MatchCandyType.Wrapped2 && candyData.Power == 2)
			{
				return false;
			}

			switch (candyData.Type)
			{
				case MatchCandyType.Wrapped1:
				case MatchCandyType.Wrapped2:
				case MatchCandyType.Normal:
				case MatchCandyType.Striped:
				case MatchCandyType.DropItem:
					// For these types the candy must match the target type exactly; a CandyValue
					// of 0 accepts any value, while a positive one needs the same value.
					bool sameValue = (candyData.Type == target.CandyType && target.CandyValue > 0 && candyData.Value == target.CandyValue);
					bool anyValue = (candyData.Type == target.CandyType && target.CandyValue == 0);
					if (sameValue || anyValue)
					{
						return true;
					}
					break;
				// Color bombs and portable blockers count on type alone.
				case MatchCandyType.ColorBomb:
					if (candyData.Type == target.CandyType)
					{
						return true;
					}
					break;
				case MatchCandyType.PortableMultilayerBlocker:
					if (candyData.Type == target.CandyType)
					{
						return true;
					}
					break;
				default:
					break;
			}

			return false;
		}
	}
}
