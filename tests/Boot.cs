// Starts the game as the Player does: the cross-promotion server stand-in, the cross-ad setting
// pointed at it, then the start prefab. Dispose the returned server when the test ends.
using System;
using CrossAd.Server;
using GameClient;
using TorviVio.CrossAd;

namespace Tests
{
    public static class Boot
    {
        /// <summary>
        /// config, when given, edits the start prefab's ClientConfig before the scene wakes (as the
        /// Inspector would), e.g. to turn on TestMode and TestLevel.
        /// </summary>
        public static CrossAdServer Start(Action<ClientConfig> config = null)
        {
            var server = CrossAdServer.Start();
            SDKSettingBase<CrossAdSetting>.Ins.ServerUrl = server.Url;
            if (config != null)
            {
                config(Resources.Load<GameObject>("Start").transform.Find("ClientConfig").GetComponent<ClientConfig>());
            }
            Engine.Start("Start");
            Engine.Frame();
            return server;
        }

        /// <summary>Starts in test-level mode, straight into the level file (a Resources path).</summary>
        public static CrossAdServer TestLevel(string path) => Start(config => { config.TestMode = true; config.TestLevel = true; config.TestLevelPath = path; });

        /// <summary>After Start: runs the loading through, taps to start and waits for the map.</summary>
        public static void ToMap()
        {
            Engine.Advance(3);
            Engine.Tap(Engine.CenterOf(Engine.Find("TapToStart")));
            Engine.Advance(1);
        }
    }
}
