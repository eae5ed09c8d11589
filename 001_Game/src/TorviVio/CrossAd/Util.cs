/*
 * Time stamps for cross-promotion events, in whole seconds since 1970-01-01.
 */
using System;

namespace TorviVio.CrossAd
{
    public static class Util
    {
        /// <summary>
        /// The device's local clock time counted as if it were UTC.
        /// </summary>
        public static long NowTimeStamp
        {
            get { return (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds; }
        }

        public static long UtcTimeStamp
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
