using System;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Management;

namespace Norvimex.Menu
{
    /// <summary>
    /// Constructors are internal, so only this assembly can raise these errors, though callers
    /// elsewhere may still catch them as Exception.
    /// </summary>
    [Serializable]
    internal class OperationException : Exception
    {
        internal OperationException() { }
        internal OperationException(string message) : base(message) { }
        /// <summary>
        /// The cause stays reachable through InnerException, keeping its own message and stack
        /// trace.
        /// </summary>
        internal OperationException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    internal class ProcessingException : Exception
    {
        internal ProcessingException() { }
        internal ProcessingException(string message) : base(message) { }
        internal ProcessingException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    internal class StorageException : Exception
    {
        internal StorageException() { }
        internal StorageException(string message) : base(message) { }
        internal StorageException(string message, Exception inner) : base(message, inner) { }
    }
}
