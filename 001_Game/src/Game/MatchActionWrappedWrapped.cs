/*
 * Resolves a swap of two wrapped candies by creating a new Wrapped1 candy data with Power 2 on
 * From's cell and color. Just after the collision ends, it spawns that candy and activates it.
 * Time covers only up to the spawn, not anything the activation then sets off.
 */
using UnityEngine;
using Dorrimex.Util;
using Dorrimex.UI;
using Dorrimex.Sound;

namespace Game
{
    public class MatchActionWrappedWrapped : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.WrappedWrapped;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Wrapped1;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.Wrapped1;
            }
        }

        public override void Eliminate()
        {
            CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyMatchShakeArgs, GameSetting.Anime.SpecialCandyMatchShakeTime);
            MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
            //移动碰撞
            float time = 0;
            //移动碰撞
            float specialPairTime = MatchUtil.MatchSpecialPair(From, To);
            // The data is built right away, but its item is spawned only in the delayed call
            // below.
            CandyData candyData = MatchCore.CreateCandyData(MatchCore.Level, MatchCandyType.Wrapped1, From.X, From.Y, From.Value);
            candyData.Power = 2;
            GameModeBase.Ins.Delay(() =>
            {
                CandyData newCandy = MatchCore.SpawnCandyItem(candyData).Data;
                MatchCore.EliminateOrActivate(newCandy);
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
            }, specialPairTime + 0.01f);
            time = specialPairTime;
            Time = time + 0.01f;
        }
    }
}
