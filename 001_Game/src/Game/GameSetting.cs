/*
 * Gives static access to each setting asset through its Ins singleton. It also initializes a
 * subset of those assets in a fixed order, and each one finishes before the next starts.
 */
using Dorrimex.Inspector;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Dorrimex;

namespace Game
{
    public static class GameSetting
    {
        public static GeneralSetting General => GeneralSetting.Ins;
        public static MatchSetting Match => MatchSetting.Ins;
        public static CandySetting Candy => CandySetting.Ins;
        public static AnimeSetting Anime => AnimeSetting.Ins;
        public static BlockSetting Block => BlockSetting.Ins;
        public static SpriteSetting Sprite => SpriteSetting.Ins;
        public static FxSetting Fx => FxSetting.Ins;
        public static ScoreSetting Score => ScoreSetting.Ins;
        public static ComboSetting Combo => ComboSetting.Ins;
        public static LevelSetting Level => LevelSetting.Ins;
        public static SoundSetting Sound => SoundSetting.Ins;
        public static DropItemSetting DropItem => DropItemSetting.Ins;
        /// <summary>
        /// Run as a coroutine, since each nested Init is awaited in turn. General, Anime, Sound,
        /// Combo and DropItem are never initialized here.
        /// </summary>
        public static IEnumerator Init()
        {
            yield return Candy.Init();
            yield return Block.Init();
            yield return Match.Init();
            yield return Score.Init();
            yield return Sprite.Init();
            yield return Fx.Init();
            yield return Level.Init();
            // Adds one frame of delay after the last setting has loaded.
            yield return null;
        }
    }
}
