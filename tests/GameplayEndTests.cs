// How a level ends (issue 5): targets and the HUD, the win with its extra phase and the fail on the
// last move; the idle hint on the way.
using Dorrimex.UI.Guide;
using static Tests.Play;

namespace Tests
{
    public class GameplayEndTests
    {
        [Fact] public void CountsTargetsOnTheHud() => Isolated.Run(typeof(GameplayEndTests), nameof(TargetsAndHud));
        [Fact] public void FailsOnTheLastMoveAfterAHint() => Isolated.Run(typeof(GameplayEndTests), nameof(HintAndLose));
        [Fact] public void WinsFromTheMapThroughTheExtraPhase() => Isolated.Run(typeof(GameplayEndTests), nameof(WinLevel1));

        public static void TargetsAndHud()
        {
            // Level 10 with one move and its score goal listed first, before the collect goals.
            Resources.AddFolder(FrameworkUITests.Data);
            using (Level("SvLastMove"))
            {
                var hud = UIGame.Ins.UIStatus;
                // The HUD list shows the counts 3 and 1, while the score goal appears separately
                // as 50; moves 1, score 0, no stars yet.
                Assert.Equal(new[] { "3", "1" }, hud.TargetList.Select(t => t.Count.text));
                Assert.Equal(("1", "0", "50"), (Text("Top/Limit"), Text("Top/Score"), Text("TargetScore/Text")));
                Assert.False(hud.Star1.activeSelf || hud.Star2.activeSelf || hud.Star3.activeSelf);

                // This single move must complete every target, swap each count for a check mark,
                // light two of the three stars and leave 0 moves.
                Swipe(4, 7, MatchDirectionType.Down);
                Assert.All(Status.Target, t => Assert.True(t.Complete, t.Type + " " + t.Value));
                Assert.All(hud.TargetList, t => Assert.True(t.Check.activeSelf && !t.Count.gameObject.activeSelf));
                Assert.Equal((true, true, false), (hud.Star1.activeSelf, hud.Star2.activeSelf, hud.Star3.activeSelf));
                Assert.Equal(("0", Status.Score.ToString()), (Text("Top/Limit"), Text("Top/Score")));
                Assert.True(hud.Slider.value > 0);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void WinLevel1()
        {
            using (Boot.Start())
            {
                Boot.ToMap();
                var level1 = GameSetting.Level.LevelDatas[0];
                OpenLevel(0);
                Tap("Panel/PlayBtn");
                Settle();
                // Recording starts here, so exactly one GameExtra event must occur before the
                // checks.
                var extra = Record(GameClient.EventEnum.GameExtra);
                AnyMove();
                // Each guide step whose object is shown is tapped at its centre, then the board
                // settles before the remaining moves.
                foreach (var step in Object.FindObjectsOfType<GuideStep>())
                    if (step.GuideObject.activeInHierarchy) Engine.Tap(Engine.CenterOf(step.GuideObject));
                Settle();
                // At most 30 moves while still Gaming; the longer Settle and the extra second let
                // the extra phase run out.
                for (int i = 0; i < 30 && Mode.GamePhase == GamePhase.Gaming; i++) AnyMove();
                Settle(60);
                Engine.Advance(1);
                Assert.Single(extra);
                // By the end no moves may be left and no special candies may remain.
                Assert.Equal(0, Status.StepRemain);
                Assert.Empty(MatchCore.GetCandies(c => c.Type != MatchCandyType.Normal));
                // The level data must record the pass, the first star and a best score equal to
                // the final score.
                Assert.True(level1.Pass && level1.Star1);
                Assert.Equal((int)Status.Score, (int)level1.BestScore);
                Assert.Contains(UIController.Ins.Current, new UIBehaviour[] { UILevelComplete.Ins, UILevelShare.Ins });
                Assert.Equal(Status.Score.ToString(), Text("Panel/Score"));

                // Next must unlock the following level and open the play menu on it.
                Tap("Panel/NextBtn");
                Engine.Advance(0.5f);
                Assert.False(level1.NextLevel.Lock);
                Assert.Same(level1.NextLevel, UIMenuPlay.Ins.Level);
                Assert.True(UIMenuPlay.Ins.gameObject.activeInHierarchy);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void HintAndLose()
        {
            using (Level("Level/1_2"))
            {
                // The hint is taken as the first match one move could make; up to 180 frames are
                // run until its first candy fades below alpha 1.
                var hinted = MatchCore.GetMatchByMove().First().Items;
                for (int i = 0; i < 180 && hinted[0].Item.CanvasGroup.alpha == 1; i++) Engine.Frame();
                Assert.All(hinted, c => Assert.True(c.Item.CanvasGroup.alpha < 1));
                // An unhinted candy stays at full alpha, and one second later the hinted candies
                // return to 1.
                Assert.Equal(1f, Candy(6, 2).Item.CanvasGroup.alpha);
                Engine.Advance(1);
                Assert.All(hinted, c => Assert.Equal(1f, c.Item.CanvasGroup.alpha));

                // Level 1_2 allows 3 moves, so three moves use them up, and the failed screen must
                // show the final score.
                for (int i = 0; i < 3; i++) AnyMove();
                Engine.Advance(1);
                Assert.Equal((GamePhase.Complete, 0), (Mode.GamePhase, Status.StepRemain));
                Assert.Same(UIGameFailed.Ins, UIController.Ins.Current);
                Assert.Equal(Status.Score.ToString(), Text("Panel/Score"));
                Assert.Empty(Engine.Errors);
            }
        }

    }
}
