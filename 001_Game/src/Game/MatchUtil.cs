/*
 * Static helpers that play board effects. They clear a row or column outward from a cell, clear a
 * square area, clear or change single candies, merge two special candies, animate the refresh
 * shuffle and add score. Most work is scheduled through GameModeBase.Ins.Delay, and each effect
 * method returns how long its animation needs so callers can wait before the next step. Line
 * clears walk forward from the start cell and then backward, staggering cells by
 * MatchStripedIntervialTime. A pass stops at a ground marked BlockSpecialCandy. Empty or covered
 * cells have their block broken instead of a candy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex;
using Dorrimex.Security;
using Dorrimex.Util;
using Dorrimex.Sound;
using Dorrimex.UI;
using Dorrimex.UI.Tween;

namespace Game
{
    public static class MatchUtil
    {
        /// <summary>
        /// Walks the line list that MatchCore gives for the candy's row or column, so cell order
        /// follows that list. Only the starting candy is cleared through its own logic.
        /// </summary>
        public static float EliminateLine(CandyData candyData, MatchAxisType axis, float delayTime
            , Action<CandyData> onEliminate = null)
        {
            if (axis == MatchAxisType.None) return 0f;
            // Both axes start from the same delay, and the longer one is returned. For example,
            // 0.3 horizontal and 0.5 vertical return 0.5.
            if (axis == MatchAxisType.Both)
            {
                float timeH = EliminateLine(candyData, MatchAxisType.Horizontal, delayTime, onEliminate);
                float timeV = EliminateLine(candyData, MatchAxisType.Vertical, delayTime, onEliminate);
                return (timeH > timeV) ? timeH : timeV;
            }

            // Every clear scheduled by this call lands 0.01 s after the given delay.
            delayTime += 0.01f;

            int x = candyData.X;
            int y = candyData.Y;
            float retTime = 0f;

            var grounds = default(List<GroundData>);
            if (axis == MatchAxisType.Horizontal)
            {
                grounds = MatchCore.GetRowGrounds(y);
            }
            else if (axis == MatchAxisType.Vertical)
            {
                grounds = MatchCore.GetColumnGrounds(x);
            }
            // If no line is found, nothing is cleared and 0 is returned.
            if (grounds == null) return 0f;

            float animaDelay = GameSetting.Anime.MatchStripedIntervialTime;
            // The candy's ground must be in the line list; if it is not, nothing happens and 0 is
            // returned.
            int idx = grounds.IndexOf(candyData.Ground);
            if (idx < 0) return 0f;

            int delayCount = 0;

            // The forward pass includes the start cell at zero stagger.
            for (int i = idx; i < grounds.Count; i++)
            {
                float delay = animaDelay * delayCount;

                GroundData groundData = grounds[i];
                CandyData candyObj = MatchCore.CandyDatas[groundData.X, groundData.Y];

                // An empty cell breaks its block but does not raise delayCount, so the next candy
                // gets the same stagger. A BlockSpecialCandy ground ends the pass.
                if (candyObj == null)
                {
                    MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                    else continue;
                }


                //物理间隙下的消除到此为止。

                BlockData TopBlock = groundData.TopBlock;
                // A covering block takes the hit, and the candy under it is left alone.
                if (TopBlock != null && TopBlock.IsCoverCandy)
                {
                    MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                }
                else
                {
                    // candyData == candyObj is true only for the start candy, so only that candy
                    // takes the self-clear path.
                    EliminateCandy(candyObj, delayTime + delay, candyData == candyObj, onEliminate);
                }

                // The pass stops here, before this cell's delay is counted into retTime.
                if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                // With an interval of 0.1, three candies forward get 0, 0.1 and 0.2, and two
                // backward get 0 and 0.1. The largest is 0.2, so the method returns 0.3.
                if (delay > retTime)
                {
                    retTime = delay;
                }
                delayCount++;
            }

            delayCount = 0;
            // The stagger restarts at zero, so both directions spread out from the start cell at
            // the same time.
            for (int i = idx - 1; i >= 0; i--) //反向
            {
                float delay = animaDelay * delayCount;

                GroundData groundData = grounds[i];
                CandyData candyObj = MatchCore.CandyDatas[groundData.X, groundData.Y];

                if (candyObj == null)
                {
                    MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                    else continue;
                }


                //物理间隙下的消除到此为止。

                BlockData TopBlock = groundData.TopBlock;
                if (TopBlock != null && TopBlock.IsCoverCandy)
                {
                    MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                }
                else
                {
                    EliminateCandy(candyObj, delayTime + delay, candyData == candyObj, onEliminate);
                }

                if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                if (delay > retTime)
                {
                    retTime = delay;
                }
                delayCount++;
            }

            // One more interval is added after the largest stagger, so the last cell's clear is
            // covered too.
            retTime += animaDelay;

            return retTime;
        }

        /// <param name="eliminateSelf">是否消除自身逻辑</param>
        /// <param name="onEliminate">外源消除实际影响方块的回调</param>
        public static float EliminateLine(int x, int y, MatchAxisType axis, float delayTime
            , bool eliminateSelf, Action<CandyData> onEliminate = null)
        {
            // This overload works from coordinates and reads MatchCore.GroundDatas directly.
            // Unlike the candy overload, it does not add 0.01 to delayTime, and it applies
            // eliminateSelf to every candy on the line.
            if (axis == MatchAxisType.None) return 0f;
            if (axis == MatchAxisType.Both)
            {
                float timeH = EliminateLine(x, y, MatchAxisType.Horizontal, delayTime, eliminateSelf, onEliminate);
                float timeV = EliminateLine(x, y, MatchAxisType.Vertical, delayTime, eliminateSelf, onEliminate);
                return (timeH > timeV) ? timeH : timeV;
            }

            float retTime = 0f;

            // A start outside the board, such as x == Width, returns 0 with nothing cleared.
            if (x < 0 || x > MatchCore.Width - 1) return retTime;
            if (y < 0 || y > MatchCore.Height - 1) return retTime;

            float animaDelay = GameSetting.Anime.MatchStripedIntervialTime;

            if (axis == MatchAxisType.Horizontal)
            {
                //这一行为固定y，xIdx从0~7
                int startIdx = x;
                // The forward pass covers x up to Width - 1; the backward pass then covers x - 1
                // down to 0.
                int endIdx = MatchCore.Width;
                int delayCount = 0;

                for (int i = startIdx; i < endIdx; i++)
                {
                    float delay = animaDelay * delayCount;

                    GroundData groundData = MatchCore.GroundDatas[i, y];
                    CandyData candyData = MatchCore.CandyDatas[groundData.X, groundData.Y];

                    // Empty cells, covering blocks and BlockSpecialCandy stops work as in the
                    // other overload.
                    if (candyData == null)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                        if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                        else continue;
                    }


                    //物理间隙下的消除到此为止。

                    BlockData TopBlock = groundData.TopBlock;
                    if (TopBlock != null && TopBlock.IsCoverCandy)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    }
                    else
                    {
                        // The same eliminateSelf flag is used for every candy, including the start
                        // cell.
                        EliminateCandy(candyData, delayTime + delay, eliminateSelf, onEliminate);
                    }

                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                    if (delay > retTime)
                    {
                        retTime = delay;
                    }
                    delayCount++;
                }

                delayCount = 0;
                for (int i = startIdx - 1; i >= 0; i--) //反向
                {
                    float delay = animaDelay * delayCount;

                    GroundData groundData = MatchCore.GroundDatas[i, y];
                    CandyData candyData = MatchCore.CandyDatas[groundData.X, groundData.Y];

                    if (candyData == null)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                        if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                        else continue;
                    }


                    //物理间隙下的消除到此为止。

                    BlockData TopBlock = groundData.TopBlock;
                    if (TopBlock != null && TopBlock.IsCoverCandy)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    }
                    else
                    {
                        EliminateCandy(candyData, delayTime + delay, eliminateSelf, onEliminate);
                    }

                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                    if (delay > retTime)
                    {
                        retTime = delay;
                    }
                    delayCount++;
                }
            }
            else if (axis == MatchAxisType.Vertical)
            {
                int startIdx = y;
                int endIdx = MatchCore.Height;
                int delayCount = 0;

                // The column walk fixes x and moves y up to Height - 1, then back down from y - 1
                // to 0.
                for (int i = startIdx; i < endIdx; i++)
                {
                    float delay = animaDelay * delayCount;

                    GroundData groundData = MatchCore.GroundDatas[x, i];
                    CandyData candyData = MatchCore.CandyDatas[groundData.X, groundData.Y];

                    if (candyData == null)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                        if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                        else continue;
                    }


                    //物理间隙下的消除到此为止。

                    BlockData TopBlock = groundData.TopBlock;
                    if (TopBlock != null && TopBlock.IsCoverCandy)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    }
                    else
                    {
                        EliminateCandy(candyData, delayTime + delay, eliminateSelf, onEliminate);
                    }

                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                    if (delay > retTime)
                    {
                        retTime = delay;
                    }

                    delayCount++;
                }

                delayCount = 0;
                for (int i = startIdx - 1; i >= 0; i--) //反向
                {
                    float delay = animaDelay * delayCount;

                    GroundData groundData = MatchCore.GroundDatas[x, i];
                    CandyData candyData = MatchCore.CandyDatas[groundData.X, groundData.Y];

                    if (candyData == null)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                        if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏
                        else continue;
                    }


                    //物理间隙下的消除到此为止。

                    BlockData TopBlock = groundData.TopBlock;
                    if (TopBlock != null && TopBlock.IsCoverCandy)
                    {
                        MatchCore.EliminateBlockForce(groundData.X, groundData.Y, delayTime + delay);
                    }
                    else
                    {
                        EliminateCandy(candyData, delayTime + delay, eliminateSelf, onEliminate);
                    }

                    if (groundData.BlockSpecialCandy) break; //等待这个Block被破坏

                    if (delay > retTime)
                    {
                        retTime = delay;
                    }
                    delayCount++;
                }
            }

            // As above, the largest stagger plus one interval. Nothing cleared on the line still
            // returns one interval.
            retTime += animaDelay;

            return retTime;
        }

        /// <summary>
        /// Touches a square of side 2*distance+1 around (x, y), clipped to the board. Distance 1 at
        /// corner (0,0) touches 4 cells. Candies all start at once with no stagger. Block breaks
        /// are delayed by the largest candy time seen so far in scan order, which is x outer and y
        /// inner.
        /// </summary>
        public static float EliminateAround(CandyData candyData, int x, int y, int distance
            , Action<CandyData> onEliminate = null)
        {
            float retTime = 0f;

            for (int i = -distance; i <= distance; i++)
            {
                for (int j = -distance; j <= distance; j++)
                {
                    int cellX = i + x;
                    int cellY = j + y;

                    if (cellX < 0 || cellX > MatchCore.Width - 1) continue;
                    if (cellY < 0 || cellY > MatchCore.Height - 1) continue;

                    GroundItem groundItem = MatchCore.GroundDatas[cellX, cellY].Item;
                    // The range tip appears on every unlocked ground in the square, including
                    // empty cells and the centre.
                    if (!groundItem.Lock)
                    {
                        groundItem.SpawnFx(GameSetting.Fx.GroundRangeTip, groundItem.transform, 0f, 0f, 10);
                    }

                    CandyData candyObj = MatchCore.CandyDatas[cellX, cellY];
                    if (candyObj == null)
                    {
                        // An empty cell breaks its block using the delay collected so far, then
                        // moves on.
                        MatchCore.EliminateBlockForce(cellX, cellY, retTime);
                        continue;
                    }

                    float delay = 0f;

                    BlockData TopBlock = candyObj.Ground.TopBlock;
                    if (TopBlock != null && TopBlock.IsCoverCandy)
                    {
                        MatchCore.EliminateBlockForce(cellX, cellY, retTime);
                    }
                    else
                    {

                        //物理间隙下的消除到此为止。

                        if (candyObj == candyData) continue; //跳过自身
                        if (!candyObj.CanEliminatedOrActive) continue; //不能被消除、缩放
                        // The candy passed in is skipped, so clearing it stays with the caller.
                        // Candies that cannot be cleared or activated are skipped too.
                        delay = MatchCore.EliminateOrActivate(candyObj);
                        if (onEliminate != null) onEliminate(candyObj);
                    }

                    // Covered cells leave delay at 0, so only candy clears raise the returned
                    // time.
                    if (delay > retTime)
                    {
                        retTime = delay;
                    }
                }
            }

            return retTime;
        }

        /// <summary>
        /// Clears a candy with effects, sound and score all enabled.
        /// </summary>
        public static void EliminateCandy(CandyData candyData, float delayTime, bool eliminateSelf
            , Action<CandyData> onEliminate = null)
        {
            EliminateCandy(candyData, delayTime, eliminateSelf, true, true, true, onEliminate);
        }

        /// <summary>
        /// A null candy does nothing. A delay of 0 or less runs the clear at once; otherwise it
        /// runs after delayTime + 0.01 s. The ground and candy checks run when the clear fires, not
        /// when it is scheduled.
        /// </summary>
        public static void EliminateCandy(CandyData candyData, float delayTime, bool eliminateSelf
            , bool fx = true, bool se = true, bool score = true
            , Action<CandyData> onEliminate = null)
        {

            if (candyData == null)
            {
                return;
            }

            Action action = delegate
            {
                // On a PersistCandy ground, only MatchCore.EliminateBlockDirect runs, and
                // onEliminate is not called.
                if (candyData.Ground.PersistCandy)
                {
                    MatchCore.EliminateBlockDirect(candyData);
                    return;
                }

                if (eliminateSelf)
                {
                    // The fx, se and score flags only reach this path. The other branch uses
                    // EliminateOrActivate, which does not take them.
                    candyData.Logic.EliminateSelf(candyData, fx, se, score);
                    if (onEliminate != null)
                    {
                        // onEliminate is deferred 0.02 s after the clear in both branches.
                        GameModeBase.Ins.Delay(
                            () => { onEliminate(candyData); }
                            , 0.02f);
                    }
                }
                else
                {
                    if (!candyData.CanEliminatedOrActive) return; //不能消除、收缩
                    MatchCore.EliminateOrActivate(candyData);
                    if (onEliminate != null)
                    {
                        GameModeBase.Ins.Delay(
                            () => { onEliminate(candyData); }
                            , 0.02f);
                    }
                }
            };


            if (delayTime > 0f)
            {
                GameModeBase.Ins.Delay(
                    () => { action(); }
                    , delayTime + 0.01f);
            }
            else
            {
                action();
            }

        }

        /// <summary>
        /// 改变
        /// </summary>
        public static float Change(CandyData candyData, MatchCandyType type, int value, int power, int count, MatchAxisType axis = MatchAxisType.None)
        {
            // Turns the candy into another type in place. The data changes at once. The item
            // shrinks over half of ChangeTime, then re-renders, scores its spawn value and grows
            // back. With ChangeTime 0.4, it shrinks for 0.2 s, swaps at 0.21 s and returns 0.41.
            float retTime = 0f;

            float animaTime = GameSetting.Anime.ChangeTime / 2f;

            CandyItem candyItem = candyData.Item;

            candyData.Type = type;
            // ResetSetting must run after Type is set, so the Setting read on the next lines is
            // the new type's. Types that are not colorful get Value -1.
            candyData.ResetSetting();
            candyData.Axis = axis;
            candyData.Value = (candyData.Setting.IsColorful) ? value : -1;
            candyData.Power = power;

            var tweenZoomOut = TweenScale.Begin(candyItem.AnimaTweenScale, candyItem.gameObject
                , Vector3.zero, animaTime, GameSetting.Anime.EliminateCurve);

            GameModeBase.Ins.Delay(delegate
            {
                tweenZoomOut.Stop();
                // The shrink is stopped and the scale forced to 0, so the grow tween always starts
                // from zero.
                candyItem.transform.SetLocalScale(0f);

                AddScore(candyData, candyData.Score.SpawnScore, candyData.Color);
                candyData.Item.SetRender();


                //生成
                TweenScale.Begin(candyItem.AnimaTweenScale, candyItem.gameObject
                    , Vector3.one, animaTime, GameSetting.Anime.SpawnCurve);
            }
            , animaTime + 0.01f);

            retTime = GameSetting.Anime.ChangeTime + 0.01f;
            return retTime;
        }

        /// <summary>
        /// Two special candies move apart, then meet at a point between them and shrink together.
        /// If eliminatePair is set, both are cleared once the merge ends.
        /// </summary>
        public static float MatchSpecialPair(CandyData fromCandy, CandyData toCandy, bool eliminatePair = true)
        {
            // The meeting point works out to fromCandy's own start position. With from (0,0) and
            // to (1,0), centerPos1 is (1,0) and centerPos2 is (-1,0), so the centre is (0,0). In
            // the first phase toCandy stays in place while fromCandy backs away.
            Vector3 fromPos = fromCandy.Item.transform.position;
            Vector3 toPos = toCandy.Item.transform.position;

            //合并的最终点
            Vector3 centerPos1 = toPos;
            Vector3 centerPos2 = fromPos + (fromPos - toPos);
            Vector3 centerPos = (centerPos1 + centerPos2) / 2f;

            //Z轴的角度
            float rotation = (Mathf.Abs(fromPos.x - toPos.x) < 0.000001f) ? 90f : 0f;


            // Both items move under the temporary parent while they tween. They go back to the
            // candy parent once the merge ends.
            fromCandy.Item.transform.SetParent(CandyBoard.Ins.TempTrans);
            toCandy.Item.transform.SetParent(CandyBoard.Ins.TempTrans);

            float preTime = GameSetting.Anime.MatchSpecialPairPreTime;
            float mergeTime = GameSetting.Anime.MatchSpecialPairMergeTime;

            TweenPosition.Begin(fromCandy.Item.AnimaTweenPos, fromCandy.Item.gameObject
                , centerPos2, preTime, GameSetting.Anime.MatchSpecialPairPreCurve, true);
            TweenPosition.Begin(toCandy.Item.AnimaTweenPos, toCandy.Item.gameObject
                , centerPos1, preTime, GameSetting.Anime.MatchSpecialPairPreCurve, true);

            // Both items shrink to zero over the whole pre and merge time.
            TweenScale.Begin(fromCandy.Item.AnimaTweenScale, fromCandy.Item.gameObject
                , Vector3.zero, preTime + mergeTime, GameSetting.Anime.MatchSpecialPairScaleCurve);
            TweenScale.Begin(toCandy.Item.AnimaTweenScale, toCandy.Item.gameObject
                , Vector3.zero, preTime + mergeTime, GameSetting.Anime.MatchSpecialPairScaleCurve);

            // The second phase pulls both items to the meeting point just after the first phase
            // ends.
            GameModeBase.Ins.Delay(delegate
            {
                TweenPosition.Begin(fromCandy.Item.AnimaTweenPos, fromCandy.Item.gameObject
                    , centerPos, mergeTime, GameSetting.Anime.MatchSpecialPairMergeCurve, true);
                TweenPosition.Begin(toCandy.Item.AnimaTweenPos, toCandy.Item.gameObject
                    , centerPos, mergeTime, GameSetting.Anime.MatchSpecialPairMergeCurve, true);
            }
            , preTime + 0.01f);

            GameModeBase.Ins.Delay(delegate
            {
                fromCandy.Item.transform.SetParent(CandyBoard.Ins.CandyTrans);
                toCandy.Item.transform.SetParent(CandyBoard.Ins.CandyTrans);
            }
            , preTime + mergeTime);

            // The effect is turned 90 degrees when the two candies share an x position (a vertical
            // pair), and 0 otherwise.
            SpawnFx(GameSetting.Fx.MatchSpecialPair, centerPos, rotation, 0f, 10);

            SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_1, 1f);

            float retTime = preTime + mergeTime;

            if (eliminatePair)
            {
                //把自己升级到8*8
                if (fromCandy.Type == MatchCandyType.Wrapped1)
                    fromCandy.Type = MatchCandyType.Wrapped2;
                // Upgrades happen before the area clears are scheduled, so
                // MatchCore.EliminateAround receives the upgraded candies.
                if (toCandy.Type == MatchCandyType.Wrapped1)
                    toCandy.Type = MatchCandyType.Wrapped2;

                MatchCore.EliminateAround(fromCandy, retTime);
                // The merge already plays its own effect and sound, so these clears run with
                // effects, sound and score off.
                EliminateCandy(fromCandy, retTime, true, false, false, false);

                MatchCore.EliminateAround(toCandy, retTime);
                EliminateCandy(toCandy, retTime, true, false, false, false);
            }



            return retTime;
        }

        public static float Refresh(CandyData candyData)
        {
            // Each candy flies to the board centre, ground [4,4], and then to its ground, scaling
            // down and back up. This needs a board of at least 5x5.
            float retTime = 0f;

            CandyItem candyItem = candyData.Item;
            Vector3 centerPos = MatchCore.GroundItems[4, 4].transform.localPosition;
            Vector3 targetPos = candyItem.Ground.transform.localPosition;

            float totalDitance = Vector3.Distance(centerPos, MatchCore.GroundItems[0, 0].transform.localPosition);
            float dist = Vector3.Distance(centerPos, candyItem.transform.localPosition);

            // The outbound time scales with the candy's distance from the centre, measured against
            // the centre-to-corner distance, with a 0.1 s minimum. With RefreshTime 1 and half
            // that distance, the trip takes 0.25 s out and 0.75 s back.
            float fromTime = GameSetting.Anime.RefreshTime / 2 * dist / totalDitance;
            if (fromTime < 0.1f) fromTime = 0.1f;
            float toTime = GameSetting.Anime.RefreshTime - fromTime;

            // A random start of up to 0.35 s staggers the candies.
            float delayTime = RandUtil.RandFloat(0, 0.35f);


            GameModeBase.Ins.Delay(delegate
            {

                var tweenFromPos = TweenPosition.Begin(candyItem.gameObject, centerPos
                    , fromTime, GameSetting.Anime.RefreshPosCurve, false);
                var tweenFromScale = TweenScale.Begin(candyItem.gameObject, Vector3.zero
                    , fromTime, GameSetting.Anime.RefreshScaleCurve);

                GameModeBase.Ins.Delay(delegate
                {
                    tweenFromPos.Stop();
                    tweenFromScale.Stop();

                    TweenPosition.Begin(candyItem.gameObject, targetPos
                        , toTime, GameSetting.Anime.RefreshPosCurve, false);
                    TweenScale.Begin(candyItem.gameObject, Vector3.one
                        , toTime, GameSetting.Anime.RefreshScaleCurve);
                }
                , fromTime + 0.01f);
            }
            , delayTime);

            // The total covers the random start, both trips and the 0.01 s gap, so the longest
            // candy sets how long callers wait.
            retTime = delayTime + fromTime + toTime + 0.01f;
            return retTime;
        }

        /// <summary>
        /// Adds to the running score and shows a popup at the candy's ground, even for 0. The
        /// ScoreChange event carries the new total and the delta, and is sent only for a nonzero
        /// score.
        /// </summary>
        public static void AddScore(CandyData candyData, int score, Color color)
        {
            GameStatus status = MatchCore.Status;

            //增加分数
            status.Score += score;

            //显示得分
            Vector3 pos = candyData.Item.Ground.transform.position;
            ScoreBoard.Ins.ShowScore(pos, score, color);

            if (score != 0) GameClient.Client.Event.Send(GameClient.EventEnum.ScoreChange
                                                        , (int)MatchCore.Status.Score, score);
        }

        /// <summary>
        /// Same as the candy version, but the popup position comes from the block's ground.
        /// </summary>
        public static void AddScore(BlockData blockData, int score, Color color)
        {
            GameStatus status = MatchCore.Status;

            //增加分数
            status.Score += score;

            //显示得分
            Vector3 pos = blockData.Item.Ground.transform.position;
            ScoreBoard.Ins.ShowScore(pos, score, color);

            if (score != 0) GameClient.Client.Event.Send(GameClient.EventEnum.ScoreChange
                                                        , (int)MatchCore.Status.Score, score);

        }

        /// <summary>
        /// Forwards to FxBoard with the same parameters.
        /// </summary>
        public static void SpawnFx(GameObject prefab, Vector3 pos, float rotation = 0f
            , float delayTime = 0f, int sortingOffset = 10)
        {
            FxBoard.Ins.SpawnFx(prefab, pos, rotation, delayTime, sortingOffset);
        }
    }
}
