/*
 * Builds a playable level from a map read by MapReader, and holds both the level's layout and its
 * per-level progress. Load reads the map and constructs the object, whose constructor creates the
 * progress values named after Key. Init then fills the Candy, Ground and MapLock grids from named
 * layers through LoadLayer, so a later candy layer overwrites what an earlier one placed on the
 * same cell. Every layer depends on the Lock layer having set up Ground and MapLock first.
 * UnlockLevel, PassLevel and GetStar update progress and send events through Client.Event, while
 * BeforeLevel and NextLevel find neighbours in GameSetting.Level.LevelDatas by GeneralIndex.
 */
namespace Game
{
	using System;
	using System.Collections.Generic;
	using Dorrimex;
	using Dorrimex.Data.Persistent;
	using Dorrimex.MapEditor;
	using Dorrimex.Security;
	using Dorrimex.Util;
	using GameClient;
	using UnityEngine;

	public class LevelData
	{
		private string _key;
		private string _levelName;
		public cInt ChapterIndex;
		public cInt LevelIndex;
		public cInt GeneralIndex;
		public cBool IsGuide = false;
		public Map Map;
		public int Width;
		public int Height;
		public CandyData[,] Candy;
		public GroundData[,] Ground;
		/// <summary>
		/// MapLock is true for a cell whose Lock-layer value was zero or less; LoadLayer skips such
		/// cells when skipLock is set.
		/// </summary>
		public cBool[,] MapLock;
		public List<int[,]> GuideData;
		public List<LevelTargetParam> Targets;
		/// <summary>
		/// Holds one entry per column, in column order: the y of that column's drop bottom, or 999
		/// when the column has none.
		/// </summary>
		public List<int> CollectDropItemHeight;
		public cInt ColorLimit = -1;
		public cInt StepLimit = -1;
		public cInt TimeLimit = -1;
		public cInt Score1 = 0;
		public cInt Score2 = 0;
		public cInt Score3 = 0;
		public sInt BestScore;
		public sInt BestTime;
		public sInt BestStep;
		public cInt DropItemLimit = 1;
		public cInt DropItemSpwanInterval = 5;
		public cBool ShowDropArrow = false;
		public cInt CountDownValue = 0;
		public cFloat CountDownSupplyProbability = 0f;
		public cFloat PortableMultilayerBlockersSupplyProbability = 0f;
		private LevelType _type = LevelType.None;

		/// <summary>
		/// ChapterIndex and LevelIndex are assigned before anything reads Key, because Key caches
		/// its string on first read. Each progress value is then created with Key plus a suffix and
		/// its starting value.
		/// </summary>
		public LevelData(int chapterIndex, int levelIndex)
		{
			ChapterIndex = chapterIndex;
			LevelIndex = levelIndex;
			BestScore = new sInt(this.Key + "_BestScore", 0);
			BestTime = new sInt(this.Key + "_BestTime", -1);
			Lock = new sBool(this.Key + "_Lock", true);
			Pass = new sBool(this.Key + "_Pass", false);
			Star1 = new sBool(this.Key + "_Star1", false);
			Star2 = new sBool(this.Key + "_Star2", false);
			Star3 = new sBool(this.Key + "_Star3", false);
			PlayCount = new sInt(this.Key + "_PlayCount", 0);
			PassCount = new sInt(this.Key + "_PassCount", 0);
		}

		/// <summary>
		/// Built once from the chapter and level indices and then cached, so changing either index
		/// later does not change the key.
		/// </summary>
		public string Key
		{
			get
			{
				if (string.IsNullOrEmpty(_key))
				{
					_key = "Level_" + ChapterIndex + "_" + LevelIndex;
				}
				return _key;
			}
		}

		public string FileName { get; set; }

		/// <summary>
		/// Falls back to the text of GeneralIndex + 1 when no name is set; that fallback is cached,
		/// so a later change to GeneralIndex is not reflected.
		/// </summary>
		public string LevelName
		{
			get
			{
				if (string.IsNullOrEmpty(_levelName))
				{
					_levelName = (GeneralIndex + 1).ToString();
				}
				return _levelName;
			}
			set
			{
				_levelName = value;
			}
		}

		/// <summary>
		/// Reads Targets, so Init must have run before the first read. The result is cached: Score
		/// if any target has type Score, Collect otherwise.
		/// </summary>
		public LevelType Type
		{
			get
			{
				if (_type == LevelType.None)
				{
					var item = Targets.Find(target => target.Type == LevelTargetType.Score);
					if (item != null)
					{
						_type = LevelType.Score;
					}
					else
					{
						_type = LevelType.Collect;
					}
				}
				return _type;
			}
		}

		public sBool Lock { get; private set; }

		public sBool Pass { get; private set; }

		public sBool Star1 { get; private set; }

		public sBool Star2 { get; private set; }

		public sBool Star3 { get; private set; }

		public sInt PlayCount { get; set; }

		public sInt PassCount { get; private set; }

		public LevelData BeforeLevel
		{
			get
			{
				// Both neighbours are looked up in GameSetting.Level.LevelDatas by GeneralIndex,
				// which gives null past either end of the list.
				int index = GeneralIndex - 1;
				return index < 0 ? null : GameSetting.Level.LevelDatas[index];
			}
		}

		public LevelData NextLevel
		{
			get
			{
				int index = GeneralIndex + 1;
				return index >= GameSetting.Level.LevelDatas.Count ? null : GameSetting.Level.LevelDatas[index];
			}
		}

		public void UnlockLevel()
		{
			// An already unlocked level returns here, so the unlock index update and the
			// LevelUnlock event happen only once.
			if (!Lock) return;

			Lock.Value = false;

			// UnlockIndex only grows: unlocking an earlier level leaves a higher index in place.
			if (GeneralIndex > GameSetting.Level.UnlockIndex)
			{
				GameSetting.Level.UnlockIndex = GeneralIndex;
			}

			Client.Event.Send(EventEnum.LevelUnlock, this);
		}

		public void PassLevel()
		{
			// LevelComplete and the PassCount increment happen on every call; only the first pass
			// goes on to set Pass and send LevelUnPass.
			Client.Event.Send(EventEnum.LevelComplete, this);

			PassCount++;

			if (Pass) return;

			Pass.Value = true;

			Client.Event.Send(EventEnum.LevelUnPass, this);
		}

		/// <summary>
		/// Sets every star up to count and sends LevelGetStar once, but only if the star for count
		/// itself was not yet set. With only Star1 set, count 3 sets all three stars and sends the
		/// event with 3, and a later count 2 then does nothing. Counts other than 1 to 3 do
		/// nothing.
		/// </summary>
		public void GetStar(int count)
		{
			switch (count)
			{
				case 3:
					if (Star3)
					{
						break;
					}
					Star1.Value = true;
					Star2.Value = true;
					Star3.Value = true;
					Client.Event.Send(EventEnum.LevelGetStar, this, count);
					break;
				case 2:
					if (Star2)
					{
						break;
					}
					Star1.Value = true;
					Star2.Value = true;
					Client.Event.Send(EventEnum.LevelGetStar, this, count);
					break;
				case 1:
					if (Star1)
					{
						break;
					}
					Star1.Value = true;
					Client.Event.Send(EventEnum.LevelGetStar, this, count);
					break;
				case 0:
					break;
			}
		}

		public void Init()
		{
			// Rebuilds all grids from the stored map, and does nothing until a map has been set.
			if (Map != null) Init(Map);
		}

		public void Init(Map map)
		{
			Width = map.Width;
			Height = map.Height;
			Map = map;
			// Fresh grids sized from the map replace any left from an earlier call.
			Candy = new CandyData[Width, Height];
			Ground = new GroundData[Width, Height];
			MapLock = new cBool[Width, Height];

			MapLayer layer = null;
			Dictionary<string, MapLayer> layerDic = new Dictionary<string, MapLayer>();
			for (int i = 0; i < map.Layers.Count; i++)
			{
				layer = map.Layers[i];
				// Dictionary.Add throws if two layers share a name. Layers are looked up by name
				// below, and each loader checks for a null layer before use.
				layerDic.Add(layer.Name, layer);
			}

			ColorLimit = LoadParameter<int>(map.ParameterDic, "ColorLimit", -1);
			// StepLimit falls back to 99 when the map has no value, unlike the -1 field default.
			StepLimit = LoadParameter<int>(map.ParameterDic, "StepLimit", 99);
			TimeLimit = LoadParameter<int>(map.ParameterDic, "TimeLimit", -1);
			Score1 = LoadParameter<int>(map.ParameterDic, "Score_1", 0);
			Score2 = LoadParameter<int>(map.ParameterDic, "Score_2", 0);
			Score3 = LoadParameter<int>(map.ParameterDic, "Score_3", 0);
			DropItemLimit = LoadParameter<int>(map.ParameterDic, "DropItemLimit", 1);
			DropItemSpwanInterval = LoadParameter<int>(map.ParameterDic, "DropItemSpwanInterval", 5);
			CountDownValue = LoadParameter<int>(map.ParameterDic, "CountDownValue", 0);
			CountDownSupplyProbability = LoadParameter<float>(map.ParameterDic, "CountDownSupplyProbability", 0);
			PortableMultilayerBlockersSupplyProbability = LoadParameter<float>(map.ParameterDic, "PortableMultilayerBlockersSupplyProbability", 0);

			Targets = new List<LevelTargetParam>();
			for (int i = 0; i < map.Targets.Count; i++)
			{
				var target = map.Targets[i];
				LevelTargetParam param = new LevelTargetParam
				{
					Type = (LevelTargetType)target.Type,
					Value1 = target.Value1,
					Value2 = target.Value2,
					Count = target.Count
				};
				Targets.Add(param);
			}

			// Drop arrows are shown only for a candy-collect target whose Value1 is DropItem.
			ShowDropArrow = Targets.Find(target => target.Type == LevelTargetType.CollectCandyItem && target.Value1 == (int)MatchCandyType.DropItem) != null;

			// 锁与底部
			layer = layerDic.GetValue("Lock");
			// The Lock layer goes first because it creates the Ground cells and fills MapLock,
			// which every later layer reads. A value of zero or less marks the cell as locked.
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				MapLock[x, y] = (value <= 0);
				GroundData groundData = new GroundData() { Value = value };
				Ground[x, y] = groundData;
			});
			// In each column, scanning from the highest y downward, the first cell whose Lock is
			// false becomes the bottom; a column whose cells are all locked gets none.
			for (int x = 0; x < Width; x++)
			{
				for (int y = Height - 1; y >= 0; y--)
				{
					GroundData groundData = Ground[x, y];
					if (groundData.Lock)
					{
						continue;
					}
					groundData.IsBottom = true;
					break;
				}
			}

			layer = layerDic.GetValue("Teleporter");
			// Value 1 marks a teleporter entrance and 2 an exit, and Addition holds the index that
			// pairs them; any other value changes nothing.
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				int addition = mapItem.Addition.CastType<int>();
				if (value < 0) return;
				GroundData groundData = Ground[x, y];
				if (value == 1)
				{
					groundData.IsTeleporterEnter = true;
					groundData.TeleporterIndex = addition;
				}
				if (value == 2)
				{
					groundData.IsTeleporterExit = true;
					groundData.TeleporterIndex = addition;
				}
			});

			// Links each entrance to an exit with the same TeleporterIndex. The break leaves only
			// the inner loop, so when several columns hold a matching exit, the one in the
			// highest-numbered column is kept. With no match, Teleporter stays null.
			for (int x = 0; x < Width; x++)
			{
				for (int y = Height - 1; y >= 0; y--)
				{
					GroundData groundData = Ground[x, y];
					if (groundData.IsTeleporterEnter)
					{
						GroundData teleporter = null;
						for (int i = 0; i < Width; i++)
						{
							for (int j = Height - 1; j >= 0; j--)
							{
								GroundData g = Ground[i, j];
								if (g.IsTeleporterExit && g.TeleporterIndex == groundData.TeleporterIndex)
								{
									teleporter = g;
									break;
								}
							}
						}
						groundData.Teleporter = teleporter;
					}
				}
			}

			// 糖果
			layer = layerDic.GetValue("Candy");
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				// A negative value leaves the cell empty; any other value is passed to
				// CreateCandyData for a normal candy.
				CandyData candyData = value >= 0 ? MatchCore.CreateCandyData(this, MatchCandyType.Normal, x, y, value) : null;
				Candy[x, y] = candyData;
			});

			layer = layerDic.GetValue("CountDown");
			// A countdown cell replaces whatever the Candy layer put there and takes the level's
			// CountDownValue parameter.
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value >= 0)
				{
					var candyData = MatchCore.CreateCandyData(this, MatchCandyType.Normal, x, y, value);
					candyData.CountDown = true;
					candyData.CountDownValue = CountDownValue;
					Candy[x, y] = candyData;
				}
			});

			// 特效糖
			layer = layerDic.GetValue("Striped");
			// Value 0 makes a striped candy of power 0 with a random axis, horizontal when the
			// roll is above 49. Any other value packs the power in the tens digit and the axis in
			// the ones digit, so 21 gives power 2 and axis 1.
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				if (value == 0)
				{
					int power = 0;
					if (power == 0)
					{
						MatchAxisType axis = RandUtil.RandInt(0, 100) > 49 ? MatchAxisType.Horizontal : MatchAxisType.Vertical;
						CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.Striped, x, y, power, axis);
						Candy[x, y] = candyData;
					}
				}
				else
				{
					int power = value / 10;
					int axis = value % 10;
					CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.Striped, x, y, power, (MatchAxisType)axis);
					Candy[x, y] = candyData;
				}
			});

			layer = layerDic.GetValue("Wrapped");
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.Wrapped1, x, y, value);
				Candy[x, y] = candyData;
			});

			layer = layerDic.GetValue("ColorBomb");
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				// Only value 1 creates a color bomb; any other non-negative value leaves the cell
				// as loaded so far.
				if (value == 1)
				{
					CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.ColorBomb, x, y, value);
					Candy[x, y] = candyData;
				}
			});

			layer = layerDic.GetValue("DropItem");
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.DropItem, x, y, value);
				Candy[x, y] = candyData;
			});

			// 掉落物底部
			layer = layerDic.GetValue("DropBottom");
			// With a DropBottom layer, only its cells with value 1 become drop bottoms. Without
			// one, each column uses the same rule as the bottom pass above.
			if (layer != null)
			{
				LoadLayer(layer, true, (mapItem, x, y) =>
				{
					int value = mapItem.Value.CastType<int>();
					if (value < 0)
					{
						return;
					}
					if (value == 1)
					{
						Ground[x, y].IsDropBottom = true;
					}
				});
			}
			else
			{
				for (int x = 0; x < Width; x++)
				{
					for (int y = Height - 1; y >= 0; y--)
					{
						GroundData groundData = Ground[x, y];
						if (groundData.Lock)
						{
							continue;
						}
						groundData.IsDropBottom = true;
						break;
					}
				}
			}
			// For each column, scanning from the highest y, the first drop bottom found gives its
			// y. A column without one adds 999, so a width-3 map with no drop bottom in column 1
			// gives [a, 999, b].
			CollectDropItemHeight = new List<int>();
			for (int x = 0; x < Width; x++)
			{
				bool hasDropBottom = false;
				for (int y = Height - 1; y >= 0; y--)
				{
					GroundData groundData = Ground[x, y];
					if (!groundData.IsDropBottom)
					{
						continue;
					}
					CollectDropItemHeight.Add(y);
					hasDropBottom = true;
					break;
				}
				if (!hasDropBottom)
				{
					CollectDropItemHeight.Add(999);
				}
			}

			layer = layerDic.GetValue("PortableMultilayerBlocker");
			// Loaded after every other candy layer, so a blocker here overrides any candy already
			// placed on the cell.
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				CandyData candyData = MatchCore.CreateCandyData(this, MatchCandyType.PortableMultilayerBlocker, x, y, value);
				Candy[x, y] = candyData;
			});

			// 方块
			layer = layerDic.GetValue("TopLocker2");
			// Block layers are added in a fixed order: top lockers and holders first, then top
			// multilayer blockers from 6 down to 1, bottom multilayers, multilayer blockers from
			// 10 down to 1, and finally the clone layers.
			LoadBlockLayer(layer, MatchBlockType.TopLocker2);
			layer = layerDic.GetValue("TopLocker1");
			LoadBlockLayer(layer, MatchBlockType.TopLocker1);
			layer = layerDic.GetValue("TopHolder2");
			LoadBlockLayer(layer, MatchBlockType.TopHolder2);
			layer = layerDic.GetValue("TopHolder1");
			LoadBlockLayer(layer, MatchBlockType.TopHolder1);
			for (int i = 6; i >= 1; i--)
			{
				string layerName = "TopMultilayerBlocker" + i;
				layer = layerDic.GetValue(layerName);
				if (layer == null) continue;
				// Enum.Parse throws unless MatchBlockType has a member named exactly like the
				// layer; it runs only for layers present in the map.
				MatchBlockType type = (MatchBlockType)System.Enum.Parse(typeof(MatchBlockType), layerName);
				LoadBlockLayer(layer, type);
			}
			layer = layerDic.GetValue("BottomMultilayer2");
			LoadBlockLayer(layer, MatchBlockType.BottomMultilayer2);
			layer = layerDic.GetValue("BottomMultilayer1");
			LoadBlockLayer(layer, MatchBlockType.BottomMultilayer1);
			for (int i = 10; i >= 1; i--)
			{
				string layerName = "MultilayerBlocker" + i;
				layer = layerDic.GetValue(layerName);
				if (layer == null) continue;
				MatchBlockType type = (MatchBlockType)System.Enum.Parse(typeof(MatchBlockType), layerName);
				LoadBlockLayer(layer, type);
			}

			layer = layerDic.GetValue("Clone");
			LoadBlockLayer(layer, MatchBlockType.Clone);
			layer = layerDic.GetValue("CloneSpawner");
			LoadBlockLayer(layer, MatchBlockType.CloneSpawner);

			// 指引数据
			GuideData = new List<int[,]>();
			layer = layerDic.GetValue("Guide");
			// IsGuide depends only on whether a Guide layer exists, whatever its cells hold.
			IsGuide = (layer != null);
			GuideData = new List<int[,]>();
			if (layer != null)
			{
				int[,] data = new int[Width, Height];
				// skipLock is false, so locked cells are read too. Any cell with value 1 or more
				// needs a candy at that position: 1 and above mark a highlighted candy, and 2 also
				// marks an operated one.
				LoadLayer(layer, false, (mapItem, x, y) =>
				{
					int value = mapItem.Value.CastType<int>();
					data[x, y] = value;
					if (value >= 1)
					{
						Candy[x, y].IsGuideHighlightCandy = true;
					}
					if (value == 2)
					{
						Candy[x, y].IsGuideOperateCandy = true;
					}
				});
				GuideData.Add(data);
			}

			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					GroundData groundData = Ground[x, y];
					// Runs only after every block layer, so each cell's SortBlocks sees its full
					// block list.
					groundData.SortBlocks();
				}
			}
		}

		/// <summary>
		/// Returns the given default when the key is missing, otherwise the parameter's value
		/// converted with CastType.
		/// </summary>
		public T LoadParameter<T>(Dictionary<string, MapParameter> paramDic, string key, T defualtValue = default(T))
		{
			var param = paramDic.GetValue(key);
			return param == null ? defualtValue : param.Value.CastType<T>();
		}

		/// <summary>
		/// Every non-negative cell adds one block of the given type with 0 passed as its value,
		/// whatever number the cell held; negative cells add nothing.
		/// </summary>
		private void LoadBlockLayer(MapLayer layer, MatchBlockType type)
		{
			LoadLayer(layer, true, (mapItem, x, y) =>
			{
				int value = mapItem.Value.CastType<int>();
				if (value < 0)
				{
					return;
				}
				BlockData blockData = MatchCore.CreateBlockData(this, type, x, y, 0, false);
				GroundData groundData = Ground[x, y];
				groundData.Blocks.Add(blockData);
			});
		}

		/// <summary>
		/// Items is one flat row-major list, so cell (x, y) is at y * Width + x; with Width 9, cell
		/// (2, 3) is item 29. Width and Height must already hold the map's size.
		/// </summary>
		private void LoadLayer(MapLayer layer, bool skipLock, Action<MapItem, int, int> action)
		{
			if (layer == null) return;
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					MapItem mapItem = layer.Items[y * Width + x];
					if (skipLock && MapLock[x, y])
					{
						continue;
					}
					action(mapItem, x, y);
				}
			}
		}

		public static LevelData Load(TextAsset asset, int chapterIndex, int levelIndex)
		{
			Map readMap = MapReader.Load(asset);
			// The object is constructed first, so its progress values exist, and FileName is set
			// before Init runs with the map just read.
			LevelData levelData = new LevelData(chapterIndex, levelIndex)
			{
				FileName = asset.name
			};
			levelData.Init(readMap);
			return levelData;
		}

		public static LevelData Load(string path, int chapterIndex, int levelIndex)
		{
			Map readMap = MapReader.Load(path);
			// Only the last path segment is kept, so "a/b/c.txt" gives "c.txt".
			string fileName = System.IO.Path.GetFileName(path);
			LevelData levelData = new LevelData(chapterIndex, levelIndex)
			{
				FileName = fileName
			};
			levelData.Init(readMap);
			return levelData;
		}
	}
}
