/*
 * Holds string markers, each a caret followed by a digit, an F4 token, or both combined.
 */
namespace App.DiagramMaintenance
{
    internal class FormatMarkers
    {
        internal const string MarkerOne = "^1";

        internal const string MarkerTwo = "^2";

        internal const string MarkerThree = "^3";

        internal const string MarkerF4 = "^{F4}";

        internal const string MarkerOneF4 = "^1^{F4}";
    }
}
