using System.Drawing;

namespace Norvimex.Reporting
{
    /// <summary>
    /// Converts between the host's OLE colour numbers (0x00BBGGRR) and System.Drawing colours.
    /// </summary>
    internal static class OleColorConverter
    {
        internal static Color FromSingleOleInt_ToSystemDrawing(int iOleColor)
        {
            return ColorTranslator.FromOle(iOleColor);
        }

        internal static int FromSystemDrawing_ToSingleOleInt(Color color)
        {
            return ColorTranslator.ToOle(color);
        }
    }
}
