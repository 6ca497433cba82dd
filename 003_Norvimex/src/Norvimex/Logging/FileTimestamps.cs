namespace Norvimex.Logging
{
    /**
    <summary>
    This class encapsulates methods relative to files. The structure of this class is inspired by
    <a href="http://msdn.microsoft.com/en-us/library/system.io.aspx"> Microsoft's work </a>.
    </summary>
    */
    static class FileTimestamps
    {
        /**
        <summary>
        Returns last modificatin date time of the specified file.
        </summary>
        <param name="sFilePath">
        Path to the file to query for last modification date.
        </param>
        */
        internal static string GetFileTimestamp(string sFilePath)
        {
            // A null or missing path yields an empty string rather than an exception.
            if (sFilePath != null && System.IO.File.Exists(sFilePath))
            {
                // The timestamp is local time in a sortable form, for example "2020-01-31
                // 14:05:09".
                return System.IO.File.GetLastWriteTime(sFilePath).ToString("yyyy-MM-dd HH:mm:ss");
            }

            return "";
        }
    }
}
