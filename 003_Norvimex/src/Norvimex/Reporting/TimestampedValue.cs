/*
 * Pairs a string value with a date and time, parsed from or formatted as text of the form
 * timestamp=value.
 */
using System;

namespace Norvimex.Reporting
{
    class TimestampedValue
    {
        internal const char KeySeparator = '=';

        internal string Value;
        internal bool HasTimestamp;

        internal DateTime Timestamp = DateTime.MinValue;

        internal TimestampedValue(DateTime dt, string sValue)
        {
            Timestamp = dt;
            Value = sValue;
        }

        internal TimestampedValue(string sValueAtSpecificDateTime)
        {
            if (sValueAtSpecificDateTime == null)
            {
                return;
            }
            sValueAtSpecificDateTime = sValueAtSpecificDateTime.Trim();
            if (sValueAtSpecificDateTime == "")
            {
                return;
            }

            // The timestamp is the text before the first '=', and Value is the segment after it,
            // up to any further '='.
            string[] sValueAtSpecificDateTimeSplit = sValueAtSpecificDateTime.Split('=');
            if (sValueAtSpecificDateTimeSplit.Length < 2)
            {
                return;
            }

            Value = sValueAtSpecificDateTimeSplit[1];
            string sDateTime = sValueAtSpecificDateTimeSplit[0];

            // If parsing fails, Value stays set while Timestamp stays DateTime.MinValue and
            // HasTimestamp stays false.
            try
            {
                Timestamp = Hierarchy.DateFormatter.ParseDateTime(sDateTime);
                HasTimestamp = true;
            }
            catch (Exception)
            {
            }
        }

        internal string Format(string sDateTimeFormat)
        {
            // Writes the same timestamp=value shape that the string constructor reads.
            return Timestamp.ToString(sDateTimeFormat) + '=' + Value;
        }

    }
}
