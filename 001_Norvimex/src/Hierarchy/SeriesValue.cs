namespace Hierarchy
{
    /// <summary>
    /// One "date=value" entry of a time series.
    /// </summary>
    internal class SeriesValue : Norvimex.Reporting.TimestampedValue
    {
        internal SeriesValue(string sValueAtSpecificDateTime) : base(sValueAtSpecificDateTime) { }

        internal System.DateTime Date => Timestamp;
    }
}
