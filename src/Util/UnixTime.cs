using System;

namespace Util
{
    /// <summary>
    /// Unix seconds to and from local DateTime.
    /// </summary>
    public static class UnixTime
    {
        static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// This machine's clock in Unix seconds (GameApiBase.NowServerTimeUnix gives the server's).
        /// </summary>
        public static long Now()
        {
            return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
        }

        /// <summary>
        /// Unix seconds as local time.
        /// </summary>
        public static DateTime FromUnixTime(long aUnixTime)
        {
            return UNIX_EPOCH.AddSeconds(aUnixTime).ToLocalTime();
        }
    }
}
