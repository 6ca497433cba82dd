/*
 * Converts between DateTime values and the string forms the program uses: formats configured in
 * SettingNames.AppStrings, fixed file-name and log layouts, and a millisecond fragment.
 * NormalizeDateTime chains culture-dependent parsing with the configured format and returns null
 * for any input it cannot parse.
 */
using System;


namespace Helpers
{
    internal class DateTimeFormats
    {

        internal static DateTime ParseDateTime(string sDateTime)
        {
            // Uses the current culture and throws FormatException on text it cannot parse.
            return DateTime.Parse(sDateTime);
        }

        // - use this method for time inside the license data and to parse DateTime api call parameters
        internal static string NormalizeDateTime(string sValue)
        {
            try
            {
                return FormatConfiguredDateTime(ParseDateTime(sValue));
            }
            catch (Exception)
            {
            }
            return null;
        }

        // - parsing of DateTime string in predefined format
        internal static DateTime ParseExactDateTime(string sDateTime)
        {
            return DateTime.ParseExact(sDateTime, SettingNames.AppStrings.DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string FormatConfiguredDateTime(DateTime dateTime)
        {
            return dateTime.ToString(SettingNames.AppStrings.DateTimeFormat);
        }

        internal static string FormatWithMilliseconds(DateTime dateTime)
        {
            // Gives the fraction digits with trailing zeros dropped: 120 ms gives "12", and zero
            // gives "".
            return dateTime.ToString("FFF");
        }

        internal static string TimestampedName(string s)
        {
            return FormatFileTimestamp(DateTime.Now) + "_" + s;
        }

        internal static string FormatFileTimestamp(DateTime dateTime)
        {
            // Contains no colons, so the result can be part of a Windows file name.
            return dateTime.ToString("yyyy-MM-dd_HH-mm-ss");
        }

        internal static string FormatLogTimestamp(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        internal static string FormatWithConfiguredPattern(DateTime dateTime)
        {
            return dateTime.ToString(SettingNames.AppStrings.DisplayDateTimeFormat);
        }
    }
}
