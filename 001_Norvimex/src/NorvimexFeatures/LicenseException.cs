/*
 * Internal exception type, visible only inside its own assembly.
 */
namespace NorvimexFeatures {
    using System;

    [Serializable]
    internal class LicenseException : Exception {
        internal LicenseException() {
        }
        internal LicenseException(string message) : base(message) {
        }
        /// <summary>
        /// Keeps the caught cause as InnerException.
        /// </summary>
        internal LicenseException(string message, Exception inner) : base(message, inner) {
        }
    }
}
