/*
 * Event-driven guide triggers. EventGuideTrigger attaches OnEvent to the client event named by
 * EventType when enabled, and detaches it when disabled. Subclasses choose the event and react to
 * it. LevelStartGuideTrigger fires on game start for its level: it highlights the guide cells,
 * marks the game as being in a guide process, and can place a move arrow between two guide
 * candies. Disable undoes both. MatchOperateGuideTrigger fires on every match-operate event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex;
using Dorrimex.UI;
using Dorrimex.UI.Guide;
using Dorrimex.Util;
using GameClient;

namespace Game
{
    public class EventGuideTrigger : GuideTrigger
    {
        /// <summary>
        /// Subclasses override this to pick their event. Enable and Disable both read it, so it
        /// must return the same value each time or the listener is not removed.
        /// </summary>
        public virtual EventEnum EventType { get { return EventEnum.AllEvent; } }

        public override void Enable()
        {
            base.Enable();
            Client.Event.AddListener(EventType, OnEvent);
        }

        public override void Disable()
        {
            base.Disable();
            Client.Event.RemoveListener(EventType, OnEvent);
        }

        public virtual void OnEvent(EventEnum eventType, params System.Object[] args)
        {

        }
    }

    public class LevelStartGuideTrigger : EventGuideTrigger
    {
        public string LevelFileName;

        public override EventEnum EventType { get { return EventEnum.GameStart; } }

        private GameObject _levelGuideMoveFx;

        public override void Disable()
        {
            base.Disable();

            GameModeBase.Ins.Status.IsInGuideProcess = false;

            // Undoes what OnEvent set up: it clears the guide flag and returns the arrow effect to
            // the pool.
            FxBoard.Ins.FxPool.Despawn(_levelGuideMoveFx, false);
        }

        public override void OnEvent(EventEnum eventType, params System.Object[] args)
        {
            // The first argument is expected to be the started level; any other payload is
            // ignored.
            LevelData levelData = args[0] as LevelData;
            if (levelData == null) return;

            // A LevelFileName of "Level3" matches "Level3", "Level3_A" and "Level3_B".
            bool isOk1 = levelData.FileName == LevelFileName;
            bool isOk2 = levelData.FileName == LevelFileName + "_A";
            bool isOk3 = levelData.FileName == LevelFileName + "_B";

            if (isOk1 || isOk2 || isOk3)
            {
                OnTrigger();

                UIGuideMask guideMask = UI.UIGuide.Ins.GuideMask;
                if (levelData.IsGuide)
                {
                    GameModeBase.Ins.Status.IsInGuideProcess = true;

                    List<CandyData> guideOperateCandies = new List<CandyData>();

                    // Only the first guide grid is used. It is indexed [x, y] like the candy grid,
                    // and a value above zero marks a cell to highlight.
                    int[,] guideData = levelData.GuideData.First();

                    for (int x = 0; x < levelData.Width; x++)
                    {
                        for (int y = 0; y < levelData.Height; y++)
                        {
                            int isGuideCandy = guideData[x, y];
                            if (isGuideCandy <= 0)
                            {
                                continue;
                            }

                            CandyData curCandy = GameModeBase.Ins.Status.Candy[x, y];
                            guideMask.AddHighlightRect(curCandy.Item.Rect);
                            if (curCandy.IsGuideOperateCandy)
                            {
                                guideOperateCandies.Add(curCandy);
                            }
                        }
                    }

                    // The arrow needs two guide-operate candies. Only the first two found are
                    // used, in scan order with x outer and y inner.
                    if (guideOperateCandies.Count >= 2)
                    {
                        CandyItem candyItem1 = guideOperateCandies[0].Item;
                        CandyItem candyItem2 = guideOperateCandies[1].Item;
                        Vector3 pos1 = candyItem1.transform.position;
                        Vector3 pos2 = candyItem2.transform.position;

                        Vector3 centerPos = (pos1 + pos2) / 2;

                        _levelGuideMoveFx = FxBoard.Ins.FxPool.Spawn(GameSetting.Fx.GuideMoveArrow
                                                                    , transform);
                        _levelGuideMoveFx.transform.ResetLocalScale();
                        _levelGuideMoveFx.transform.position = centerPos;
                        // Equal Y means the two candies share a row, so the arrow stays at 0
                        // degrees; otherwise it is turned 90 degrees for a vertical pair.
                        float rotation = (candyItem1.Y == candyItem2.Y) ? 0f : 90f;
                        _levelGuideMoveFx.transform.SetLocalEulerAnglesZ(rotation);
                        UISorting.Sort(_levelGuideMoveFx, 10);
                    }
                }
            }
        }
    }

    public class MatchOperateGuideTrigger : EventGuideTrigger
    {
        public override EventEnum EventType { get { return EventEnum.MatchOperate; } }

        public override void OnEvent(EventEnum eventType, params System.Object[] args)
        {
            OnTrigger();
        }
    }
}
