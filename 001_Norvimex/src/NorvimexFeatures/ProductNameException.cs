/*
 * Internal exception whose constructors are internal too, so only code in this assembly can create
 * it.
 */
namespace NorvimexFeatures {
    using System;

    [Serializable]
    internal class ProductNameException : Exception {
        internal ProductNameException() {
        }
        internal ProductNameException(string message) : base(message) {
        }
        internal ProductNameException(string message, Exception inner) : base(message, inner) {
        }
    }
}
