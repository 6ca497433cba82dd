/*
 * Describes the running product: its component kind, its edition and its version, plus a build
 * date read from resources on first use. Each constructor call makes the new object
 * ProductInfo.Current, and BuildLicenseDescription takes its first line from that object.
 */
namespace NorvimexFeatures
{
    using System;

    internal class ProductInfo
    {
        internal  SoftwareComponent Component;
        internal  ProductEdition Edition;
        internal  AppVersion Version;

        static ProductInfo _current;
        // Build Date time & time
        DateTime _buildDate = DateTime.MaxValue;
        /// <summary>
        /// DateTime.MaxValue marks the date as not parsed yet. After the first read the parsed
        /// value is reused; a resource that parses to MaxValue would be parsed again on every read.
        /// </summary>
        internal DateTime BuildDate
        {
            get
            {
                if (_buildDate != DateTime.MaxValue)
                {
                    return _buildDate;
                }
                return _buildDate = Hierarchy.DateFormatter.ParseDate(Strings.Resources2.BuildDate);
            }
        }



        internal ProductInfo(SoftwareComponent softwareComponentType, ProductEdition prodEdition, AppVersion productVersion)
        {
            // The newest object always replaces the earlier one as Current, even before its fields
            // are set.
            _current = this;
            Component = softwareComponentType;
            Edition = prodEdition;
            Version = productVersion;
        }

        internal static ProductInfo Current
        {
            get
            {
                return _current;
            }
        }

        internal bool IsAddIn
        {
            get { return Component.Kind == SoftwareComponent.ComponentKind.pctEaAddIn; }
        }

        internal bool IsPowerShell
        {
            get { return Component.Kind == SoftwareComponent.ComponentKind.pctPowerShell; }
        }

        internal bool IsNotAddIn
        {
            get { return !IsAddIn; }
        }

        internal string DisplayName
        {
            get
            {
                // Example: component name, a space, the edition name, " Edition - Version ", the
                // version text, a space, then the formatted build info. A null edition or
                // component name adds nothing to the string.
                return Component.Name + " " +
                       Edition.DisplayName + " Edition - Version " +
                       Version.VersionText + " " +
                       string.Format(Strings.Resources2.BuildInfoFormat, Strings.Resources2.BuildInfo);
            }
        }

    }
}
