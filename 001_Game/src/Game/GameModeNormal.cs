/*
 * Finishes a normal-mode level. On a win it records passing, best score and stars, may show an
 * interstitial ad, and opens the completion or share screen. On a fail it records the best score,
 * plays the fail sound and opens one of two failure screens. Each override calls its base version
 * first, and AfterGameWin moves Level on to the next level after unlocking it.
 */
using Dorrimex.AD;
using Dorrimex.UI;
using Dorrimex.Sound;
using GameClient;
using UnityEngine;
using Dorrimex.Security;
using Dorrimex.Util;

namespace Game
{
    public class GameModeNormal : GameModeBase<GameModeNormal>
    {
        /// <summary>
        /// Because the field is static, the count is shared by every instance and carries over
        /// between levels for the whole run.
        /// </summary>
        protected static int RuntimePlayCount = 0;

        public GameModeNormal() : base()
        {

        }

        public override void GameComplete()
        {
            base.GameComplete();
        }

        public override void GameWin()
        {
            base.GameWin();

            Level.PassLevel();

            Level.BestScore.Value = Status.Score > Level.BestScore?Status.Score:Level.BestScore;
            // Stars are sticky: a lower score never clears a star already earned, and a score
            // equal to the threshold earns it, as Status.Star shows.
            Level.Star1.Value = Status.Score >= Level.Score1 ? true : Level.Star1;
            Level.Star2.Value = Status.Score >= Level.Score2 ? true : Level.Star2;
            Level.Star3.Value = Status.Score >= Level.Score3 ? true : Level.Star3;

            // Wins are counted only from GeneralIndex 6 on. The check runs before the increment,
            // so counts 0, 1 and 2 show nothing, and count 3 shows an ad and then becomes 4. The
            // ad therefore appears on the 4th, 7th and 10th counted win.
            if(Level.GeneralIndex >= 6)
            {
                if(RuntimePlayCount % 3 == 0 && RuntimePlayCount > 0)
                {
                    ADManager.Instance.ShowInterstitial();
                }

                RuntimePlayCount++;
            }

            if (Status.IsZeroStepComplete)
            {
                // 延一禎再顯示過關畫面
                this.ExecuteNextFrame(() => { UILevelShare.Ins.Show(); });
            }
            else
            {
                UILevelComplete.Ins.Show();
            }
        }

        public override void GameFail()
        {
            base.GameFail();

            AfterGameFail();

            UIGameFailed.Ins.Show();
        }

        public override void GameFailWithoutRestart()
        {
            base.GameFailWithoutRestart();

            AfterGameFail();

            UIGameRealFailed.Ins.Show();
        }

        public override void AfterGameWin()
        {
            // For test levels, unlocking is skipped and Level is left unchanged.
            if (Client.Config.TestLevel)
            {
                return;
            }

            if (Level.NextLevel != null)
            {
                Level.NextLevel.UnlockLevel();
                // From here on, Level points at the next level, so later reads of Level refer to
                // that level.
                Level = Level.NextLevel;
            }
        }

        public override void AfterGameFail()
        {
            if (Client.Config.TestLevel)
            {
                return;
            }

            SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_LevelFail, 1f);
            // On failure only the best score is saved. Stars and level passing are written in
            // GameWin alone.
            Level.BestScore.Value = Status.Score > Level.BestScore ? Status.Score : Level.BestScore;
        }
    }
}
