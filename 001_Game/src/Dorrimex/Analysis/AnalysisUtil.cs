/*
 * Turns alternating keys and values into an analytics parameter dictionary.
 */
using System.Collections.Generic;

namespace Dorrimex.Analysis
{
    public static class AnalysisUtil
    {
        public static Dictionary<string, object> ParamToDic(params object[] args)
        {
            if (args.Length % 2 != 0)
            {
                AnalysisDebug.Error("Param should be pair!");
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            // ("level", 3, "mode", "hard") gives {level: 3, mode: "hard"}. With an odd count the
            // error is logged and the last item dropped, and a repeated key throws from
            // Dictionary.Add.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                dict.Add(args[i].ToString(), args[i + 1]);
            }
            return dict;
        }
    }
}
