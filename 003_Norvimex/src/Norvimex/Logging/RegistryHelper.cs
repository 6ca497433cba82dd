using System;
using Microsoft.Win32;
using System.Threading.Tasks;

namespace Norvimex.Logging
{
    /**
    <summary>
    This class shares utilities that aim at simplifying Windows registry manipulation.
    */
    static class RegistryHelper
    {
        /**
        <summary>
        Writes a value of type string in the registry, creates the path if it does not exists.
        */
        internal static void SetStringValue(string sKeyPath, string sValueName, string sValue)
        {
            if (sValue == null)
            {
                // A null value is stored as an empty string.
                sValue = "";
            }

            // Write a value. This may fail if the user hasn't write permission.
            try
            {
                Registry.SetValue(sKeyPath, sValueName, sValue);
            }
            catch (Exception e)
            {
                // The error is reported on a background task so the caller is not held up by
                // logging.
                Task.Factory.StartNew(() => ReportRegistryWriteError(e.ToString()));
            }
        }

        /**
        <summary>
        Writes a value of type integer in the registry, creates the path if it does not exists.
        </summary>
        */
        internal static void SetIntValue(string sKeyPath, string sValueName, int iValue)
        {
            // Write a value. This may fail if user don't write premission.
            try
            {
                Registry.SetValue(sKeyPath, sValueName, iValue);
            }
            catch (Exception e)
            {
                Task.Factory.StartNew(() => ReportRegistryWriteError(e.ToString()));
            }
        }

        /**
        <summary>
        Reads a value of type string from the registry.
        */
        internal static string GetStringValue(string sKeyPath, string sValueName)
        {
            string sResult = null;

            // Read registry, Notice: may be "result" is null
            try
            {
                // A value of another type makes the cast throw, and null is returned.
                sResult = (string)Registry.GetValue(sKeyPath, sValueName, null);
            }
            catch (Exception) { }

            return sResult;
        }

        /**
        <summary>
        Reads a value of type string from the registry
        </summary>
        */
        internal static string GetStringValueOrDefault(string sKeyPath, string sValueName, string sDefaultValue)
        {
            string sResult = null;

            // Read registry, Notice: may be "result" is null
            try
            {
                // A missing value gives the default; a value of another type falls back to the
                // default through the catch.
                sResult = (string)Registry.GetValue(sKeyPath, sValueName, sDefaultValue);
            }
            catch (Exception) { }

            if (sResult != null)
            {
                return sResult;
            }

            return sDefaultValue;
        }

        /**
        <summary>
        Reads a value of type integer from the registry
        */
        internal static int GetIntValue(string sKeyPath, string sValueName, int iDefaultValue = -1)
        {
            int iResult;

            // Read registry, Notice: may be "result" is null
            try
            {
                // A missing key or a non-integer value returns the default, -1 unless given.
                iResult = (int)Registry.GetValue(sKeyPath, sValueName, iDefaultValue);
            }
            catch (Exception)
            {
                return iDefaultValue;
            }

            return iResult;
        }

        /**
        <summary>
        Deletes a registry key value.
        */
        internal static void DeleteUserValue(string sKeyPath, string sValueName)
        {
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKeyPath, true);

            if (key != null)
            {
                // DeleteValue throws when the value does not exist; the key is not closed here.
                key.DeleteValue(sValueName);
            }
        }

        /**
        <summary>
        Imports a registration file.
        </summary>
        */
        internal static bool ImportRegFile(string sRegFileName)
        {
            try
            {
                // The path is quoted so paths containing spaces reach reg.exe as one argument.
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start("reg.exe", "IMPORT \"" + sRegFileName + "\"");
                // The call blocks until reg.exe finishes; a failing import still returns true,
                // since its exit code is not checked.
                proc.WaitForExit();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /**
        <summary>
        Issues a registry write failure warning, with error details.
        */
        private static void ReportRegistryWriteError(string sErrorDetails)
        {
            Logger.LogError("Could not write in registry\r\n\r\n" + sErrorDetails, false);
        }
    }
}
