/*
 * Lays out a rectangular board as two layers of pooled objects: terrain grid items under GridTrans
 * and movable cell items under ItemTrans, both taken from the shared "CellItem" pool. Init reads
 * the board size from the grid data array and derives the cell size from ItemTrans's rect. It then
 * builds the grid layer before the item layer, because item placement checks each grid's lock
 * flag. Each layer is rebuilt from scratch: its clear method despawns tracked objects and sweeps
 * leftover children, and new objects are placed by CalcCellPosition and reported through the
 * OnInit callbacks.
 */
using System;
using Dorrimex.Pool;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    public class GridBoard<TCellItem, TCellData, TGridItem, TGridData> : MonoBehaviour
        where TCellItem : CellItem<TCellData>
        where TCellData : CellData
        where TGridItem : GridItem<TGridData>
        where TGridData : GridData
    {
        public Transform GridTrans; // 显示地形都的trans
        public Transform ItemTrans; // 显示地形上可移动物件的trans

        public GameObject GridItemPrefab;
        public GameObject CellItemPrefab;

        private RectTransform _rect;


        /// <summary>
        /// When true, cells are made square from the rect's width and both layer rects are resized
        /// to fit the rows; when false, the rect's current width and height are split evenly.
        /// </summary>
        public bool AutoAdjustSize = true;

        /// <summary>
        /// Called once per spawned object with a running index that counts only spawned slots, so
        /// null or locked slots do not advance it.
        /// </summary>
        public Action<int, TCellItem, TCellData> OnInitItem = (i, s, d) => { };
        public Action<int, TGridItem, TGridData> OnInitGrid = (i, s, d) => { };

        public RectTransform Rect
        {
            get
            {
                if (_rect == null)
                    _rect = gameObject.GetOrAddComponent<RectTransform>();
                return _rect;
            }
        }

        public Pool ItemPool { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }

        public float ItemWidth { get; private set; }
        public float ItemHeight { get; private set; }

        public TCellItem[,] Items { get; private set; }

        public TGridItem[,] Grids { get; private set; }


        protected virtual void Awake()
        {
            // Fetches the "CellItem" pool from the pool manager by name.
            ItemPool = PoolManager.Ins["CellItem"];
        }


        /// <summary>
        /// itemDatas is indexed with the same bounds as gridDatas, so it must be at least Width by
        /// Height.
        /// </summary>
        public virtual void Init(TGridData[,] gridDatas, TCellData[,] itemDatas)
        {
            Width = gridDatas.GetLength(0);
            Height = gridDatas.GetLength(1);
            var rt1 = ItemTrans.GetComponent<RectTransform>();
            var rt2 = GridTrans.GetComponent<RectTransform>();
            var size = rt1.GetSize();
            if (AutoAdjustSize)
            {
                // Example: a width of 800 with 8 columns gives ItemWidth 100; with 9 rows the
                // height becomes 900 and ItemHeight 100, so cells stay square.
                var w = size.x;
                ItemWidth = w / Width;
                var h = ItemWidth * Height;
                ItemHeight = h / Height;
                rt1.SetHeight(h);
                rt2.SetHeight(h);
            }
            else
            {
                var w = size.x;
                var h = size.y;
                ItemWidth = w / Width;
                ItemHeight = h / Height;
            }

            InitGrid(gridDatas);
            InitItem(itemDatas);
        }


        public virtual void InitGrid(TGridData[,] gridDatas)
        {
            ClearGrids();
            Grids = new TGridItem[Width, Height];
            var index = 0;
            for (var i = 0; i < Width; i++)
            {
                for (var j = 0; j < Height; j++)
                {
                    var data = gridDatas[i, j];
                    // A null entry leaves that slot of Grids null and spawns nothing.
                    if (data == null)
                        continue;

                    var item = SpawnGridItem(data);
                    item.name = "Grid_" + i + "_" + j;
                    var pos = CalcCellPosition(i, j);
                    // Setting X and Y writes the array indices into the data object itself,
                    // replacing any coordinates it carried.
                    item.X = i;
                    item.Y = j;
                    item.transform.localPosition = new Vector3(pos.x, pos.y, 0);
                    Grids[i, j] = item;
                    // Init runs after Data, size and position are in place, so overrides can rely
                    // on them.
                    item.Init(data);

                    OnInitGrid(index, item, data);
                    index++;
                }
            }
        }

        public virtual TGridItem SpawnGridItem(TGridData data)
        {
            var go = ItemPool.Spawn(GridItemPrefab, GridTrans);
            var cell = go.GetComponent<TGridItem>();
            cell.transform.ResetLocal();
            cell.Rect.SetSize(ItemWidth, ItemHeight);
            cell.Data = data;

            return cell;
        }

        /// <summary>
        /// Despawns every tracked grid, then walks GridTrans's children backwards so that removals
        /// do not shift unvisited indices, despawning pooled leftovers and destroying anything
        /// else.
        /// </summary>
        public void ClearGrids()
        {
            if (Grids != null)
                for (var i = 0; i < Width; i++)
                {
                    for (var j = 0; j < Height; j++)
                    {
                        var item = Grids[i, j];
                        if (item == null)
                            continue;
                        ItemPool.Despawn(item.gameObject);
                    }
                }

            Grids = null;

            for (var i = GridTrans.childCount - 1; i >= 0; i--)
            {
                var child = GridTrans.GetChild(i).gameObject;
                if (ItemPool.Contains(child))
                    Despawn(child);
                else
                    Destroy(child);
            }
        }

        public virtual void InitItem(TCellData[,] itemDatas)
        {
            ClearItems();
            Items = new TCellItem[Width, Height];
            var index = 0;
            for (var i = 0; i < Width; i++)
            {
                for (var j = 0; j < Height; j++)
                {
                    var data = itemDatas[i, j];
                    if (data == null)
                        continue;
                    // Slots whose grid has Value 0 are locked and get no item even when item data
                    // exists.
                    var isLock = Grids[i, j].Data.Lock;
                    if (isLock)
                        continue;
                    var item = SpawnCellItem(data);
                    item.name = "Item_" + i + "_" + j;
                    var pos = CalcCellPosition(i, j);
                    item.X = i;
                    item.Y = j;
                    item.transform.localPosition = new Vector3(pos.x, pos.y, 0);
                    Items[i, j] = item;
                    item.Init(data);
                    OnInitItem(index, item, data);
                    index++;
                }
            }
        }

        public virtual TCellItem SpawnCellItem(TCellData data)
        {
            var go = ItemPool.Spawn(CellItemPrefab, ItemTrans);
            var cell = go.GetComponent<TCellItem>();
            cell.transform.ResetLocal();
            cell.Rect.SetSize(ItemWidth, ItemHeight);
            cell.Data = data;

            return cell;
        }

        public void ClearItems()
        {
            if (Items != null)
                for (var i = 0; i < Width; i++)
                {
                    for (var j = 0; j < Height; j++)
                    {
                        var item = Items[i, j];
                        if (item == null)
                            continue;
                        ItemPool.Despawn(item.gameObject);
                    }
                }

            Items = null;

            for (var i = ItemTrans.childCount - 1; i >= 0; i--)
            {
                var child = ItemTrans.GetChild(i).gameObject;
                if (ItemPool.Contains(child))
                    Despawn(child);
                else
                    Destroy(child);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how the sweeps in ClearGrids and ClearItems return
        /// pooled children.
        /// </summary>
        public virtual void Despawn(GameObject ins)
        {
            ItemPool.Despawn(ins);
        }

        /// <summary>
        /// Maps indices to a local position centred on the board, with row 0 at the top. Example:
        /// Width 8 and ItemWidth 100 put x 0 at -350 and x 7 at 350; Height 9 and ItemHeight 100
        /// put y 0 at 400 and y 8 at -400.
        /// </summary>
        public Vector2 CalcCellPosition(int x, int y)
        {
            var posX = (x - Width / 2f) * ItemWidth + ItemWidth / 2f;
            var posY = -(y - Height / 2f) * ItemHeight - ItemHeight / 2f;
            return new Vector2(posX, posY);
        }
    }
}
