namespace App.DiagramMaintenance
{
    /// <summary>
    /// The position text of a diagram object, "l=..;r=..;t=..;b=..;", under the names the add-in uses.
    /// </summary>
    internal class DiagramRects : DiagramConversion.BoundsFormatter
    {
        /// <summary>
        /// All four names build the same text. The arguments go left, right, top, bottom, not left,
        /// top, right, bottom.
        /// </summary>
        internal static string Format(int left, int right, int top, int bottom)
        {
            return FormatBounds(left, right, top, bottom);
        }

        internal static string MkRct(int left, int right, int top, int bottom)
        {
            return FormatBounds(left, right, top, bottom);
        }

        internal static string ToPositionString(int left, int right, int top, int bottom)
        {
            return FormatBounds(left, right, top, bottom);
        }

        internal static string BuildPositionSpec(int left, int right, int top, int bottom)
        {
            return FormatBounds(left, right, top, bottom);
        }
    }
}
