using System;
using System.Collections.Generic;

namespace Hierarchy
{
    /// <summary>
    /// A time series read from tagged value text holding one "date=value" entry per line, ordered
    /// by date. Lines without a readable date are left out; a repeated date keeps the last value.
    /// </summary>
    internal class DateTimeSeries : SortedDictionary<DateTime, SeriesValue>
    {
        internal DateTimeSeries()
        {
        }

        internal DateTimeSeries(string sSeriesText)
        {
            if (string.IsNullOrEmpty(sSeriesText))
            {
                return;
            }
            foreach (string sLine in Norvimex.Reporting.TextHelper.SplitLines(sSeriesText))
            {
                SeriesValue value = new SeriesValue(sLine);
                if (value.HasTimestamp)
                {
                    this[value.Date] = value;
                }
            }
        }

        internal bool HasValues()
        {
            return Count > 0;
        }
    }
}
