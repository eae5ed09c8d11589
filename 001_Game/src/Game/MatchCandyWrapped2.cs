/*
 * A second-stage wrapped candy clears its surroundings like Wrapped1 but removes itself right
 * away, with no further stage. Its Spawn creates the item after a delay; the item is activated at
 * once and flagged to wait for the next turn.
 */
using Dorrimex.Util;
using Dorrimex.Sound;
using Dorrimex.UI.Tween;
using UnityEngine;

namespace Game
{
    public class MatchCandyWrapped2 : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.Wrapped2; } }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            base.Eliminate(candyData);
            float delayTime = 0;
            int x = candyData.X, y = candyData.Y;

            GameObject fx = candyData.Power == 1 ? GameSetting.Fx.EliminateWrapped3 : GameSetting.Fx.EliminateWrapped5;
            candyData.Item.SpawnFx(fx);

            float eliminateTime = MatchUtil.EliminateAround(candyData, x, y, candyData.Power,delegate(CandyData candy)
            {
                MatchUtil.AddScore(candy, Score.EliminateOtherScore, candyData.Color);
            });
            eliminateTime = GameSetting.Anime.MatchWrappedTime > eliminateTime ? GameSetting.Anime.MatchWrappedTime : eliminateTime;

            // The candy is eliminated at once while the clear may run longer; the result takes the
            // longer of the two.
            MatchUtil.EliminateCandy(candyData, delayTime, true, fx: true);

            if (eliminateTime > delayTime) delayTime = eliminateTime;

            Time = delayTime + 0.01f;
            return Time;
        }

        public override float Spawn(CandyData candyData, float delayTime = 0)
        {
            // Computed before the delayed work runs: a delay of 0.5 and a SpawnTime of 0.2 give
            // 0.71.
            float time = delayTime + GameSetting.Anime.SpawnTime + 0.01f;
            GameModeBase.Ins.Delay(delegate ()
            {
                CandyItem candyItem = MatchCore.SpawnCandyItem(candyData);
                candyItem.transform.SetLocalScale(0);
                // The item grows in from zero scale, is activated as soon as it appears, and is
                // flagged WaitForNextTurn.
                candyItem.Data.Logic.Activate(candyItem.Data);
                candyItem.WaitForNextTurn = true;

                MatchUtil.AddScore(candyData, candyData.Score.SpawnScore, candyData.Color);

                TweenScale.Begin(candyItem.AnimaTweenScale, candyItem.gameObject, Vector3.one, GameSetting.Anime.SpawnTime, GameSetting.Anime.SpawnCurve);
            },delayTime);
            return time;
        }
        #endregion
    }
}
