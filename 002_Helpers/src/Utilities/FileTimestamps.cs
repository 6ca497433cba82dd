/*
 * Formats a file's last write time in local time as "yyyy-MM-dd HH:mm:ss". It returns an empty
 * string when the path is null or no file exists there.
 */
using System.IO;

namespace Utilities
{
    internal static class FileTimestamps
    {
        internal static string GetLastWriteText(string sFilePath)  
        {

            if ((sFilePath != null) && (File.Exists(sFilePath)))
            {
                System.DateTime timestamp = File.GetLastWriteTime(sFilePath);
                string sTimeStamp = timestamp.ToString("yyyy-MM-dd HH:mm:ss");
                return sTimeStamp;
            }

            return "";
        }

    }
}
