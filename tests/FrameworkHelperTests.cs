// The framework's helpers (issue 2): ResPath, ToMarkup, UIParticleScaler and the Gradient effect.
using System.Collections.Generic;
using System.IO;
using Dorrimex.UI.Markup;
using Dorrimex.Update;
using UnityEngine.UI;

namespace Tests
{
    public class FrameworkHelperTests
    {
        [Fact]
        public void ResPathMakesResourceKeysAndFileNames() => Isolated.Run(typeof(FrameworkHelperTests), nameof(Paths));

        [Fact]
        public void ToMarkupWrapsInTurn()
        {
            // A color markup writes the color as uppercase RRGGBBAA hex.
            Assert.Equal("<color=#FF0000FF>Hi</color>", "Hi".ToMarkup(Color.red));
            // Markups apply in the order given, the first innermost: the color wraps 5 and the
            // size wraps that.
            Assert.Equal("<size=14><color=#00FF00FF>5</color></size>", 5.ToMarkup(Markup.Color(Color.green), Markup.Size(14)));
        }

        [Fact]
        public void ParticleScalerFollowsTheAspect() => Isolated.Run(typeof(FrameworkHelperTests), nameof(Particles));

        [Fact]
        public void GradientTintsTheMesh() => Isolated.Run(typeof(FrameworkHelperTests), nameof(Tint));

        public static void Paths()
        {
            Assert.True(Directory.Exists(ResPath.UpdatePath));
            // GetResPath drops the UpdatePath prefix, the leading slash and the extension.
            Assert.Equal("ui/main", ResPath.GetResPath(ResPath.UpdatePath + "/ui/main.asset"));
            Assert.Equal("UI/fad58de7366495db4650cfefac2fcd61.png", ResPath.GetEncryptFilePath("UI/Main.png"));
            Assert.Equal("a/b.asset", ResPath.ReExtension("a/b.txt", ".asset"));
            // Backslashes become slashes and the doubled slash collapses to one.
            Assert.Equal("a/b/c.txt", ResPath.FormatAssetPath(@"a\b//c.txt"));
        }

        public static void Particles()
        {
            // The design size comes from the UIController: 1280x720 against the 720x1280 screen.
            new GameObject("UI").AddComponent<UIController>().DesignSize = new Vector2(1280, 720);
            var fx = new GameObject("Fx");
            fx.SetActive(false);
            var spark = new GameObject("Spark", typeof(ParticleSystem));
            spark.transform.SetParent(fx.transform);
            spark.transform.localScale = Vector3.one * 2;
            var scaler = fx.AddComponent<UIParticleScaler>();
            fx.SetActive(true);
            // Screen aspect 720/1280 = 0.5625 and design aspect 1280/720 ≈ 1.7778, so the spark's
            // scale of 2 becomes 2 × 0.5625 / 1.7778 ≈ 0.633 when fx activates.
            Assert.Equal(2 * 0.5625f / 1.7778f, spark.transform.localScale.x, 3);
            scaler.SetDesignSize(360, 1280);            // from the first scale, not the last
            // 360/1280 = 0.28125 gives 2 × 0.5625 / 0.28125 = 4, reached from the original 2 and
            // not from 0.633.
            Assert.Equal(4, spark.transform.localScale.x, 3);
        }

        public static void Tint()
        {
            // The stand-in draws nothing, so the effect is run on a quad's six vertices.
            var go = new GameObject("Title", typeof(Image));
            // Qualified to pick the UI effect over UnityEngine.Gradient, the color-key class of
            // the same name.
            var gradient = go.AddComponent<UnityEngine.UI.Gradient>();
            gradient.StartColor = new Color32(255, 0, 0, 255);
            gradient.EndColor = new Color32(0, 0, 255, 255);
            var vertex = new UIVertex { color = new Color32(255, 255, 128, 255) };
            var mesh = new VertexHelper();
            // Six copies of one vertex form the two triangles of a quad.
            mesh.AddUIVertexTriangleStream(new List<UIVertex> { vertex, vertex, vertex, vertex, vertex, vertex });
            gradient.ModifyMesh(mesh);
            var result = new List<UIVertex>();
            mesh.GetUIVertexStream(result);
            var colors = result.ConvertAll(v => (v.color.r, v.color.b));
            // The gradient color multiplies the vertex color: start red keeps r 255 and zeroes b,
            // while end blue gives r 0 and b 128 × 255 / 255 = 128; vertices 0, 1 and 5 take the
            // start, and 2, 3 and 4 take the end.
            Assert.Equal(new List<(byte, byte)> { (255, 0), (255, 0), (0, 128), (0, 128), (0, 128), (255, 0) }, colors);
        }
    }
}
