/*
 * An exception type whose internal constructors pass any message and inner exception straight to
 * Exception, so only this assembly can create it.
 */
using System;

namespace Versioning
{
    [Serializable]
    class RuntimeFailureException : Exception
    {
        internal RuntimeFailureException() {}

        internal RuntimeFailureException(string message) : base(message) {}

        internal RuntimeFailureException(string message, Exception inner) : base(message, inner) { }
    }
}
