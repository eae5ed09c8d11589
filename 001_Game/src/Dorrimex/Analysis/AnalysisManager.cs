/*
 * Chooses the analytics backend once and keeps it in Instance: AnalysisInstance when
 * Client.Config.EnableAnalysis is true, otherwise the plain AnalysisBase, and then calls its Init.
 */
using Dorrimex.Data;

namespace Dorrimex.Analysis
{
    public static class AnalysisManager
    {
        static AnalysisManager()
        {
            
        }

        /// <summary>
        /// Null until Init runs, so callers such as CrossAdAnalysis.Event need Init first; calling
        /// Init again replaces it.
        /// </summary>
        public static AnalysisBase Instance { get; private set; }

        public static void Init()
        {
            AnalysisDebug.Log("Analysis Init.");
            CreateSdkInstance();
        }

        private static void CreateSdkInstance()
        {
            if (GameClient.Client.Config.EnableAnalysis)
            {
                AnalysisDebug.Log("Analysis FB / GA / Firebase.");
                Instance = new AnalysisInstance();
            } else
            {
                AnalysisDebug.Log("Analysis not use.");
                Instance = new AnalysisBase();
            }
            Instance.Init();
        }
    }
}
