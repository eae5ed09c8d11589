/*
 * Defines the sprite settings asset and the serializable entries it lists: sprites with a gizmo
 * colour, coloured candies with striped and wrapped variants, block sprites tagged with a
 * MatchBlockType, and sprites for pairs of MatchCandyType. The asset loads through SettingBase,
 * and its Init must then run to fill the lookup dictionaries, which are not serialized. SetSkin
 * stores a skin name and calls Reload.
 */
namespace Game
{
	using System.Collections;
	using System.Collections.Generic;
	using Dorrimex.Data;
	using Dorrimex.Util;
	using UnityEngine;

	[System.Serializable]
	public class BlockSpriteSettingData : SpriteSettingDataBase
	{
		public MatchBlockType Type;
	}

	[System.Serializable]
	public class DropItemSpriteSettingData : SpriteSettingDataBase
	{
	}

	[System.Serializable]
	public class SpriteSettingData : SpriteSettingDataBase
	{
		public Sprite StripeH;
		public Sprite StripeV;
		public Sprite Wrapped1;
		public Sprite Wrapped2;
	}

	[System.Serializable]
	public class SpriteSettingDataBase
	{
		public Sprite Sprite;
		public Color GizmosColor;
	}

	[System.Serializable]
	public class SpecialPairDataBase
	{
		public MatchCandyType Type1;
		public MatchCandyType Type2;
		public Sprite Sprite;
		public Color GizmosColor;
	}

	[CreateAssetMenu(menuName = "Setting/Sprite Setting")]
	public class SpriteSetting : SettingBase<SpriteSetting>
	{
		protected static string Skin = "Default";

		public static void SetSkin(string skinName)
		{
			Skin = skinName;
			Reload();
		}

		[Dorrimex.Inspector.Reorderable]
		public List<SpriteSettingData> Colorful;

		[Dorrimex.Inspector.Reorderable]
		public List<SpriteSettingDataBase> CountDown;

		public SpriteSettingDataBase ColorBomb;

		[Dorrimex.Inspector.Reorderable]
		public List<BlockSpriteSettingData> Block;

		/// <summary>
		/// Null until Init builds it from Block.
		/// </summary>
		[System.NonSerialized]
		public Dictionary<MatchBlockType, BlockSpriteSettingData> BlockDic;

		[Dorrimex.Inspector.Reorderable]
		public List<SpriteSettingDataBase> PortableMultilayerBlocker;

		[Dorrimex.Inspector.Reorderable]
		public List<DropItemSpriteSettingData> DropItem;

		[Dorrimex.Inspector.Reorderable]
		public List<SpecialPairDataBase> SpecialPair;

		/// <summary>
		/// Filled by Init from SpecialPair so that a pair can be looked up with its two types in
		/// either order.
		/// </summary>
		[System.NonSerialized]
		public MultiDictionary<MatchCandyType, MatchCandyType, SpecialPairDataBase> SpecialPairDic;

		public Sprite Ground1;
		public Sprite Ground2;
		public Sprite TeleporterEnter;
		public Sprite TeleproterExit;
		public Sprite DropArrow;

		public override IEnumerator Init()
		{
			yield return base.Init();

			// Keys each Block entry by its Type.
			BlockDic = Block.ToDictionary(s => s.Type);
			SpecialPairDic = new MultiDictionary<MatchCandyType, MatchCandyType, SpecialPairDataBase>();
			for (int i = 0; i < SpecialPair.Count; i++)
			{
				var o = SpecialPair[i];
				// Each entry is stored under both key orders, and the first entry wins. For
				// example, an entry (A, B) sets [A,B] and [B,A]; a later (B, A) finds both keys
				// present and adds nothing.
				if (!SpecialPairDic.ContainsKey(o.Type1, o.Type2))
				{
					SpecialPairDic.Set(o.Type1, o.Type2, o);
				}
				if (!SpecialPairDic.ContainsKey(o.Type2, o.Type1))
				{
					SpecialPairDic.Set(o.Type2, o.Type1, o);
				}
			}
		}
	}
}
