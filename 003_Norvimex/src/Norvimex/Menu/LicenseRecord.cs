/*
 * Represents one license as plain fields and converts it to and from several forms: an XML tree,
 * plain or encoded XML files, a verified encoded file, a prefixed key string, a file name and a
 * readable report. Dates are stored as text and turned into DateTime only on demand, so the text
 * forms are what get hashed, named and serialized. BuildSignatureSource hashes a subset of the
 * fields, and GetXmlFileName and GetLicenseFileName use that hash as the base name. The loaders
 * return null instead of throwing, and LicenseRegistry relies on LoadVerifiedFile to admit files
 * from the license folder.
 */
using System;
using System.Xml.Linq;
using System.IO;
using Norvimex.Reporting;

namespace Norvimex.Menu
{
    class LicenseRecord
    {
        /// <summary>
        /// A key accepted by FromLicenseKey must begin with this exact text, which is checked after
        /// trimming.
        /// </summary>
        internal const string LicenseKeyPrefix = "EASK-NORVIMEX-";
        internal const int DefaultUpdateLevel = 1;
        internal const int ZeroCount = 0;
        internal const int InvalidIndex = -1;
        /// <summary>
        /// Pads the serial to at least five digits in the hash input, so 42 becomes "00042", while
        /// 123456 keeps all six digits.
        /// </summary>
        internal const string SerialFormat = "00000";
        internal const string OpenParen = "(";
        internal const string CloseParen = ")";
        internal const string OpenBrace = "{";
        internal const string CloseBrace = "}";
        internal const string Separator = "_";
        internal const string Space = " ";
        internal const string DoubleSpace = "  ";
        internal const string Indent = "   ";
        internal const string XmlExtension = ".xml";


        /// <summary>
        /// Printed in parentheses after the customer in the report, and part of the hash input
        /// through SerialFormat.
        /// </summary>
        internal int SerialNumber;
        internal ComponentType.ComponentKind LicenseType;
        internal int EditionLevel;
        /// <summary>
        /// Used only between report lines. It is neither written to XML nor included in the hash.
        /// </summary>
        internal string LineSeparator = System.Environment.NewLine;
        /// <summary>
        /// Written to XML and mixed into the hash, so changing it changes the derived file names.
        /// </summary>
        internal int FormatVersion = 1;
        internal string IssueDateText = "";
        internal string ExpiryDateText = "";
        internal string CustomerName = "";
        internal string SecondaryInfo = "";
        internal string ProductLine = "";
        internal string ContactInfo = "";
        internal string ProductVersion = "";
        internal string AddOnName = "";
        internal string AddOnDetails = "";
        internal ProductEdition.EditionLevel LicenseMode = ProductEdition.EditionLevel.edLite;
        /// <summary>
        /// These defaults are parsed from configuration text on every construction. FromXElement
        /// and FromLicenseKey both construct before their try blocks, so a non-numeric setting
        /// throws from them. The three limits also serve as major, minor and patch of a version:
        /// FromLicenseKey fills them from a version string, and BuildReportText prints them as one.
        /// </summary>
        internal int MaxUsers = int.Parse(ConfigKeys.ConfigNames.DefaultMaxUsers);
        internal int MaxSeats = int.Parse(ConfigKeys.ConfigNames.DefaultMaxSeats);
        internal int MaxModels = int.Parse(ConfigKeys.ConfigNames.DefaultMaxModels);
        internal int UpdateLevel = DefaultUpdateLevel;
        internal string LicenseId = "";
        internal string ExtraNotes = "";

        internal LicenseRecord()
        {
        }

        /// <summary>
        /// Parses IssueDateText on every read and reformats it on every write. The text is the
        /// stored value and the one used for hashing, naming and XML.
        /// </summary>
        internal DateTime IssueDate
        {
            get
            {
                return Hierarchy.DateFormatter.ParseDate(this.IssueDateText);
            }
            set
            {
                this.IssueDateText = Hierarchy.DateFormatter.FormatDate(value);
            }
        }

        internal DateTime ExpiryDate
        {
            get
            {
                return Hierarchy.DateFormatter.ParseDate(this.ExpiryDateText);
            }
            set
            {
                this.ExpiryDateText = Hierarchy.DateFormatter.FormatDate(value);
            }
        }

        internal DateTime GraceEndDate
        {
            get
            {
                // The setting is parsed on every read, and a non-numeric one throws. With a
                // setting of 30, the result is 30 days after IssueDate.
                return this.IssueDate.AddDays(int.Parse(ConfigKeys.ConfigNames.GracePeriodDays));
            }
        }

        internal string BuildFileName()
        {
            // Produces {LicenseId}_(IssueDateText)_type_edition, then a space and EditionLabel.
            // Such a name always contains LicenseId, which is what LoadVerifiedFile checks for.
            string idPart = OpenBrace + this.LicenseId
                                                      + CloseBrace;
            string datePart = OpenParen + this.IssueDateText + CloseParen;
            string typeText = ComponentType.GetDisplayName(this.LicenseType);
            string editionText = ProductEdition.GetDisplayName(this.LicenseMode);
            return idPart + Separator
                                 + datePart + Separator
                                 + typeText + Separator
                                 + editionText + Space
                                 + ConfigKeys.ConfigNames.EditionLabel;
        }

        internal string BuildSignatureSource()
        {
            // The hash input joins serial, type, edition, (Nu), (Ne), (date), {id} and (format)
            // with underscores. For example, serial 42, update 1, edition 3 and format 1 give
            // "00042_type_edition_(1u)_(3e)_(date)_{id}_(1)".
            string serialText = this.SerialNumber.ToString(SerialFormat);
            string typeText = ComponentType.GetDisplayName(this.LicenseType);
            string editionText = ProductEdition.GetDisplayName(this.LicenseMode);
            string updatePart = OpenParen + this.UpdateLevel
                                                           + "u" + CloseParen;
            string editionPart = OpenParen + this.EditionLevel
                                                           + "e" + CloseParen;
            string datePart = OpenParen + this.IssueDateText + CloseParen;
            string idPart = OpenBrace + this.LicenseId + CloseBrace;
            string formatPart = OpenParen + this.FormatVersion + CloseParen;
            string source = serialText + Separator
                                     + typeText + Separator
                                     + editionText + Separator
                                     + updatePart + Separator
                                     + editionPart + Separator
                                     + datePart + Separator
                                     + idPart + Separator
                                     + formatPart;
            // Returns the hash of that text, not the text itself. Customer, expiry and the limits
            // are not part of the input, so changing them leaves the derived file names unchanged.
            return SecurityUtilities.KeyValidator.ComputeHash(source);
        }

        internal string GetXmlFileName()
        {
            // Both file names use the hash as their base name, so two records that agree on every
            // hashed field map to the same file.
            return this.BuildSignatureSource() + XmlExtension;
        }

        internal string GetLicenseFileName()
        {
            return this.BuildSignatureSource()
                      + ConfigKeys.ConfigNames.LicenseFileExtension;
        }

        internal bool IsValidName(string sName)
        {
            // This is the same name check that LicenseFileLocator.CanImportLicense applies before
            // copying.
            return SecurityUtilities.KeyValidator.IsValidName(sName);
        }

        internal string ToXmlString()
        {
            // FromXElement reads back every element written here, so adding or renaming one means
            // changing both methods. Type and mode are written as display names, not numbers.
            XElement licenseElement = new XElement(
                               ConfigKeys.ConfigNames.RootElementName,
                               new XElement(
                                   ConfigKeys.ConfigNames.FormatVersionElement,
                                   this.FormatVersion),
                               new XElement(
                                   ConfigKeys.ConfigNames.ProductVersionElement,
                                   this.ProductVersion),
                               new XElement(
                                   ConfigKeys.ConfigNames.ExtraNotesElement,
                                   this.ExtraNotes),
                               new XElement(
                                   ConfigKeys.ConfigNames.AddOnDetailsElement,
                                   this.AddOnDetails),
                                new XElement(
                                    ConfigKeys.ConfigNames.SerialNumberElement,
                                    this.SerialNumber),
                               new XElement(
                                   ConfigKeys.ConfigNames.CustomerNameElement,
                                   this.CustomerName),
                               new XElement(
                                   ConfigKeys.ConfigNames.IssueDateElement,
                                   this.IssueDateText),
                               new XElement(
                                   ConfigKeys.ConfigNames.ExpiryDateElement,
                                   this.ExpiryDateText),
                               new XElement(
                                   ConfigKeys.ConfigNames.SecondaryInfoElement,
                                   this.SecondaryInfo),
                               new XElement(
                                    ConfigKeys.ConfigNames.LicenseIdElement,
                                    this.LicenseId),
                               new XElement(
                                   ConfigKeys.ConfigNames.ProductLineElement,
                                   this.ProductLine),
                               new XElement(
                                   ConfigKeys.ConfigNames.ContactInfoElement,
                                   this.ContactInfo),
                               new XElement(
                                   ConfigKeys.ConfigNames.EditionLevelElement,
                                   this.EditionLevel),
                               new XElement(
                                    ConfigKeys.ConfigNames.UpdateLevelElement,
                                    this.UpdateLevel),
                               new XElement(
                                   ConfigKeys.ConfigNames.LicenseTypeElement,
                                   ComponentType.GetDisplayName(
                                       this.LicenseType)),
                               new XElement(
                                   ConfigKeys.ConfigNames.LicenseModeElement,
                                   ProductEdition.GetDisplayName(
                                       this.LicenseMode)),
                               new XElement(
                                   ConfigKeys.ConfigNames.MaxUsersElement,
                                   this.MaxUsers),
                               new XElement(
                                    ConfigKeys.ConfigNames.MaxSeatsElement,
                                    this.MaxSeats),
                               new XElement(
                                   ConfigKeys.ConfigNames.MaxModelsElement,
                                   this.MaxModels),
                               new XElement(
                                   ConfigKeys.ConfigNames.AddOnNameElement,
                                   this.AddOnName));
            return licenseElement.ToString();
        }


        internal void SaveXml(string sFileName)
        {
            string licenseXml =
                                    this.ToXmlString();
            // WriteAllText overwrites any existing file. It writes the XML unencoded, which is the
            // form LoadFromXmlFile reads.
            File.WriteAllText(sFileName, licenseXml);
        }

        internal static LicenseRecord FromXElement(
                                         XElement xmlTree)
        {
            LicenseRecord record = new LicenseRecord();
            try
            {
                // A missing element makes Element return null and Value throw, and a non-numeric
                // field makes int.Parse throw. In either case the catch returns null, so every
                // element is required.
                record.FormatVersion = int.Parse(
                                              xmlTree.Element(
                                                  ConfigKeys.ConfigNames.FormatVersionElement).
                                                          Value);
                record.IssueDateText = xmlTree.Element(
                                                   ConfigKeys.ConfigNames.IssueDateElement).
                                                    Value;
                record.ExpiryDateText = xmlTree.Element(
                                                     ConfigKeys.ConfigNames.ExpiryDateElement).
                                                      Value;
                record.SerialNumber = int.Parse(xmlTree.Element(
                                                  ConfigKeys.ConfigNames.SerialNumberElement).
                                                          Value);
                record.CustomerName = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.CustomerNameElement).
                                                          Value;
                record.SecondaryInfo = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.SecondaryInfoElement).
                                                          Value;
                record.ProductLine = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.ProductLineElement).
                                                          Value;
                record.ContactInfo = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.ContactInfoElement).
                                                          Value;
                record.ProductVersion = xmlTree.Element(
                                                ConfigKeys.ConfigNames.ProductVersionElement).
                                                        Value;
                record.AddOnName = xmlTree.Element(
                                                ConfigKeys.ConfigNames.AddOnNameElement).
                                                        Value;
                record.AddOnDetails = xmlTree.Element(
                                                ConfigKeys.ConfigNames.AddOnDetailsElement).
                                                        Value;
                // Type and mode are parsed back from the display names that ToXmlString wrote,
                // unlike FromLicenseKey, which casts numbers.
                record.LicenseType = ComponentType.ParseKind(
                                        xmlTree.Element(
                                            ConfigKeys.ConfigNames.LicenseTypeElement).Value);
                record.LicenseMode = ProductEdition.ParseEdition(
                                    xmlTree.Element(
                                        ConfigKeys.ConfigNames.LicenseModeElement).
                                                Value);
                record.MaxUsers = int.Parse(xmlTree.Element(
                                              ConfigKeys.ConfigNames.MaxUsersElement).
                                                      Value);
                record.MaxSeats = int.Parse(xmlTree.Element(
                                              ConfigKeys.ConfigNames.MaxSeatsElement).
                                                      Value);
                record.MaxModels = int.Parse(xmlTree.Element(
                                              ConfigKeys.ConfigNames.MaxModelsElement).
                                                      Value);
                record.UpdateLevel = int.Parse(
                                              xmlTree.Element(
                                                  ConfigKeys.ConfigNames.UpdateLevelElement).
                                                          Value);
                record.EditionLevel = int.Parse(
                                              xmlTree.Element(
                                                  ConfigKeys.ConfigNames.EditionLevelElement).
                                                          Value);
                record.LicenseId = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.LicenseIdElement).
                                                          Value;
                record.ExtraNotes = xmlTree.Element(
                                                  ConfigKeys.ConfigNames.ExtraNotesElement).
                                                          Value;
            }
            catch (Exception)
            {
                return null;
            }
            return record;
        }

        internal static LicenseRecord FromXmlString(
                                         string sXmlString)
        {
            LicenseRecord record = null;
            try
            {
                // Null or malformed text makes XElement.Parse throw. The exception is swallowed,
                // so the result is simply null.
                record = FromXElement(
                                   XElement.Parse(sXmlString));
            }
            catch (Exception)
            {
            }
            return record;
        }

        internal static LicenseRecord LoadFromXmlFile(
                                         string sFileName)
        {
            LicenseRecord record = null;
            try
            {
                // Reads a plain XML file, such as one written by SaveXml. Read or parse errors
                // give null.
                record = FromXElement(XElement.Load(sFileName));
            }
            catch (Exception)
            {
            }
            return record;
        }

        internal static LicenseRecord LoadFromEncodedFile(
                                         string sFileName)
        {
            LicenseRecord record = null;
            try
            {
                string fileText = File.ReadAllText(sFileName);
                // The file content is decoded before parsing, but nothing is verified here, unlike
                // LoadVerifiedFile.
                record = FromXmlString(
                                   fileText != null
                                       ? SecurityUtilities.TextEncoder.Decode(fileText)
                                       : null);
            }
            catch (Exception)
            {
            }
            return record;
        }

        internal static LicenseRecord LoadVerifiedFile(
                                         string sFileName)
        {
            LicenseRecord record = null;
            try
            {
                string fileText = File.ReadAllText(sFileName);
                string decodedText = fileText != null
                                       ? SecurityUtilities.TextEncoder.Decode(fileText)
                                       : null;
                // Fields are read only after VerifyXmlString accepts the decoded XML. Otherwise
                // the method falls through to null.
                if (
                    SecurityUtilities.XmlSignatureChecks.Verifier.VerifyXmlString(
                        decodedText))
                {
                    record = FromXmlString(decodedText);
                    // The record is also rejected unless its LicenseId appears in the path given,
                    // which a name built by BuildFileName satisfies. If parsing returned null,
                    // reading LicenseId throws and the catch yields null.
                    if (sFileName.Contains(record.LicenseId))
                    {
                        return record;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        internal static LicenseRecord FromLicenseKey(string sEncryptedSparxFloatingLicenseKey)
        {
          if (string.IsNullOrEmpty(sEncryptedSparxFloatingLicenseKey))
            return null;
          // The key is trimmed, checked for LicenseKeyPrefix, decoded after the prefix and then
          // split on semicolons. If any step leaves nothing, the method returns null.
          string trimmedKey = sEncryptedSparxFloatingLicenseKey.Trim();
          if (!trimmedKey.StartsWith(LicenseKeyPrefix))
            return null;
          string encodedPart = trimmedKey.Substring(LicenseKeyPrefix.Length);
          if (string.IsNullOrEmpty(encodedPart))
            return null;
          string decodedKey = SecurityUtilities.TextEncoder.Decode(encodedPart);
          if (string.IsNullOrEmpty(decodedKey))
            return null;
          string[] strArray = decodedKey.Split(';');
          // At least eight fields are needed because index 7 is read. Decoded text with seven
          // semicolons gives eight fields and passes.
          if (strArray.Length <= 7)
            return null;
          LicenseRecord record = new LicenseRecord();
          try
          {
            record.EditionLevel = int.Parse(strArray[0]);
            record.CustomerName = strArray[1];
            record.IssueDateText = strArray[2];
            record.ExpiryDateText = strArray[3];
            // Type and mode are cast straight from their numbers, so an out-of-range value is not
            // rejected here.
            record.LicenseType = (ComponentType.ComponentKind) int.Parse(strArray[5]);
            record.LicenseMode = (ProductEdition.EditionLevel) int.Parse(strArray[6]);
            // The three parts of the version string become MaxUsers, MaxSeats and MaxModels, and a
            // bad number in any field returns null. SerialNumber, LicenseId, UpdateLevel,
            // FormatVersion and the remaining text fields keep their defaults.
            Norvimex.Menu.ProductVersion version = new Norvimex.Menu.ProductVersion(strArray[7]);
            record.MaxUsers = version.Major;
            record.MaxSeats = version.Minor;
            record.MaxModels = version.Patch;
          }
          catch (Exception)
          {
            return null;
          }
          return record;
        }

        internal void SaveAsText(string sFileName)
        {
            string reportText =
                     this.BuildReportText();
            // WriteAllText replaces any existing file with the report text.
            File.WriteAllText(sFileName, reportText);
        }

        /// <summary>
        /// The report lists, in order: the type; the edition with EditionLabel; VersionLabel with
        /// the three limits formatted as a version; ReportHeading; the issue date with a trailing
        /// space; the expiry date; and the customer with the serial in parentheses. Indented detail
        /// lines follow.
        /// </summary>
        internal string BuildReportText()
        {
            // An optional detail line is left out only when its field equals the empty string.
            // ProductLine is always printed, so an empty one leaves a line holding only the
            // indent. ProductVersion appears only on the AddOnName line and is not shown when
            // AddOnName is empty.
            return
                ComponentType.GetDisplayName(this.LicenseType) + this.LineSeparator
                + ProductEdition.GetDisplayName(this.LicenseMode)
                + Space + ConfigKeys.ConfigNames.EditionLabel + this.LineSeparator
                + ConfigKeys.ConfigNames.VersionLabel + Space
                + Norvimex.Menu.ProductVersion.FormatVersion(
                    this.MaxUsers,
                    this.MaxSeats,
                    this.MaxModels) + this.LineSeparator
                + ConfigKeys.ConfigNames.ReportHeading + this.LineSeparator
                + ConfigKeys.ConfigNames.IssueDateLabel + Space
                + this.IssueDateText + Space + this.LineSeparator
                + ConfigKeys.ConfigNames.ExpiryDateLabel + Space
                + this.ExpiryDateText + this.LineSeparator
                + ConfigKeys.ConfigNames.CustomerLabel + Space
                + this.CustomerName + Space + OpenParen
                + this.SerialNumber.ToString() + CloseParen + this.LineSeparator
                + (this.SecondaryInfo == ""
                    ? ""
                    : Indent + this.SecondaryInfo + this.LineSeparator)
                + Indent + this.ProductLine
                    + this.LineSeparator
                + (this.ContactInfo == ""
                    ? ""
                    : Indent + this.ContactInfo
                      + this.LineSeparator)
                + ((this.AddOnName == "")
                    ? ""
                    : Indent + this.AddOnName
                      + Space + this.ProductVersion
                      + this.LineSeparator)
                + (this.AddOnDetails == ""
                    ? ""
                    : Indent + this.AddOnDetails
                      + this.LineSeparator)
                + (this.ExtraNotes == ""
                    ? ""
                    : Indent + this.ExtraNotes
                      + this.LineSeparator);
        }
    }
}
