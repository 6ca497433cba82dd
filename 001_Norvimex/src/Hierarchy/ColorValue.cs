namespace Hierarchy
{
    /// <summary>
    /// A colour as red, green and blue parts, taken from a colour or from the host's colour
    /// number (0xBBGGRR).
    /// </summary>
    internal class ColorValue
    {
        internal int Red;
        internal int Green;
        internal int Blue;

        internal ColorValue(System.Drawing.Color color)
        {
            Red = color.R;
            Green = color.G;
            Blue = color.B;
        }

        internal ColorValue(int iEaColor)
        {
            Red = iEaColor & 0xFF;
            Green = (iEaColor >> 8) & 0xFF;
            Blue = (iEaColor >> 16) & 0xFF;
        }
    }
}
