/*
 * The analytics contract with no backend behind it: Init and each event are only written to the
 * log, so the game can send events when analytics is switched off.
 */
namespace Dorrimex.Analysis
{
    public class AnalysisBase
    {
        public virtual void Init()
        {
            AnalysisDebug.Log("Analysis Base Init.");
        }

        public virtual void Event(string eventId, params object[] args)
        {
            AnalysisDebug.Log(eventId + (args != null && args.Length > 0 ? "\t" + string.Join(", ", args) : string.Empty));
        }
    }
}
