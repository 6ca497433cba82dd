/*
 * Parses one custom property value of the form key=value;key=value; into a lookup of style
 * aspects, with typed reads for colours, pen size and object style.
 */
using System;
using System.Collections.Generic;

namespace App.DiagramMaintenance
{
    internal class LegendProperty
    {
        internal string Name;
        private string value;
        private Dictionary<string, string> aspects;
        internal LegendProperty(EA.CustomProperty cp)
        {
            Name = cp.Name;
            value = cp.Value;
            aspects = new Dictionary<string, string>();
            // The trailing semicolon is trimmed first so it yields no empty entry; for example
            // "A=1;B=2;" gives A mapped to 1 and B mapped to 2.
            string[] astrProperties = value.TrimEnd(';').Split(';');
            foreach (string p in astrProperties)
            {
                string[] pvp = p.Split('=');
                // A part without '=' makes pvp[1] throw, and a repeated key makes Add throw. Both
                // are caught, so such parts are skipped and the first value for a key is kept;
                // text after a second '=' is dropped.
                try
                {
                    aspects.Add(pvp[0], pvp[1]);
                }
                catch (Exception)
                {
                    // Handle K/V pair too short
                }
            }
        }

        internal int GetBackgroundColor()
        {
            return GetIntAspect("#Back_Ground_Color#");
        }

        internal int GetPenColor()
        {
            return GetIntAspect("#Pen_Color#");
        }

        internal int GetPenSize()
        {
            return GetIntAspect("#Pen_Size#");
        }

        internal string GetLegendObjectStyle()
        {
            return GetAspect("#LEGEND_OBJECTSTYLE#");
        }

        private int GetIntAspect(string aspectName)
        {
            int retValue;
            string aspectValue;
            if (aspects.TryGetValue(aspectName, out aspectValue) && int.TryParse(aspectValue, out retValue))
            {
                return retValue;
            }
            // A value that is absent or not an integer gives 0.
            return 0;
        }

        private string GetAspect(string aspectName)
        {
            // Unlike the integer reads, an absent aspect throws KeyNotFoundException from the
            // dictionary indexer.
            return aspects[aspectName];
        }
    }
}
