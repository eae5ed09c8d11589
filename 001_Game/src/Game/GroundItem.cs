/*
 * Draws one terrain cell of the match board from its GroundData: a checkered ground sprite, a drop
 * arrow under bottom cells and teleporter entry and exit markers, with the render node hidden when
 * the cell is locked. It also spawns effects at the cell's world position through FxBoard.
 */
using Dorrimex.UI;
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GroundItem : GridItem<GroundData>
    {
        /// <summary>
        /// 地形渲染节点
        /// </summary>
        public Transform Renderer;

        /// <summary>
        /// 地形
        /// </summary>
        public Image Ground;

        /// <summary>
        /// 掉落底部提示, 如果是底部并且掉落功能开启则显示
        /// </summary>
        public Image DropBottomTip;

        /// <summary>
        /// 传送门入口显示
        /// </summary>
        public Image TeleporterEnter;

        /// <summary>
        /// 传送门出口显示
        /// </summary>
        public Image TeleporterExit;

        public bool Lock => Data.Lock;

        public override void Init(GroundData data)
        {
            base.Init(data);
            // Gives the data a reference back to this item before rendering.
            Data.Item = this;

            SetRender();
        }

        public void SetRender()
        {
            // A locked cell hides the whole render node and returns early, leaving the child
            // markers as they were.
            Renderer.gameObject.SetActive(!Data.Lock);

            if (Data.Lock)
                return;

            var levelData = GameModeBase.Ins.Level;

            // The parity of X + Y picks between two sprites, a checker pattern at any level width.
            var idx = Y + X;
            Ground.sprite = idx % 2 != 0 ? GameSetting.Sprite.Ground1 : GameSetting.Sprite.Ground2;

            // The arrow needs all three conditions: the cell is a drop bottom, it is on the
            // bottom, and the level shows drop arrows. It sits one cell height below the cell.
            var showDropBottom = Data.IsDropBottom && Data.IsBottom && levelData.ShowDropArrow;
            DropBottomTip.gameObject.SetActive(showDropBottom);
            if (showDropBottom)
            {
                DropBottomTip.sprite = GameSetting.Sprite.DropArrow;
                DropBottomTip.gameObject.transform.localPosition = new Vector3(0, -Rect.GetSize().y, 0);
            }

            TeleporterEnter.gameObject.SetActive(Data.IsTeleporterEnter);
            TeleporterExit.gameObject.SetActive(Data.IsTeleporterExit);
        }

        /// <summary>
        /// Both overloads spawn at this cell's world position; this one parents the effect under
        /// trans instead of under the effect board.
        /// </summary>
        public void SpawnFx(GameObject prefab, Transform trans, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            FxBoard.Ins.SpawnFx(prefab, trans, transform.position, rotation, delayTime, sortingOffset);
        }

        public void SpawnFx(GameObject prefab, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            FxBoard.Ins.SpawnFx(prefab, transform.position, rotation, delayTime, sortingOffset);
        }
    }
}
