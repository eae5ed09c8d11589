// The guide (issue 8): armed at boot, it leads a new player through level 1 (Level/0_1) by the
// UIGuide prefab's guide, is saved when done and does not come back after a restart.
using Dorrimex.UI.Guide;

namespace Tests
{
    public class GuideTests
    {
        [Fact]
        public void GuideLeadsTheFirstLevelOnceAndStaysDone()
        {
            string save = Isolated.Run(typeof(GuideTests), nameof(FirstPlay));
            Isolated.Run(typeof(GuideTests), nameof(AfterRestart), save);
        }

        static Vector2 Cell(int x, int y) => Engine.CenterOf(GameModeBase.Ins.Status.Candy[x, y].Item.gameObject);

        static void PlayLevel1()
        {
            Boot.ToMap();
            Play.OpenLevel(0);
            Play.Tap("UIMenuPlay/Panel/PlayBtn");
            Engine.Advance(1);
        }

        public static void FirstPlay()
        {
            var log = Play.Log();
            using (Boot.Start(config => config.TestMode = true))
            {
                PlayLevel1();
                var guide = UIGuide.Ins.Guides[0];
                var status = GameModeBase.Ins.Status;
                Assert.True(status.IsInGuideProcess);
                Assert.True(UIGuideMask.Ins.gameObject.activeInHierarchy);
                Assert.Equal(4, UIGuideMask.Ins.GuideMaskItems.Count);
                var arrow = Assert.Single(guide.GetComponentsInChildren<ParticleSystem>());
                Assert.Equal((Vector3)((Cell(5, 4) + Cell(5, 5)) / 2), arrow.transform.position);
                Assert.Equal(1, Play.Analysed(log, "Guide\t"));

                // Each of these swaps would match, but only the two operable candies may be swapped:
                // one starts on a highlighted candy that is not operable, one on the mask.
                Engine.Drag(Cell(4, 4), Cell(4, 5));
                Engine.Drag(Cell(4, 5), Cell(4, 4));
                Engine.Advance(1);
                Assert.Equal(0, (int)status.Step);

                Engine.Drag(Cell(5, 5), Cell(5, 4));
                Engine.Advance(1);
                Assert.Equal(1, (int)status.Step);
                Assert.Equal(1, guide.Index);
                Assert.True(status.IsInGuideProcess);

                Play.Tap("Step2/Tip");
                Assert.True(guide.IsComplete);
                Assert.False(status.IsInGuideProcess);
                Assert.False(UIGuideMask.Ins.gameObject.activeInHierarchy);
                Assert.Equal(2, Play.Analysed(log, "Guide\t"));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void AfterRestart()
        {
            var log = Play.Log();
            using (Boot.Start(config => config.TestMode = true))
            {
                PlayLevel1();
                Assert.True(UIGuide.Ins.Guides[0].IsComplete);
                Assert.False(GameModeBase.Ins.Status.IsInGuideProcess);
                Assert.False(UIGuideMask.Ins.gameObject.activeInHierarchy);
                Assert.Equal(0, Play.Analysed(log, "Guide\t"));

                // Not armed: any matching swap is taken.
                Engine.Drag(Cell(4, 4), Cell(4, 5));
                Engine.Advance(1);
                Assert.Equal(1, (int)GameModeBase.Ins.Status.Step);
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
