/*
 * The analytics backend used when Client.Config.EnableAnalysis is on. Each event's alternating
 * keys and values become a parameter dictionary, and the event is counted and logged with it.
 */
using System.Collections.Generic;

namespace Dorrimex.Analysis
{
    public class AnalysisInstance : AnalysisBase
    {
        /// <summary>
        /// How many times each event id has been sent since Init.
        /// </summary>
        public Dictionary<string, int> EventCount { get; private set; }

        public override void Init()
        {
            EventCount = new Dictionary<string, int>();
            AnalysisDebug.Log("Analysis Instance Init.");
        }

        public override void Event(string eventId, params object[] args)
        {
            var param = AnalysisUtil.ParamToDic(args ?? new object[0]);
            int count;
            EventCount.TryGetValue(eventId, out count);
            EventCount[eventId] = count + 1;

            string content = eventId;
            foreach (var kvp in param)
            {
                content += "\t" + kvp.Key + ":" + kvp.Value;
            }
            AnalysisDebug.Log(content);
        }
    }
}
