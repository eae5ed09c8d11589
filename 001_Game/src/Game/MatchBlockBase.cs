/*
 * Provides the default behaviour for a board block type: lazily resolved settings and scores, turn
 * hooks that return a delay (zero by default), and elimination. EliminateSelf marks a block
 * eliminated, detaches it from its ground and broadcasts an event. From there a block either goes
 * to Collect, or shrinks in place with an effect and a sound before it is despawned and scored.
 * Collect flies the block to the matching level-target icon and fades it out, then adds score and
 * despawns it once the animation has finished.
 */
using Dorrimex.Sound;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using UnityEngine;
using static UI.UIGame;

namespace Game
{
    public class MatchBlockBase
    {
        private BlockSettingData _setting;
        public BlockScoreSettingData _score;
        public virtual bool Enable
        {
            get
            {
                return Setting != null && Setting.Enable;
            }
        }
        public virtual BlockSettingData Setting
        {
            get
            {
                // Only a non-null lookup is cached, so a Type missing from BlockDic is looked up
                // again on each access.
                if (_setting == null)
                {
                    _setting = GameSetting.Block.BlockDic.GetValue(Type);
                }
                return _setting;
            }
        }
        public virtual BlockScoreSettingData Score
        {
            get
            {
                if (_score == null)
                {
                    _score = GameSetting.Score.BlockDic.GetValue(Type, new BlockScoreSettingData());
                }
                return _score;
            }
        }
        public virtual MatchBlockType Type
        {
            get
            {
                return MatchBlockType.None;
            }
        }

        /// <summary>
        /// These hooks return the extra time callers should wait. The base versions ask for none.
        /// </summary>
        public virtual float BeforeMatch(BlockData blockData)
        {
            return 0;
        }
        public virtual float AfterMatch(BlockData blockData)
        {
            return 0;
        }
        public virtual float OnOperate(BlockData blockData)
        {
            return 0;
        }
        public virtual float OnTurnOver(BlockData blockData)
        {
            return 0;
        }
        /// <summary>
        /// Returns 0 even though elimination animates. The score is added later by a delayed
        /// callback.
        /// </summary>
        public virtual float Eliminate(BlockData blockData)
        {
            EliminateSelf(blockData);
            return 0;
        }
        /// <summary>
        /// Each guard returns before any state changes. A block that is already eliminated or not
        /// eliminable is left untouched, so calling this twice is harmless.
        /// </summary>
        public virtual float EliminateSelf(BlockData blockData)
        {
            if (blockData == null)
            {
                return 0;
            }
            if (blockData.IsEliminated)
            {
                return 0;
            }
            if (!blockData.Setting.CanEliminated)
            {
                return 0;
            }
            // The flag is set before the event and the collect check, so handlers see the block as
            // already eliminated.
            blockData.IsEliminated = true;
            blockData.Ground.Blocks.Remove(blockData);

            var blockItem = blockData.Item;
            GameClient.Client.Event.Send(GameClient.EventEnum.EliminateBlock, blockData);
            // Collectable blocks skip the shrink animation entirely and are handed to Collect.
            if (MatchCore.CheckCollect(blockData))
            {
                Collect(blockData);
                return 0;
            }

            var eliminateTime = GameSetting.Anime.EliminateTime;
            blockItem.gameObject.transform.ResetLocalScale();
            var tween = TweenScale.Begin(blockItem.AnimaTweenScale, blockItem.gameObject, Vector3.zero, eliminateTime, GameSetting.Anime.EliminateCurve);
            FxBoard.Ins.SpawnFx(Setting.FxEliminate, blockData.Item.transform.position);
            SfxManager.Ins.PlayOneShot(SfxType.SE, Setting.SeEliminate, 1);
            MatchCore.DespawnBlockItem(blockItem, eliminateTime);
            // Score is added 0.01 s after the shrink should have ended. Any tween still running at
            // that point is stopped.
            GameModeBase.Ins.Delay(() =>
            {
                if (tween.IsPlaying)
                {
                    tween.Stop();
                }
                MatchUtil.AddScore(blockData, blockData.Score.EliminateScore, blockData.Color);
            }, eliminateTime + 0.01f);
            return 0;
        }

        /// <summary>
        /// With wait set, the flight starts after MatchCorrectTime plus a random extra of up to
        /// CollectRandWaitTime. With MatchCorrectTime 0.2 and a roll of 0.1, the block leaves at
        /// 0.3 s.
        /// </summary>
        public virtual void Collect(BlockData blockData, bool wait = true)
        {
            if (blockData == null)
            {
                return;
            }
            var blockItem = blockData.Item;
            var pos = blockItem.transform.position;
            // Moves the block under the board's temp container at the same world position. As
            // first sibling it draws behind the other children there.
            blockItem.transform.SetParent(CandyBoard.Ins.TempTrans.transform);
            blockItem.transform.SetAsFirstSibling();
            blockItem.transform.position = pos;

            GameClient.Client.Event.Send(GameClient.EventEnum.CollectBlockItem, blockData);

            float waitTime = 0;
            if (wait)
            {
                waitTime += GameSetting.Anime.MatchCorrectTime;
                waitTime += RandUtil.RandFloat(0, GameSetting.Anime.CollectRandWaitTime);
            }
            var targetPos = UI.UIGame.Ins.UIStatus.TargetIngr.transform.position;
            // Falls back to the TargetIngr icon. If several targets collect this block, the last
            // matching one in the list wins.
            for (int i = 0; i < UI.UIGame.Ins.UIStatus.TargetList.Count; i++)
            {
                var target = UI.UIGame.Ins.UIStatus.TargetList[i];
                var logic = target.Target;
                if (logic != null && logic.Type == LevelTargetType.CollectBlockItem && MatchCore.CheckCollect(logic, blockData))
                {
                    targetPos = target.transform.GetChild(0).position;
                }
            }
            var boardDis = Vector3.Distance(CandyBoard.Ins.transform.position, targetPos);
            var dis = Vector3.Distance(blockItem.transform.position, targetPos);
            // Nearer blocks fly faster, unclamped. At the board's own distance the flight takes
            // the full CollectFlyTime, at zero distance half of it, and at 1.5 times that distance
            // 1.25 times it.
            var flyTime = GameSetting.Anime.CollectFlyTime * Mathf.LerpUnclamped(0.5f, 1f, dis / boardDis);
            var disTime = 0.15f;
            FxBoard.Ins.SpawnFx(Setting.FxCollect, blockData.Item.transform.position);
            GameModeBase.Ins.Delay(() =>
            {
                TweenPositionXYZ.Begin(blockItem.gameObject, targetPos, flyTime, GameSetting.Anime.CollectFlyCurveX, GameSetting.Anime.CollectFlyCurveY);
                TweenScale.Begin(blockItem.AnimaTweenScale, blockItem.gameObject, Vector3.zero, flyTime, GameSetting.Anime.CollectScaleCurve);
            }, waitTime);
            // When the flight ends, the block fades over disTime while the collect sound and score
            // are applied. The despawn below is timed to the end of that fade.
            GameModeBase.Ins.Delay(() =>
            {
                TweenCanvasGroupAlpha.Begin(blockItem.AnimaTweenAlpha, blockItem.gameObject, 0, disTime, null);
                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_DropCollect, 1);
                MatchUtil.AddScore(blockData, blockData.Score.CollectScore, blockData.Color);
            }, waitTime + flyTime);
            MatchCore.DespawnBlockItem(blockItem, waitTime + flyTime + disTime);
        }
    }
}
