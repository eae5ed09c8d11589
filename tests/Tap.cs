// Taps an active object as a player would: by name or path suffix (e.g. "UIRate/Panel/CloseBtn").
using UnityEngine;
using Xunit;

namespace Tests
{
    public static class Tap
    {
        public static void On(string path)
        {
            var go = Engine.Find(path);
            Assert.True(go != null, "nothing active at " + path);
            Engine.Tap(Engine.CenterOf(go));
        }
    }
}
