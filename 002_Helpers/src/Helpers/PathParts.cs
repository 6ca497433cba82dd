/*
 * Wraps Path's directory, name-without-extension and extension lookups. A null input, or a null or
 * empty result, always comes back as "", so callers only need to test for "".
 */
using System.IO;

namespace Helpers
{
    internal class PathParts
    {

        internal static string GetDirectory(string sName)
        {
            if (sName == null)
                return "";

            // For a bare file name such as "a.lic", the directory is empty, so "" is returned.
            string sDirectory = Path.GetDirectoryName(sName);

            if (sDirectory == null || sDirectory == "")
                return "";

            return sDirectory;
        }

        internal static string GetNameWithoutExtension(string sName)
        {
            if (sName == null)
                return "";

            string sFilename = Path.GetFileNameWithoutExtension(sName);

            if (sFilename == null || sFilename == "")
                return "";

            return sFilename;
        }

        internal static string GetExtension(string sName)
        {
            if (sName == null)
                return "";

            string sExtension = Path.GetExtension(sName);

            if (sExtension == null || sExtension == "")
                return "";

            return sExtension;
        }
    }


}
