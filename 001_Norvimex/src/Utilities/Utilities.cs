/*
 * Small helpers: registering code-page encodings through reflection when the runtime offers it,
 * resolving the running assembly's file path, and formatting a file's last write time.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text;

namespace Utilities
{
    internal class EncodingRegistrar
    {
        internal static void RegisterCodePagesEncoding()
        {
            try
            {
                // Register System.Text.CodePagesEncodingProvider.Instance so CP1252 works.
                var registerMethod = typeof(Encoding).GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == "RegisterProvider" && m.GetParameters().Length == 1);

                // Because the method is found by reflection, a runtime without RegisterProvider
                // leads to a quiet return rather than a failure.
                if (registerMethod == null)
                    return; // Older Framework; nothing to do.

                // An assembly-qualified name is used, so the type resolves only when
                // System.Text.Encoding.CodePages can be loaded; otherwise GetType returns null.
                var cpType = Type.GetType("System.Text.CodePagesEncodingProvider, System.Text.Encoding.CodePages");
                if (cpType == null)
                    return; // NuGet package not present; nothing to do.

                var instanceProp = cpType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                var instance = instanceProp?.GetValue(null, null);

                if (instance != null)
                    registerMethod.Invoke(null, new[] { instance });
            }
            catch
            {
                // Ignore; optional provider. App can still run without 1252 if not needed.
            }
        }
    }

    internal class AssemblyLocator
    {
        internal static string GetAssemblyPath()
        {
            return new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
        }
    }

    static class FileTimestamps
    {
        internal static string GetLastWriteTime(string sFilePath)
        {
            if (sFilePath == null || !File.Exists(sFilePath))
                return "";

            // A null path or a missing file gives an empty string; otherwise the result is local
            // time in 24-hour format with seconds.
            return File.GetLastWriteTime(sFilePath).ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
