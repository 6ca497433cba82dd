using System;

namespace QuickLinksExport
{
    internal static class MarkerUsage
    {
        /// <summary>
        /// Marks a type as an extension of the quick links export; it carries no data.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
        internal sealed class ExtensionMarkerAttribute : Attribute
        {
        }
    }
}
