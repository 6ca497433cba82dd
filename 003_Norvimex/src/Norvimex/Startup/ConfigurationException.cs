using System;

namespace Norvimex.Startup
{
    /// <summary>
    /// Raised when a language configuration or MDG technology cannot be applied to a repository.
    /// </summary>
    [Serializable]
    internal class ConfigurationException : Exception
    {
        internal ConfigurationException() { }
    }
}
