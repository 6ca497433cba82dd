using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Norvimex.Reporting
{
    /// <summary>
    /// One time series value of a tagged value ("date=value" per line).
    /// </summary>
    internal class DateTimeSeriesValue : Hierarchy.DateTimeSeries
    {
        internal DateTimeSeriesValue()
        {
        }

        internal DateTimeSeriesValue(string sSeriesText) : base(sSeriesText)
        {
        }

        /// <summary>
        /// The series as tagged value text, one "date=value" per line; with sDirection equal to
        /// the "Later" setting the latest date comes first, otherwise the earliest.
        /// </summary>
        internal string ModifyValueDirectional(string sDirection)
        {
            IEnumerable<Hierarchy.SeriesValue> values = Values;
            if (sDirection == ConfigKeys.ConfigNames.Later)
            {
                values = values.Reverse();
            }
            return string.Join("\r\n", values.Select(v => Hierarchy.DateFormatter.FormatDateTime(v.Date) + TimestampedValue.KeySeparator + v.Value));
        }
    }

    /// <summary>
    /// The series of several elements, merged date by date into one series.
    /// </summary>
    internal class DateTimeSeries : List<DateTimeSeriesValue>
    {
        /// <summary>
        /// What happens to a date for which an element's series has no number.
        /// </summary>
        internal enum MissingValueAction
        {
            DiscardThisDateTimeForThisElement,
            DiscardThisDateTimeForAllElements,
            DiscardAllDatesTimesForThisElement
        }

        internal enum ConsolidationMethod
        {
            Sum,
            Average
        }

        /// <summary>
        /// Sums or averages the numbers found for each date over all series. A series without a
        /// number for a date gives nothing for that date; the missing-value action then either
        /// leaves only that value out, drops the date for all series, or drops that series.
        /// </summary>
        internal DateTimeSeriesValue Consolidate(ConsolidationMethod method, MissingValueAction actionOnMissingValue)
        {
            SortedSet<DateTime> dates = new SortedSet<DateTime>(this.SelectMany(s => s.Keys));
            List<DateTimeSeriesValue> series = this;
            if (actionOnMissingValue == MissingValueAction.DiscardAllDatesTimesForThisElement)
            {
                series = this.Where(s => dates.All(d => GetNumber(s, d).HasValue)).ToList();
            }

            DateTimeSeriesValue result = new DateTimeSeriesValue();
            foreach (DateTime date in dates)
            {
                List<double?> numbers = series.Select(s => GetNumber(s, date)).ToList();
                if (actionOnMissingValue == MissingValueAction.DiscardThisDateTimeForAllElements && numbers.Any(n => !n.HasValue))
                {
                    continue;
                }
                List<double> found = numbers.Where(n => n.HasValue).Select(n => n.Value).ToList();
                if (found.Count == 0)
                {
                    continue;
                }
                double total = method == ConsolidationMethod.Average ? found.Average() : found.Sum();
                result[date] = new Hierarchy.SeriesValue(Hierarchy.DateFormatter.FormatDateTime(date) + TimestampedValue.KeySeparator + total.ToString(CultureInfo.InvariantCulture));
            }
            return result;
        }

        private static double? GetNumber(DateTimeSeriesValue series, DateTime date)
        {
            Hierarchy.SeriesValue value;
            double number;
            if (series.TryGetValue(date, out value) && double.TryParse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return null;
        }
    }
}
