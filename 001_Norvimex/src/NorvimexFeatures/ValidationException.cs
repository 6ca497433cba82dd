/*
 * Internal exception type that adds no members beyond the constructors passing message and cause
 * to Exception.
 */
namespace NorvimexFeatures {
    using System;

    [Serializable]
    internal class ValidationException : Exception {
        internal ValidationException() {
        }
        internal ValidationException(string message) : base(message) {
        }
        internal ValidationException(string message, Exception inner) : base(message, inner) {
        }
    }
}
