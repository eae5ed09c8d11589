/*
 * The analytics backend used when Client.Config.EnableAnalysis is on. Each event's alternating
 * keys and values become a parameter dictionary, and the event is logged with it.
 */
namespace Dorrimex.Analysis
{
    public class AnalysisInstance : AnalysisBase
    {
        public override void Init()
        {
            AnalysisDebug.Log("Analysis Instance Init.");
        }

        public override void Event(string eventId, params object[] args)
        {
            var param = AnalysisUtil.ParamToDic(args ?? new object[0]);
            string content = eventId;
            foreach (var kvp in param)
            {
                content += "\t" + kvp.Key + ":" + kvp.Value;
            }
            AnalysisDebug.Log(content);
        }
    }
}
