using System;

namespace PelteVik.Utilities
{
    /// <summary>
    /// Converts between DateTime and HubSpot's timestamps, milliseconds since 1970-01-01 UTC.
    /// </summary>
    public class DateConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetUnixTime(DateTime date)
        {
            return (long)(date.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime GetDateTime(long unixTime)
        {
            return Epoch.AddMilliseconds(unixTime);
        }
    }
}
