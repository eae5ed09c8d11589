/*
 * Times one run of an action and logs how long it took.
 */
using System;
using System.Diagnostics;

namespace Dorrimex.DebugTool
{
    public static class StopwatchUtil
    {
        public static void TestOnce(Action action)
        {
            var watch = Stopwatch.StartNew();
            action();
            watch.Stop();
            UnityEngine.Debug.Log("[Stopwatch] " + watch.Elapsed.TotalMilliseconds + " ms");
        }
    }
}
