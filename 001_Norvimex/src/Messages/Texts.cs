namespace Messages
{
    /// <summary>
    /// Texts of the MDG loader (App.MdgLoading).
    /// </summary>
    internal static class Texts
    {
        internal static readonly string MdgFilesNotFound = "The MDG files were not found; the MDG built into the add-in is loaded instead.";
        internal static readonly string RulesFileLoadFailed = "Could not load the connection validation rules file.";
    }
}
