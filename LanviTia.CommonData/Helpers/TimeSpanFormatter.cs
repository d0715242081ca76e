using System.Globalization;

using LanviTia.CommonData.Enums;

namespace LanviTia.CommonData.Helpers
{
    public static class TimeSpanFormatter
    {
        /// <summary>
        /// "23.45" under a minute, "1:23.45" under an hour, "1:02:03.45" from an hour on.
        /// </summary>
        public static string TimeSpanToString(TimeSpan time, TimingResolution resolution)
        {
            string format = time.TotalHours >= 1 ? @"h\:mm\:ss\.ff"
                : time.TotalMinutes >= 1 ? @"m\:ss\.ff"
                : @"s\.ff";
            return time.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
