/*
 * Converts between DateTime values and millisecond counts from the Unix epoch, in both directions.
 */
using System;

namespace SyriNor.Net.Common
{
    public class DateTimeHelper
    {
        public static long GetMilliseconds(DateTime date)
        {
            DateTime time = new DateTime(1970, 1, 1);
            // Subtraction ignores DateTime.Kind, so no time zone conversion happens; the cast
            // drops any fraction.
            return (long)((date - time).TotalMilliseconds);
        }

        public static DateTime GetDateTime(double milliseconds)
        {
            DateTime time = new DateTime(1970, 1, 1);
            return time.AddMilliseconds(milliseconds);
        }
    }
}
