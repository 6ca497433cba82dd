using Hierarchy;
using System;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// String processing utilities for Enterprise Architect GUIDs (GUIDs have curly brackets).
    /// </summary>
    internal class GuidFormatter
    {
        /// <summary>
        /// Convert a string to an Enterprise Architect GUID.
        /// </summary>
        /// <param name="sEaGuid"></param>
        /// <returns></returns>
        internal static string ToBracedGuid(string sEaGuid)
        {
            // Input is trimmed first; a value with a leading brace is returned as is, with no
            // check for the closing one.
            string sEaUcGuid = sEaGuid.Trim();

            if (sEaUcGuid.StartsWith("{"))
            {
                return sEaUcGuid;
            }
            else
            {
                return "{" + sEaUcGuid + "}";
            }
        }

        /// <summary>
        /// Convert an Enterprise Architect GUID to a general GUID.
        /// </summary>
        /// <param name="sEaGuid"></param>
        /// <returns></returns>
        internal static string StripGuidBraces(string sEaGuid)
        {
            string sEaUcGuid = sEaGuid.Trim();

            // Only a leading brace triggers stripping; text without one is returned trimmed but
            // otherwise unchanged.
            if (sEaUcGuid.StartsWith("{"))
            {
                return StereotypeMatcher.GetTextBetween(sEaUcGuid, "{", "}");
            }

            return sEaUcGuid;
        }

        /// <summary>
        /// Return a formatted new GUID.
        /// </summary>
        /// <returns></returns>
        internal static string CreateBracedGuid()
        {
            // Format "B" gives 32 hex digits with hyphens inside curly braces, matching the braced
            // form above.
            return Guid.NewGuid().ToString("B");
        }
    }
}
