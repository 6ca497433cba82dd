namespace Hierarchy
{
    /// <summary>
    /// Parts of a file name.
    /// </summary>
    internal class kpXugFKXkept : Helpers.PathParts
    {
        internal static string ediMvyHHPwJG(string sName) => GetNameWithoutExtension(sName);
        internal static string lQmisYQPkxLL(string sName) => GetExtension(sName);
    }
}
