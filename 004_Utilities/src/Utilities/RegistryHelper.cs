/*
 * Thin wrappers over the Windows registry that take full key paths starting with the hive name.
 * DeleteValue instead takes a path under the current user hive. Writes report failures as logged
 * errors on a background task. Reads swallow exceptions and fall back to null or a default, and
 * ImportRegFile hands a .reg file to the reg.exe tool.
 */
namespace Utilities
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;


    internal static class RegistryHelper
    {
        // Sets a value in the registry; a failure is reported as an error

        internal static void SetStringValue(string sKeyPath, string sValueName, string sValue)
        {
            // A null value is stored as an empty string rather than failing.
            if (sValue == null) sValue = "";
            try
            {
                Registry.SetValue(sKeyPath, sValueName, sValue);
            }
            catch (Exception e)
            {
                // The error is logged on a task pool thread, so the caller continues without
                // waiting and the message may appear after later output.
                Task.Factory.StartNew(() => ReportRegistryWriteError(e.ToString()));
            }
        }

        internal static void SetIntValue(string sKeyPath, string sValueName, int iValue)
        {
            try
            {
                // Passing an int makes Registry.SetValue store a DWORD value.
                Registry.SetValue(sKeyPath, sValueName, iValue);
            }
            catch (Exception e)
            {
                Task.Factory.StartNew(() => ReportRegistryWriteError(e.ToString()));
            }
        }

        // gets a string value. null if key or value name undefined
        internal static string GetStringValue(string sKeyPath, string sValueName)
        {
            string sData = null;
            try
            {
                // Registry.GetValue gives null for a missing key or value, and the cast throws for
                // a non-string value, which is caught, so both cases return null.
                sData = (string)Registry.GetValue(sKeyPath, sValueName, null);
            }
            catch (Exception) { }
            return sData;
        }

        internal static string GetStringValueOrDefault(string sKeyPath, string sValueName, string sDefaultValue)
        {
            string sAnswer = null;
            try
            {
                sAnswer = (string)Registry.GetValue(sKeyPath, sValueName, sDefaultValue);
            } catch (Exception) { }
            // A stored value that is not a string also ends up returning the default.
            return (sAnswer == null) ? sDefaultValue : sAnswer;
        }

        // gets an integer value. -1 if key or value name undefined or if cast fails
        internal static int GetIntValue(string sKeyPath, string sValueName, int iDefaultValue = -1)
        {
            try
            {
                // The unboxing cast needs a DWORD. A missing key yields null and a string or QWORD
                // yields another type; each throws and returns iDefaultValue.
                return (int)Registry.GetValue(sKeyPath, sValueName, iDefaultValue);
            }
            catch (Exception) { }
            return iDefaultValue;
        }

        // Deletes a value in the registry. No error if it does not exist
        internal static void DeleteValue(string sKeyPath, string sValueName)
        {
            // Unlike the other methods, sKeyPath here is relative to HKEY_CURRENT_USER; a missing
            // key makes OpenSubKey return null and nothing happens.
            RegistryKey userKey = Registry.CurrentUser.OpenSubKey(sKeyPath, writable: true);
            userKey?.DeleteValue(sValueName, false);
        }

        // https://docs.microsoft.com/en-us/troubleshoot/windows-server/performance/add-settings-registry-import-file

        internal static bool ImportRegFile(string sRegFileName)
        {
            try
            {
                // The file name is quoted for paths with spaces; true means reg.exe started and
                // exited, and its exit code is not checked.
                System.Diagnostics.Process.Start(@"reg.exe", "IMPORT \"" + sRegFileName + "\"").WaitForExit();
            }
            catch (Exception) { return false; }
            return true;
        }

        /**** System internals ****/

        private static void ReportRegistryWriteError(string sErrorDetails)
        {
            Logger.LogError("Could not write in registry\r\n\r\n" + sErrorDetails, false);
        }
    }
}
