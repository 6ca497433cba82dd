using System;
using System.Reflection;

namespace Integrity
{
    /// <summary>
    /// Checks that the add-in assembly is intact.
    /// </summary>
    internal class IntegrityChecker
    {
        /// <summary>
        /// True when the file the add-in was loaded from still holds the same assembly (name,
        /// version and key). A missing, unreadable or replaced file gives false.
        /// </summary>
        internal bool VerifyIntegrity()
        {
            try
            {
                Assembly running = typeof(IntegrityChecker).Assembly;
                return AssemblyName.GetAssemblyName(running.Location).FullName == running.FullName;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
