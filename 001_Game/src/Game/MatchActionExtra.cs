/*
 * Turns the moves left at the end of a level into striped candies, then sets off every special
 * candy on the board. GetMatch runs only during the extra phase or after the level is complete,
 * and it can return two actions. The first holds randomly chosen normal candies to convert
 * (ChangeItems), built only until Eliminate sets IsExtraReward. The second holds all remaining
 * special candies (Items). Eliminate schedules everything with delays: conversions first, then
 * their activations, then the board's specials, and it reports the total as Time.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Util;
using Dorrimex.Sound;
using GameClient;

namespace Game
{
    /// <summary>
    /// 剩余步数转换为特效
    /// </summary>
    public class MatchActionExtra : MatchActionBase
    {
        public override MatchActionType Type => MatchActionType.Extra;

        /// <summary>
        /// Normal candies picked for conversion. Only GetMatch fills this list, and it stays empty
        /// for the action that holds the board's specials.
        /// </summary>
        public List<CandyData> ChangeItems = new List<CandyData>();

        public override List<MatchActionBase> GetMatch()
        {
            var matchs = new List<MatchActionBase>();

            if (MatchCore.Game.IsExtraPhase || MatchCore.Game.Status.LevelComplete)
            {
                if (MatchCore.Game.IsExtraPhase && !MatchCore.Status.IsExtraReward)
                {
                    var step = MatchCore.Status.StepRemain;

                    if (step > 0)
                    {
                        var ma = new MatchActionExtra();

                        var candidateCandy = MatchCore.GetCandies((candy) => candy.Type == MatchCandyType.Normal).RandSort();

                        // At most one candy per remaining step; for example, 5 steps and 3 normal
                        // candies convert 3.
                        for (int i = 0; i < step && i <  candidateCandy.Count; i++)
                        {
                            var candyData = candidateCandy[i];
                            ma.ChangeItems.Add(candyData);
                        }

                        matchs.Add(ma);
                    }
                }

                // Built in both phases, so specials still fire after level completion even when no
                // candies are converted. PortableMultilayerBlocker is excluded because
                // EliminateOrActivate treats it like a normal candy.
                var candyDatas = MatchCore.GetCandies((candy) => candy.Type != MatchCandyType.Normal && candy.Type!= MatchCandyType.PortableMultilayerBlocker);

                if (candyDatas.Count > 0)
                {
                    var ma = new MatchActionExtra() { Items = candyDatas.ToArray() };

                    matchs.Add(ma);
                }
            }
            return matchs;
        }

        public override void Eliminate()
        {
            float tempTime1 = 0;
            float tempTime2 = 0;
            float tempTime3 = 0;

            if (MatchCore.Game.IsExtraPhase)
            {
                // Set before the delayed work runs, so a later GetMatch in the extra phase builds
                // no second conversion action.
                MatchCore.Status.IsExtraReward = true;

                for (int i = 0; i < ChangeItems.Count; i++)
                {
                    var waitTime = GameSetting.Anime.ExtraChangeIntervialTime * i;
                    var candyData = ChangeItems[i];
                    // Each converted candy gets its own random stripe axis.
                    var axis = RandUtil.RandInt(0,100) > 49 ? MatchAxisType.Horizontal : MatchAxisType.Vertical;
                    GameModeBase.Ins.Delay(() =>
                    {
                        MatchUtil.Change(candyData, MatchCandyType.Striped, candyData.Value, 1, 1, axis);

                        candyData.Item.SpawnLoopFx(GameSetting.Fx.ExtraChange);

                        // Each conversion adds one to Status.Step at the moment it happens.
                        MatchCore.Status.Step += 1;
                        SfxManager.Ins.PlayOneShot(Dorrimex.Sound.SfxType.SE, GameSetting.Sound.SE_Match_StripedSpawn);

                        Client.Event.Send(EventEnum.GameStausChange);
                    }, waitTime);
                    if (waitTime > tempTime1) tempTime1 = waitTime;
                }

                // Activations start only after the last conversion has finished its change
                // animation. For example, 3 candies with a change interval of 0.1 and a ChangeTime
                // of 0.3 give tempTime1 = 0.2 and tempTime2 = 0.5.
                tempTime2 = tempTime1 + GameSetting.Anime.ChangeTime;

                for (int i = 0; i < ChangeItems.Count; i++)
                {
                    var waitTime = GameSetting.Anime.ExtraActiveIntervialTime * i;

                    var candyData = ChangeItems[i];

                    // The candy stays locked from now until its delayed turn, when the callback
                    // clears Lock just before activating it.
                    candyData.Lock = true;

                    GameModeBase.Ins.Delay(() =>
                    {
                        candyData.Lock = false;
                        MatchCore.EliminateOrActivate(candyData);

                        if (candyData.IsActived && !candyData.IsEliminated)
                        {
                            // A special candy's first EliminateOrActivate call only activates it;
                            // this second call eliminates it.
                            MatchCore.EliminateOrActivate(candyData);
                        }
                    }, tempTime2 + waitTime);

                    if (waitTime > tempTime3) tempTime3 = waitTime;
                }
            }

            // Outside the extra phase, tempTime2 and tempTime3 stay at 0, so the board's specials
            // start at once.
            float max = 0;
            for (int i = 0; i < Items.Length; i++)
            {
                //有些延迟，因为跟上边操作的扩散单品道具会冲突
                var waitTime = GameSetting.Anime.ExtraActiveIntervialTime * i;

                var candyData = Items[i];
                candyData.Lock = true;
                GameModeBase.Ins.Delay(() =>
                {
                    candyData.Lock = false;
                    MatchCore.EliminateOrActivate(candyData);

                    if (candyData.IsActived && !candyData.IsEliminated)
                    {
                        MatchCore.EliminateOrActivate(candyData);
                    }
                }, tempTime2 + tempTime3 + waitTime);

                if (waitTime > max) max = waitTime;
            }

            // Continuing the example with an active interval of 0.2: conversions activate at 0.5,
            // 0.7 and 0.9, so tempTime3 is 0.4 and the first board special fires at 0.9. Time then
            // adds ten striped intervals as a tail.
            tempTime1 = tempTime2 + tempTime3 + max;
            tempTime1 += GameSetting.Anime.MatchStripedIntervialTime * 10f;

            Time = tempTime1;
        }
    }
}
