using Versioning;
using System;
using System.Linq;

namespace Versioning
{
    internal class SemanticVersion
    {
        private const string _SPACE_ = " ";

        internal int Major;
        internal int Minor;
        internal int Patch;


        internal SemanticVersion()
        {
            LoadFromSettings();
        }
        internal SemanticVersion(int iMajor, int iMinor, int iPatch)
        {
            Major = iMajor;
            Minor = iMinor;
            Patch = iPatch;
        }
        /// <summary>
        /// Null or empty text falls back to the values in the settings.
        /// </summary>
        internal SemanticVersion(string name)
        {
            if (name == null || name == "")
            {
                LoadFromSettings();  //  use version of the currently running application
                return;
            }
            ParseVersion(name, out Major, out Minor, out Patch);
        }
        internal void LoadFromSettings()
        {
            Major = ReadMajorSetting();
            Minor = ReadMinorSetting();
            Patch = ReadPatchSetting();
        }

        internal static int ReadMajorSetting()
        {
            // int.Parse throws FormatException if the setting is not an integer.
            return int.Parse(SettingNames.AppStrings.MajorVersion);
        }

        internal static int ReadMinorSetting()
        {
            return int.Parse(SettingNames.AppStrings.MinorVersion);
        }

        internal static int ReadPatchSetting()
        {
            return int.Parse(SettingNames.AppStrings.PatchVersion);
        }

        // - object's values getters

        internal string VersionNumber
        {
            get { return FormatVersion(Major, Minor, Patch); }
        }

        internal string DisplayText
        {
            get { return SettingNames.AppStrings.ProductTitle + _SPACE_ + VersionNumber + _SPACE_ + string.Format(SettingNames.AppStrings.CopyrightFormat, SettingNames.AppStrings.CopyrightHolder); }
        }

        internal string Copyright
        {
            get { return SettingNames.AppStrings.CopyrightHolder; }
        }

        // - static methods

        internal static string FormatVersion(int iMajor, int iMinor, int iPatch)
        {
            // Example: 1, 4 and 7 give "1.4.7".
            return iMajor.ToString() + "." + iMinor.ToString() + "." + iPatch.ToString();
        }

        internal static void ParseVersion(string name, out int iMajor, out int iMinor, out int iPatch)
        {
            bool bIsValid = true;
            // The out values are set to 0 first, so they are assigned on every path, including the
            // throw.
            iMajor = iMinor = iPatch = 0;

            if (name != null)
            {
                try
                {
                    name = name.Trim();
                    string[] AparsedString = name.Split('.');

                    iMajor = int.Parse(AparsedString[0]);
                    if (AparsedString.Count() > 1)
                        iMinor = int.Parse(AparsedString[1]);
                    if (AparsedString.Count() > 2)
                        iPatch = int.Parse(AparsedString[2]);
                }
                catch (Exception)
                {
                    bIsValid = false;
                }
            }
            else
                bIsValid = false;

            // The message ends with the name, which adds nothing when the name is null.
            if (!bIsValid)
                throw new RuntimeFailureException(SettingNames.AppStrings.InvalidVersionMessage + _SPACE_ + name);
        }

    } //  ENDOF - class SemanticVersion
} //  ENDOF - namespace Versioning
