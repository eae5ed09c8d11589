/*
 * Normal candies are eliminated in place with the standard match timing. A candy that carries a
 * countdown ticks down once per turn-over. In its last five steps it plays a warning sound and a
 * looping effect, and when the count reaches zero the game fails.
 */
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.UI;
using Dorrimex.Sound;

namespace Game
{
    public class MatchCandyNormal : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.Normal; } }
        #endregion

        #region SpawnOut Function
        public override float OnTurnOver(CandyData candyData)
        {
            GameModeBase game = GameModeBase.Ins;
            // Ticks only during play and from the second turn on, so the first turn-over leaves
            // the count unchanged.
            if (candyData.CountDown && game.Status.Turn > 1 && game.GamePhase == GamePhase.Gaming)
            {
                candyData.CountDownValue--;
                candyData.Item.SetRender();

                if (candyData.CountDownValue <= 5 && candyData.CountDownValue > 0)
                {
                    SfxManager.Ins.PlayOneShot(SfxType.SE, SoundSetting.Ins.SE_Countdown_count);
                    // The CountDownTip flag stops the looping warning effect from spawning again
                    // on later ticks.
                    if (!candyData.CountDownTip)
                    {
                        candyData.CountDownTip = true;
                        candyData.Item.SpawnLoopFx(GameSetting.Fx.CountDownTip);
                    }
                }

                if (candyData.CountDownValue == 0)
                {
                    candyData.Item.DespawnAllSubFx();
                    candyData.Item.SpawnFx(GameSetting.Fx.CountDownFinish);

                    SfxManager.Ins.PlayOneShot(SfxType.SE, SoundSetting.Ins.SE_Countdown_Active);
                    float showTime = GameSetting.Fx.CountDownFinish.GetParticleTime();
                    // Fails the game after the finish particle has played; the phase check
                    // prevents a second completion if the game already ended during the wait.
                    game.Delay(() =>
                    {
                        if (game.GamePhase != GamePhase.Complete)
                        {
                            game.GameComplete();
                            game.GameFail();
                        }
                    }, showTime);

                    // Returning the particle time makes the caller wait for the effect.
                    return showTime + 0.01f;
                }
            }
            return 0f;
        }

        public override float Eliminate(CandyData candyData)
        {
            base.Eliminate(candyData);
            float matchTime = GameSetting.Anime.MatchThreeTime;
            MatchUtil.EliminateCandy(candyData, 0, true, fx: true);
            Time = matchTime + 0.01f;
            return Time;
        }
        #endregion
    }
}
