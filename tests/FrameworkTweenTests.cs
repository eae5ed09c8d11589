// The framework's tweens (issue 2): driven by TweenManager on the engine's frames.
using Dorrimex.UI.Tween;

namespace Tests
{
    public class FrameworkTweenTests
    {
        [Fact]
        public void TweensReachTheirTargetsWithTheirEase() => Isolated.Run(typeof(FrameworkTweenTests), nameof(ReachTargets));

        [Fact]
        public void PlayTypesRepeatAsFactorSays() => Isolated.Run(typeof(FrameworkTweenTests), nameof(PlayTypes));

        public static void ReachTargets()
        {
            var go = new GameObject("Box");
            var group = go.AddComponent<CanvasGroup>();
            int finished = 0;
            // Each kind is started through another of the starting forms.
            var move = Tween.Position(go.transform, Vector3.zero, new Vector3(100, 0, 0), 1);
            move.EaseType = EaseType.Linear;
            move.OnFinish.AddListener(() => finished++);
            // Scale goes from 1 toward 3, z rotation toward 90 and alpha from 1 toward 0, so
            // halfway they read about 2, 45 and 0.5.
            TweenScale.Begin(go, new Vector3(3, 3, 3), 1);
            go.transform.Rotate(new Vector3(0, 0, 90), 1);
            TweenCanvasGroupAlpha.Begin(go.AddComponent<TweenCanvasGroupAlpha>(), go, 0, 1);
            var now = Tween.Position(new GameObject("Now").transform, Vector3.zero, new Vector3(100, 0, 0), 0);
            var other = new GameObject("Other");
            // SetTarget moves the tween onto other, so other's scale must reach 2 while the
            // Retarget object's own scale stays at 1.
            var retarget = new GameObject("Retarget").AddComponent<TweenScale>();
            retarget.SetTarget(other);                  // after its Awake
            retarget.To = new Vector3(2, 2, 2);
            retarget.Play();

            // Halfway through the 1 s tweens; the ranges leave room for where frame steps land.
            Engine.Advance(0.5f);
            Assert.InRange(go.transform.position.x, 47f, 53f);
            Assert.InRange(go.transform.localScale.x, 1.9f, 2.1f);
            Assert.InRange(go.transform.eulerAngles.z, 43f, 47f);
            Assert.InRange(group.alpha, 0.45f, 0.55f);
            Assert.Equal(0, finished);
            Assert.Equal(100, now.transform.position.x, 3);  // no duration: at its end at once
            Assert.False(now.IsPlaying);

            // The total now reaches 1.1 s, past the 1 s duration, so every tween must sit exactly
            // at its end value, and move's OnFinish must have fired exactly once.
            Engine.Advance(0.6f);
            Assert.Equal(100, go.transform.position.x, 3);
            Assert.Equal(3, go.transform.localScale.x, 3);
            Assert.Equal(90, go.transform.eulerAngles.z, 3);
            Assert.Equal(0, group.alpha, 3);
            Assert.Equal(1, finished);
            Assert.False(move.IsPlaying);
            Assert.Equal(2, other.transform.localScale.x, 3);
            Assert.Equal(1, retarget.transform.localScale.x, 3);
            Assert.Empty(Engine.Errors);
        }

        public static void PlayTypes()
        {
            Engine.Frame();     // as in play, a frame has run before they start
            var loop = Start(PlayType.Loop);
            var pingPong = Start(PlayType.PingPong);
            var pingPongOnce = Start(PlayType.PingPongOnce);

            // Halfway back from the far end: Loop has started its second lap, the others return.
            Engine.Advance(1.5f);
            // Each tween runs 1 s out. At 1.5 s Loop has wrapped back to 0 and is halfway into its
            // second lap (x about 50, PlayCount 1), while PingPong reached 100 at 1 s and is
            // halfway back, playing backward.
            Assert.InRange(loop.transform.position.x, 45f, 55f);
            Assert.Equal(1, loop.PlayCount);
            Assert.InRange(pingPong.transform.position.x, 45f, 55f);
            Assert.True(pingPong.IsPlayBackword);

            // Back at the start: PingPong goes out again, PingPongOnce stops there.
            Engine.Advance(1f);
            // At 2.5 s PingPong finished its way back at 2 s and is 0.5 s into its next outward
            // run, with PlayCount 1.
            Assert.True(pingPong.IsPlaying);
            Assert.False(pingPong.IsPlayBackword);
            Assert.Equal(1, pingPong.PlayCount);
            // PingPongOnce reached 0 at 2 s and stopped; the further 0.5 s checks that it does not
            // move off 0.
            Assert.False(pingPongOnce.IsPlaying);
            Assert.Equal(0, pingPongOnce.transform.position.x, 3);
            Engine.Advance(0.5f);
            Assert.Equal(0, pingPongOnce.transform.position.x, 3);
            Assert.True(loop.IsPlaying);

            // Stopping first means SetEnd puts loop at its end value, x 100, without starting it
            // again.
            loop.Stop();
            loop.SetEnd();                              // a stopped tween is only set
            Assert.Equal(100, loop.transform.position.x, 3);
            Assert.False(loop.IsPlaying);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The component gets its PlayType before Begin, and Begin is given that same component, so
        /// it runs toward (100, 0, 0) over 1 s with the chosen play type.
        /// </summary>
        static TweenPosition Start(PlayType type)
        {
            var tween = new GameObject(type.ToString()).AddComponent<TweenPosition>();
            tween.PlayType = type;
            return TweenPosition.Begin(tween, tween.gameObject, new Vector3(100, 0, 0), 1);
        }
    }
}
