/*
 * Holds one report column name together with option flags parsed from an attribute's default
 * value, and splits names of the form prefix:name into their two parts.
 */
using System;
using System.Linq;

namespace FeatureGroups
{
    class TemplateProperty
    {
        private string pName;
        internal bool AutoColor = false;
        internal bool HighestIsBest = false;
        internal bool Flagged = false;

        /// <summary>
        /// The attribute's default value is read as semicolon-separated options compared after
        /// upper-casing, so "autocolor;HighestIsBest" sets both flags; tokens must match exactly,
        /// so " HIGHESTISBEST" with a leading space is ignored, and unknown tokens are skipped.
        /// </summary>
        internal TemplateProperty(EA.Attribute attribute)
        {
            pName = attribute.Name;
            string sTaggedValue = attribute.Default;
            if(!string.IsNullOrEmpty(sTaggedValue))
            { 
                sTaggedValue = sTaggedValue.ToUpper();
                foreach (string sTok in sTaggedValue.Split(new Char[] { ';' })) 
                {
                    switch(sTok)
                    {
                        case "AUTOCOLOR":
                            AutoColor = true;
                            break;
                        case "HIGHESTISBEST":
                            HighestIsBest = true;
                            break;
                    }
                }
            }
        }

        internal TemplateProperty(string sPropName)
        {
            pName = sPropName;
        }

        internal string TemplatePropertyName
        {
            get
            {
                return StripPrefix(pName);
            }
        }
        internal string Prefix
        {
            get
            {
                return GetPrefix(pName);
            }
        }

        /// <summary>
        /// Splits at the first colon only: "Cost:Total" gives "Total" and "a:b:c" gives "b:c"; a
        /// name without a colon is returned unchanged.
        /// </summary>
        internal static string StripPrefix(string sTemplatePropName)
        {
            if (!sTemplatePropName.Contains(":"))
            {
                return sTemplatePropName;
            }
            return sTemplatePropName.Substring(sTemplatePropName.IndexOf(":") + 1);
        }

        /// <summary>
        /// Returns the text before the first colon, "Cost" for "Cost:Total"; without a colon the
        /// whole name is returned, so the prefix and the stripped name are then equal.
        /// </summary>
        internal static string GetPrefix(string sTemplatePropName)
        {
            if (!sTemplatePropName.Contains(":"))
            {
                return sTemplatePropName;
            }
            return sTemplatePropName.Substring(0, sTemplatePropName.IndexOf(':') );
        }
    }
}
