using Norvimex.Logging;

namespace Utilities
{
    /// <summary>
    /// Registry values of Norvimex.Logging.RegistryHelper under the names the add-in uses.
    /// </summary>
    internal class RegistryReader
    {
        /// <summary>
        /// ReadValue and ReadString make the same call. Reads and writes take the full key name, as
        /// ReportMessages.RegistryKeyPath does.
        /// </summary>
        internal static string ReadValue(string sKeyPath, string sValueName) => RegistryHelper.GetStringValue(sKeyPath, sValueName);
        internal static string ReadString(string sKeyPath, string sValueName) => RegistryHelper.GetStringValue(sKeyPath, sValueName);
        internal static string ReadStringOrDefault(string sKeyPath, string sValueName, string sDefaultValue) => RegistryHelper.GetStringValueOrDefault(sKeyPath, sValueName, sDefaultValue);
        internal static int ReadInt(string sKeyPath, string sValueName, int iDefaultValue) => RegistryHelper.GetIntValue(sKeyPath, sValueName, iDefaultValue);
        internal static void WriteString(string sKeyPath, string sValueName, string sValue) => RegistryHelper.SetStringValue(sKeyPath, sValueName, sValue);
        internal static void WriteInt(string sKeyPath, string sValueName, int iValue) => RegistryHelper.SetIntValue(sKeyPath, sValueName, iValue);
        /// <summary>
        /// Deletion goes through DeleteUserValue, unlike the reads and writes. ReportMessages notes
        /// which key form each registry call takes.
        /// </summary>
        internal static void DeleteValue(string sKeyPath, string sValueName) => RegistryHelper.DeleteUserValue(sKeyPath, sValueName);
    }
}
