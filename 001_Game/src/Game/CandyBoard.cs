/*
 * Builds the on-screen board for a level: the ground and candy grid from the GridBoard base,
 * layered containers that hold block items, and a mask texture that hides locked cells. Awake
 * creates the layer containers once. Init(GameStatus) then clears leftover temporary objects,
 * fills the base grid, spawns block items into their layer containers and rebuilds the mask. Draw
 * order comes from the sibling order under the board's transform, so InitBlockTrans decides which
 * blocks draw below the candies and which draw above them. Other code reaches one shared board
 * through Ins, which finds or creates it on first access.
 */
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    using UI;

    public class CandyBoard : GridBoard<CandyItem, CandyData, GroundItem, GroundData>
    {
        public Transform GroundTrans;
        public Transform CandyTrans;
        public Transform FxTrans;
        public Transform TempTrans;

        public Image CandyMask;
        public GameObject BlockItemPrefab;

        /// <summary>
        /// Called once for each spawned block, with an index that counts blocks across the whole
        /// board. The default delegate is empty, so InitBlocks can call it without a null check.
        /// </summary>
        public Action<int, BlockItem, BlockData> OnInitBlock = delegate (int index, BlockItem item, BlockData data)
        {

        };

        #region Common

        static protected CandyBoard Instance;
        /// <summary>
        /// Returns the cached board if there is one. Otherwise it searches the scene, and if no
        /// board is found it creates a bare GameObject and adds a new CandyBoard to it.
        /// </summary>
        public static CandyBoard Ins
        {
            get
            {
                if (Instance == null)
                {
                    Instance = (CandyBoard)FindObjectOfType(typeof(CandyBoard));

                    if (Instance == null)
                    {
                        GameObject singleton = new GameObject();
                        Instance = singleton.AddComponent(typeof(CandyBoard)) as CandyBoard;
                    }
                }
                return Instance;
            }
        }

        public GameStatus Status { get; set; }

        public TweenShake AnimaShakeTween { get; set; }

        #endregion Common

        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();

            // The shake tween is looked up by name once and kept, so Shake can stop it before
            // starting another.
            AnimaShakeTween = this.GetOrAddTween<TweenShake>("Anime_Shake");

            // The layer containers must exist before any Init call, because InitBlocks finds each
            // block's container through BlockTransDic.
            InitBlockTrans();

            OnInitItem += delegate (int index, CandyItem item, CandyData data)
            {
            };
        }

        #region Level
        /// <summary>
        /// Temporary objects from the previous level are cleared first. The base grid is built from
        /// the ground and candy arrays before the blocks are placed on the same ground array. The
        /// mask is rebuilt last, from status.Level.
        /// </summary>
        public void Init(GameStatus status)
        {
            Status = status;

            ClearTemp();

            Init(status.Ground, status.Candy);

            InitBlocks(status.Ground);
            InitCandyMask(status);
        }

        #endregion Level

        /// <summary>
        /// 预加载
        /// </summary>
        /// <returns></returns>
        public IEnumerator PreLoad()
        {
            // The three pools are filled one after another, because each yield waits for the
            // previous preload to finish.
            yield return ItemPool.PreLoadAsync(CellItemPrefab, 121, CandyTrans, 20);
            yield return ItemPool.PreLoadAsync(GridItemPrefab, 81, GroundTrans, 30);
            yield return ItemPool.PreLoadAsync(BlockItemPrefab, 243, transform, 20);
        }

        #region Block

        /// <summary>
        /// Walks every cell with x in the outer loop and y in the inner loop, skipping null cells.
        /// It spawns one item for each entry in a cell's Blocks list, so a single cell can stack
        /// several blocks, each placed in its own type's container. For example, two blocks at
        /// (0,0) and one at (0,1) get sortIndex 0, 1 and 2.
        /// </summary>
        public void InitBlocks(GroundData[,] groundDatas)
        {
            ClearBlocks();

            int sortIndex = 0;

            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    GroundData groundData = groundDatas[x, y];

                    // map为null
                    if (groundData == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < groundData.Blocks.Count; i++)
                    {
                        BlockData block = groundData.Blocks[i];

                        BlockItem item = SpawnBlockItem(block);
                        item.name = "Block_" + x + "_" + y + "_" + block.Type;

                        // The position is local to the block's container. Each container is reset
                        // to the board origin and given the board's size, so cell positions line
                        // up with the grid.
                        Vector2 pos = CalcCellPosition(x, y);
                        item.X = x;
                        item.Y = y;
                        item.transform.localPosition = new Vector3(pos.x, pos.y, 0);

                        item.Init(block);

                        OnInitBlock(sortIndex, item, block);
                        ++sortIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the layer container for the block's type and returns null when the type is in
        /// neither sorting list. The item is taken from the pool under that container, its local
        /// transform is reset, and it is sized to one cell.
        /// </summary>
        public virtual BlockItem SpawnBlockItem(BlockData data)
        {
            RectTransform blockTrans = BlockTransDic.GetValue(data.Type);
            if (blockTrans == null)
            {
                return null;
            }

            BlockItem item = ItemPool.Spawn(BlockItemPrefab, blockTrans).GetComponent<BlockItem>();
            item.transform.ResetLocal();
            item.Rect.SetSize(ItemWidth, ItemHeight);
            item.Data = data;

            return item;
        }

        /// <summary>
        /// Empties every block container. Pooled objects go back to the pool and all other objects
        /// are destroyed. Children are visited from last to first, so a child that is detached
        /// during the loop does not shift the indices still to be visited.
        /// </summary>
        public void ClearBlocks()
        {
            for (int i = 0; i < BlockTrans.Count; i++)
            {
                RectTransform trans = BlockTrans[i];

                for (int j = trans.childCount - 1; j >= 0; j--)
                {
                    GameObject item = trans.GetChild(j).gameObject;

                    if (ItemPool.Contains(item))
                    {
                        Despawn(item);
                    }
                    else
                    {
                        Destroy(item);
                    }
                }
            }
        }

        public List<RectTransform> BlockTrans { get; set; }

        public Dictionary<MatchBlockType, RectTransform> BlockTransDic { get; set; }

        /// <summary>
        /// sortOrder counts sibling positions: ground at 0, then one position per down container,
        /// then two extra slots, then candies, then the top containers, then Fx and Temp. For
        /// example, with 2 down types the candies are given sibling index 5. Each loop runs from
        /// the last entry to the first, and every new container is appended at the end. As a
        /// result, the first entry in each sorting list becomes the highest sibling of its group
        /// and draws above the others in that group.
        /// </summary>
        public void InitBlockTrans()
        {
            BlockTrans = new List<RectTransform>();

            BlockTransDic = new Dictionary<MatchBlockType, RectTransform>();

            int sortOrder = 0;

            GroundTrans.SetSiblingIndex(sortOrder);
            ++sortOrder;

            for (int i = GameSetting.Block.DownSortingOrder.Count - 1; i >= 0; i--)
            {
                MatchBlockType blockType = GameSetting.Block.DownSortingOrder[i];
                GameObject obj = new GameObject(blockType.ToString());
                obj.transform.SetParent(transform);
                RectTransform trans = obj.GetOrAddComponent<RectTransform>();
                trans.ResetLocal();
                trans.SetSize(Rect.GetSize());

                // A type listed twice, in one list or across both lists, would make Dictionary.Add
                // throw.
                BlockTransDic.Add(blockType, trans);
                BlockTrans.Add(trans);
                ++sortOrder;
            }

            sortOrder += 2;
            CandyTrans.SetSiblingIndex(sortOrder);
            ++sortOrder;

            for (int i = GameSetting.Block.TopSortingOrder.Count - 1; i >= 0; i--)
            {
                MatchBlockType blockType = GameSetting.Block.TopSortingOrder[i];
                GameObject obj = new GameObject(blockType.ToString());
                obj.transform.SetParent(transform);
                RectTransform trans = obj.GetOrAddComponent<RectTransform>();
                trans.ResetLocal();
                trans.SetSize(Rect.GetSize());

                BlockTransDic.Add(blockType, trans);
                BlockTrans.Add(trans);
                ++sortOrder;
            }

            FxTrans.SetSiblingIndex(sortOrder);
            ++sortOrder;

            TempTrans.SetSiblingIndex(sortOrder);
        }

        /// <summary>
        /// Applies the same pool-or-destroy rule as ClearBlocks to TempTrans. Init calls it so
        /// objects left from the previous level are removed.
        /// </summary>
        public void ClearTemp()
        {
            for (int i = TempTrans.childCount - 1; i >= 0; i--)
            {
                GameObject item = TempTrans.GetChild(i).gameObject;

                if (ItemPool.Contains(item))
                {
                    Despawn(item);
                }
                else
                {
                    Destroy(item);
                }
            }
        }

        #endregion Block

        /// <summary>
        /// A Texture2D and Sprite created at runtime are not freed together with the Image, so both
        /// are destroyed before the new mask is assigned.
        /// </summary>
        public void InitCandyMask(GameStatus status)
        {
            // create mask; the previous level's mask is released first
            if (CandyMask.sprite != null)
            {
                Destroy(CandyMask.sprite.texture);
                Destroy(CandyMask.sprite);
            }
            CandyMask.sprite = CreateCandyMask(status);
            CandyMask.type = Image.Type.Simple;
        }

        /// <summary>
        /// Each cell becomes a square of 120 / 2 = 60 pixels, so a 9x9 level gives a 540x540
        /// texture. Locked cells are transparent and all other cells are white.
        /// </summary>
        public Sprite CreateCandyMask(GameStatus status)
        {
            LevelData levelData = status.Level;

            int blockWidth = 120;
            int blockHeight = 120;

            int ratio = 2;

            // Create a texture the size of the level, ARGB32 format
            Texture2D maskTexture = new Texture2D(levelData.Width * blockWidth / ratio, levelData.Height * blockHeight / ratio, TextureFormat.ARGB32, false);

            Color clearColor = Color.clear;
            Color openColor = Color.white;

            // set the pixel values
            for (int x = 0; x < levelData.Width; x++)
            {
                for (int y = 0; y < levelData.Height; y++)
                {
                    // Texture rows count upward from the bottom, so texture row y reads ground row
                    // Height - 1 - y. This puts ground row 0 at the top of the mask.
                    GroundData ground = levelData.Ground[x, levelData.Height - 1 - y];
                    Color color = ground.Lock ? clearColor : openColor;
                    for (int px = 0; px < blockWidth / ratio; px++)
                    {
                        for (int py = 0; py < blockHeight / ratio; py++)
                        {
                            maskTexture.SetPixel(x * (blockWidth / ratio) + px, y * (blockHeight / ratio) + py, color);
                        }
                    }
                }
            }

            // Apply all SetPixel calls
            maskTexture.Apply();

            // Create a sprite out of the texture
            return Sprite.Create(maskTexture, new Rect(0.0f, 0.0f, maskTexture.width, maskTexture.height), Vector2.zero);
        }

        /// <summary>
        /// Stops the stored board shake, then starts a new shake on the board's GameObject.
        /// </summary>
        public void Shake(TweenShakeArgs shakeArgs, float duration)
        {
            AnimaShakeTween.Stop();
            TweenShake.Begin(gameObject, shakeArgs, duration);
        }
    }
}
