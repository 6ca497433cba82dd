using System;
using System.Globalization;

namespace Hierarchy
{
    /// <summary>
    /// Date texts of the add-in and the language transformer: dates as yyyy-MM-dd (licence files,
    /// settings, SQL), date-times as yyyy-MM-dd HH:mm:ss, and timestamps for file names.
    /// </summary>
    internal static class DateFormatter
    {
        internal const string DateFormat = "yyyy-MM-dd";
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        internal const string TimestampFormat = "yyyy-MM-dd_HH-mm-ss";

        internal static string FormatDate(DateTime dt)
        {
            return dt.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws on null or text that is not a date.
        /// </summary>
        internal static DateTime ParseDate(string sDate)
        {
            return DateTime.Parse(sDate, CultureInfo.InvariantCulture);
        }

        internal static string FormatDateTime(DateTime dt)
        {
            return dt.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        internal static DateTime ParseDateTime(string sDateTime)
        {
            return DateTime.Parse(sDateTime, CultureInfo.InvariantCulture);
        }

        internal static string Format(DateTime dt)
        {
            return FormatDateTime(dt);
        }

        internal static string FormatTimestamp(DateTime dt)
        {
            return dt.ToString(TimestampFormat, CultureInfo.InvariantCulture);
        }

        internal static string StringNoWhiteSpace(DateTime dt)
        {
            return FormatTimestamp(dt);
        }

        /// <summary>
        /// UTC time with four decimals of seconds and the "Z" suffix, e.g. 2024-05-10 08:30:00.0000Z.
        /// </summary>
        internal static string FormatUtcTimestamp(DateTime dt)
        {
            return dt.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.ffff", CultureInfo.InvariantCulture) + "Z";
        }

        /// <summary>
        /// The date of a value in the yyyy-MM-dd form; null when the value is not a date.
        /// </summary>
        internal static string NormalizeDate(string sValue)
        {
            DateTime dt;
            if (string.IsNullOrWhiteSpace(sValue) || !DateTime.TryParse(sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
            {
                return null;
            }
            return FormatDate(dt);
        }

        internal static DateTime LiTQnfGzUSqK(string sDate) { return ParseDate(sDate); }
        internal static string snfgNkxngpeO(DateTime dt) { return FormatDate(dt); }
    }
}
