/*
 * Provides the default behaviour for one candy type, shared by every candy of that type;
 * subclasses override the hooks, and callers dispatch through candyData.Logic. Most methods return
 * a time in seconds that callers wait before their next step, and most effects are deferred
 * through GameModeBase.Ins.Delay. A special candy goes through two stages: the first
 * EliminateOrActivate call marks it activated, and the second eliminates it, while normal candies
 * are eliminated at once. Eliminated candies either fly to a level target in Collect or shrink
 * away in EliminateSelf, and Spawn creates new ones.
 */
using System;
using Dorrimex.Util;
using GameClient;
using UnityEngine;
using UI;
using Dorrimex.Sound;
using Dorrimex.UI;
using Dorrimex.UI.Tween;

namespace Game
{
    /// <summary>
    /// 基础糖果逻辑
    /// </summary>
    public class MatchCandyBase
    {
        /// <summary>
        /// Returns false when no setting exists for this Type.
        /// </summary>
        public virtual bool Enable { get { return Setting != null && Setting.Enable; } }
        public virtual float Time { get; set; }

        /// <summary>
        /// Looked up by Type on first use and cached; if the lookup gives null, the field stays
        /// null and the lookup repeats on the next read.
        /// </summary>
        public virtual CandySettingData Setting
        {
            get
            {
                if (_setting == null)
                    _setting = GameSetting.Candy.CandyDic.GetValue(Type);
                return _setting;
            }
        }

        /// <summary>
        /// A missing entry is given a default CandyScoreSettingData built from Type.
        /// </summary>
        public virtual CandyScoreSettingData Score
        {

            get
            {
                if (_score == null)
                    _score = GameSetting.Score.CandyDic.GetValue(Type, new CandyScoreSettingData(Type));
                return _score;
            }
        }

        /// <summary>
        /// The base returns None; each subclass names its own type, which keys both the setting and
        /// score lookups.
        /// </summary>
        public virtual MatchCandyType Type { get { return MatchCandyType.None; } }

        CandySettingData _setting;
        public CandyScoreSettingData _score;



        /// <summary>
        /// 糖果交换前触发的Logic逻辑
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float BeforeMatch(CandyData candyData)
        {
            // Default hooks have no effect and add no delay.
            return 0;
        }

        /// <summary>
        /// 糖果交换后触发的Logic逻辑
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float AfterMatch(CandyData candyData)
        {
            return 0;
        }

        /// <summary>
        /// 糖果被玩家选中后触发的Logic逻辑
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float OnOperate(CandyData candyData)
        {
            return 0;
        }

        /// <summary>
        /// 糖果在反面状态下被玩家选中后触发的Logic逻辑
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float OnTurnOver(CandyData candyData)
        {
            return 0;
        }

        /// <summary>
        /// 消除或者激活糖果
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float EliminateOrActivate(CandyData candyData, bool immediately = false)
        {
            // Null candies, and candies that cannot be eliminated or activated, cost no time.
            if (candyData == null) return 0;
            if (!candyData.CanEliminatedOrActive) return 0;

            // A candy on a ground with PersistCandy is not removed; only EliminateBlockDirect is
            // applied to it.
            if (candyData.Ground.PersistCandy)
            {
                MatchCore.EliminateBlockDirect(candyData);
                return 0;
            }

            float time = 0;

            // Only Normal and PortableMultilayerBlocker are removed outright; every other type
            // must be activated first.
            bool needActive = candyData.Type != MatchCandyType.Normal && candyData.Type != MatchCandyType.PortableMultilayerBlocker;

            // Passing immediately skips activation, so a special candy is eliminated in a single
            // call.
            if (!needActive || immediately)
            {
                candyData.IsEliminated = true;
                MatchCore.Status.EliminateCombo += 1;
                // Calls the candy's own Logic rather than this object, so the subclass for the
                // candy's type decides the effect and its duration.
                time = candyData.Logic.Eliminate(candyData);

                if (MatchCore.DebugLog) MatchLogger.Log("Emt : ".ToMarkup(Color.yellow) + candyData.Item);
            }
            else
            {
                time = candyData.Logic.Activate(candyData);
            }

            // Activate can also set IsEliminated when the candy was already active, so score is
            // added on both paths, delayed until the returned time.
            if (candyData.IsEliminated)
                GameModeBase.Ins.Delay(()=>
                {
                    MatchUtil.AddScore(candyData, candyData.Score.EliminateScore, candyData.Color);
                }, time);


            return time;
        }

        /// <summary>
        /// 激活糖果（不能立即消除的特殊糖果）
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float Activate(CandyData candyData)
        {
            // Uses the same guards as EliminateOrActivate.
            if (candyData == null) return 0;
            if (!candyData.CanEliminatedOrActive) return 0;

            if (candyData.Ground.PersistCandy)
            {
                MatchCore.EliminateBlockDirect(candyData);
                return 0;
            }

            float time = 0;

            // A second call on an already activated candy eliminates it; a first call only marks
            // it and returns 0.
            if (candyData.IsActived)
            {
                candyData.IsEliminated = true;
                MatchCore.Status.EliminateCombo += 1;
                time = candyData.Logic.Eliminate(candyData);

                if (MatchCore.DebugLog) MatchLogger.Log("Emt : ".ToMarkup(Color.yellow) + candyData.Item);
            }
            else
            {
                // Marked before the effects play, so the next call takes the elimination branch.
                candyData.IsActived = true;

                //特效
                SfxManager.Ins.PlayOneShot(SfxType.SE, candyData.Setting.SeActive);
                if (candyData.Setting.FxActiveLoop)
                    candyData.Item.SpawnLoopFx(candyData.Setting.FxActive);
                else
                    candyData.Item.SpawnFx(candyData.Setting.FxActive);

                //震动
                CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyEliminateShakeArgs, GameSetting.Anime.SpecialCandyEliminateShakeTime);

                //计分
                MatchUtil.AddScore(candyData, candyData.Score.ActiveScore, candyData.Color);

                if (MatchCore.DebugLog) MatchLogger.Log("Act : ".ToMarkup(Color.green) + candyData.Item);
            }

            return time;
        }

        /// <summary>
        /// 消除周围的障碍
        /// </summary>
        /// <param name="candyData"></param>
        /// <returns></returns>
        public virtual float Eliminate(CandyData candyData)
        {
            if (candyData == null) return 0;

            // The base type has no effect on its surroundings.
            return 0;
        }

        /// <summary>
        /// 消除糖果自身
        /// </summary>
        /// <param name="candyData"></param>
        /// <param name="fx"></param>
        /// <param name="se"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public virtual float EliminateSelf(CandyData candyData, bool fx = true, bool se = true, bool score = true)
        {
            if (candyData == null) return 0;

            // Makes repeated calls do nothing once the candy has removed itself.
            if (candyData.IsEliminateSelf) return 0;

            if (!candyData.Setting.CanEliminated) return 0;

            var candyItem = candyData.Item;

            if (candyData.Ground.PersistCandy)
            {
                MatchCore.EliminateBlockDirect(candyData);
                return 0;
            }

            // Non-block candies also call EliminateBlockDirect on their own cell before being
            // removed.
            if (!candyData.IsBlockCandy)
                MatchCore.EliminateBlockDirect(candyData);

            Client.Event.Send(EventEnum.EliminateCandy, candyData);

            // Both flags are set before the collect check, so a collected candy also counts as
            // eliminated.
            candyData.IsEliminated = true;
            candyData.IsEliminateSelf = true;

            //收集
            if (MatchCore.CheckCollect(candyData))
            {
                // Collected candies skip the eliminate effect, sound, score and shrink; Collect
                // handles their animation and score instead.
                Collect(candyData);
                return 0;
            }

            //特效
            if (fx)
                candyData.Item.SpawnFx(Setting.GetFxEliminate(candyData.Value), candyData.Axis == MatchAxisType.Vertical ? 90 : 0);

            //声音
            if (se)
                SfxManager.Ins.PlayOneShot(SfxType.SE, Setting.SeEliminate);

            //得分
            if (score)
                MatchUtil.AddScore(candyData, Score.EliminateScore, candyData.Color);


            float time = GameSetting.Anime.EliminateTime;

            // Resets the scale so the shrink always starts from full size.
            candyItem.transform.gameObject.transform.ResetLocalScale();

            var tween = TweenScale.Begin(candyItem.AnimaTweenScale, candyItem.transform.gameObject, Vector3.zero, time, GameSetting.Anime.EliminateCurve);

            // The item is despawned only when the shrink finishes.
            MatchCore.DespawnCandyItem(candyItem, time);//延迟回收

            // Stops the tween just after its end if it is still playing.
            GameModeBase.Ins.Delay(() =>
            {
                if(tween.IsPlaying)
                    tween.Stop();

            }, time + 0.01f);

            // Returns 0 even though the shrink takes EliminateTime, so callers do not wait for it.
            return 0;
        }


        /// <summary>
        /// 收集
        /// </summary>
        /// <param name="candyData"></param>
        /// <param name="clearStatus"></param>
        /// <param name="wait"></param>
        public virtual void Collect(CandyData candyData, bool clearStatus = true, bool wait = true)
        {
            if (candyData == null) return;

            var item = candyData.Item;

            // Keeps the world position across the reparent so the candy does not jump.
            var pos = item.transform.position;
            item.transform.SetParent(CandyBoard.Ins.TempTrans.transform);
            item.transform.SetAsFirstSibling();
            item.transform.position = pos; ;

            Client.Event.Send(EventEnum.CollectCandyItem, candyData);

            // Keeps the count of drop items on the board in step with the board.
            if (candyData.Type == MatchCandyType.DropItem)
            {
                MatchCore.Status.ExistDropItemCount--;
            }

            // Without wait, the flight starts at once; otherwise it starts after MatchCorrectTime
            // plus a random extra of up to CollectRandWaitTime, which staggers several candies.
            float waitTime = 0;
            if (wait)
            {
                waitTime += GameSetting.Anime.MatchCorrectTime;
                waitTime += RandUtil.RandFloat(0, GameSetting.Anime.CollectRandWaitTime);
            }

            var targetPos = UIGame.Ins.UIStatus.TargetIngr.transform.position;
            // The default target is TargetIngr. Any CollectCandyItem target that CheckCollect
            // accepts overrides it, and with several matches the last one in the list wins.
            for (int i = 0; i < UIGame.Ins.UIStatus.TargetList.Count; i++)
            {
                var temp = UIGame.Ins.UIStatus.TargetList[i];
                var temp1 = temp.Target;
                if (temp1 != null)
                    if (temp1.Type == LevelTargetType.CollectCandyItem)
                        if (MatchCore.CheckCollect(temp1, candyData))
                            targetPos = temp.transform.GetChild(0).position;
            }

            float boardDistance = Vector3.Distance(CandyBoard.Ins.transform.position, targetPos);
            float itemDistance = Vector3.Distance(item.transform.position, targetPos);

            // Flight time scales with distance relative to the board: an item at half the board's
            // distance flies for 0.75 of CollectFlyTime. The interpolation is unclamped, so an
            // item farther away than the board gets more than the full time.
            float flyTime = GameSetting.Anime.CollectFlyTime * Mathf.LerpUnclamped(0.5f, 1, itemDistance / boardDistance);
            float disTime = 0.15f;

            candyData.Item.SpawnFx(candyData.Setting.GetFxCollect(candyData.Value), candyData.Axis == MatchAxisType.Vertical ? 90 : 0);

            GameModeBase.Ins.Delay(() =>
            {
                TweenPositionXYZ.Begin(item.gameObject, targetPos, flyTime, GameSetting.Anime.CollectFlyCurveX, GameSetting.Anime.CollectFlyCurveY, null, true);
                TweenScale.Begin(item.AnimaTweenScale, item.gameObject, Vector3.zero, flyTime, GameSetting.Anime.CollectScaleCurve);
            }, waitTime);

            // On arrival the item fades over disTime and adds score; a DropItem uses its own
            // DropItemScore.
            GameModeBase.Ins.Delay(() =>
            {
                TweenCanvasGroupAlpha.Begin(item.AnimaTweenAlpha, item.gameObject, 0, disTime, null);

                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_DropCollect);

                if (candyData.Type == MatchCandyType.DropItem)
                {
                    var s = candyData.DropItemScore.CollectScore;
                    MatchUtil.AddScore(candyData, s, candyData.Color);
                }
                else
                {
                    MatchUtil.AddScore(candyData, candyData.Score.CollectScore, candyData.Color);
                }
            }, waitTime + flyTime);

            // The item is despawned after wait, flight and fade combined, for example 0.4 + 0.6 +
            // 0.15 = 1.15 seconds.
            MatchCore.DespawnCandyItem(item, waitTime + flyTime + disTime, clearStatus);
        }

        /// <summary>
        /// 生成糖果（因Match满足条件）
        /// </summary>
        /// <param name="matchAction"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        public virtual float SpawnWithMatch(MatchActionBase matchAction, float delayTime = 0)
        {
            return 0;
        }

        /// <summary>
        /// 生成糖果
        /// </summary>
        /// <param name="candyData"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        public virtual float Spawn(CandyData candyData, float delayTime = 0)
        {
            // Every spawn waits at least 0.02 seconds.
            delayTime += 0.02f;
            // The returned time is when the grow animation ends; for example, a delay of 0 and a
            // SpawnTime of 0.3 create the item at 0.02 and return 0.32.
            float time = delayTime + GameSetting.Anime.SpawnTime;
            GameModeBase.Ins.Delay(() =>
            {
                //产生糖果
                var item = MatchCore.SpawnCandyItem(candyData);
                // The new item starts at scale 0 and grows to full size.
                item.transform.SetLocalScale(0f);
                MatchUtil.AddScore(candyData, candyData.Score.SpawnScore, candyData.Color);
                TweenScale.Begin(item.gameObject, Vector3.one, GameSetting.Anime.SpawnTime, GameSetting.Anime.SpawnCurve);
            }, delayTime);
            return time;
        }
    }
}
