// The framework's pooling (issue 2): PoolManager's pools spawn, despawn, reuse and preload copies.
using Dorrimex.Pool;

namespace Tests
{
    /// <summary>
    /// Indexing PoolManager.Ins by a name gives back the same pool object each time for that name,
    /// as the next line checks.
    /// </summary>
    public class FrameworkPoolTests
    {
        [Fact]
        public void PoolsReuseAndPreloadCopies() => Isolated.Run(typeof(FrameworkPoolTests), nameof(Pools));

        public static void Pools()
        {
            var pool = PoolManager.Ins["Fw"];
            Assert.Same(pool, PoolManager.Ins["Fw"]);
            pool.Parent = new GameObject("Idle").transform;
            var prefab = new GameObject("Item");
            int made = 0;
            System.Action<GameObject> count = go => made++;

            // With nothing despawned yet, two spawns must give two distinct copies; the count
            // callback runs once for each copy the pool creates, so made is 2 here and stays 2
            // when the despawned copy a is handed back.
            var a = pool.Spawn(prefab, count);
            var b = pool.Spawn(prefab, count);
            Assert.NotSame(a, b);
            pool.Despawn(a);
            Assert.False(a.activeSelf);
            Assert.Same(pool.Parent, a.transform.parent);
            Assert.Same(a, pool.Spawn(prefab, count));
            Assert.True(a.activeSelf);
            Assert.Equal(2, made);

            // Preloading three adds three idle copies, so made goes from 2 to 5; the three spawns
            // that follow take those copies without creating any, and only the fourth spawn
            // creates one (made 6).
            pool.PreLoad(prefab, 3, null, count);
            Assert.Equal(5, made);
            for (int i = 0; i < 3; i++) pool.Spawn(prefab, count);
            Assert.Equal(5, made);
            pool.Spawn(prefab, count);
            Assert.Equal(6, made);

            // Five copies at two a frame take three frames.
            var other = new GameObject("Other");
            var loading = pool.PreLoadAsync(other, 5, null, 2);
            int frames = 0;
            while (loading.MoveNext()) frames++;
            Assert.Equal(3, frames);
            // These five spawns take the copies of other that PreLoadAsync already made, so made
            // stays at 6.
            for (int i = 0; i < 5; i++) pool.Spawn(other, count);
            Assert.Equal(6, made);
            Assert.Empty(Engine.Errors);
        }
    }
}
