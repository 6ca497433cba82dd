namespace Norvimex.TabularReports.Export
{
    /// <summary>
    /// Describes the range of columns or rows occupied by a data group in a sheet.
    /// </summary>
    class ColumnRange
    {
        /// <summary>
        /// Bounds are column indexes as written by WriteHeaders, starting at 1.
        /// </summary>
        int startIndex, endIndex;

        internal int StartIndex { get => startIndex; set => startIndex = value; }

        internal int EndIndex { get => endIndex; set => endIndex = value; }

        internal ColumnRange()
        {
        }

        /// <param name="from"></param>
        /// <param name="to"></param>
        internal ColumnRange(int from, int to)
        {
            this.StartIndex = from;
            this.EndIndex = to;
        }

        // Is i within the range, bounds included?
        internal bool IsInRange(int i)
        {
            return (i >= StartIndex && i <= EndIndex);
        }

        // Is i strictly inside the range?
        internal bool IsStrictlyInside(int i)
        {
            // Excludes both bounds, so a range of width 1 or 2 has no inside values.
            return i > StartIndex && i < EndIndex;
        }
    }
}
