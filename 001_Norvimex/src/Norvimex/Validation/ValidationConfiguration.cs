/*
 * Holds the settings of the validation component, read from and written to XML with XmlSerializer.
 * Its public fields and nested option classes become XML elements. One instance is shared through
 * a static field. Instance returns it or creates an empty one, each new object makes itself the
 * shared one in its constructor, and a successful Load replaces it. RunRuleSet reads
 * SelectElementsInScope, and e-mail element links use PublishedRepositoryWebSiteUrl.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace Norvimex.Validation
{
    /// <summary>Configuration for the optional 'Repository Validation'
    /// component.
    /// </summary>
    public class ValidationConfiguration
    {
        static ValidationConfiguration mod;
        /// <summary>
        /// SQL query that selects the elements to validate.
        /// </summary>
        public string SelectElementsInScope;

        public string Sender;

        public SendToOptions SendTo;

        public DocumentationOptions DocumentationReferences;

        public string PublishedRepositoryWebSiteUrl;

        /// <summary>
        /// Each role is written as its own Role element inside the array's element.
        /// </summary>
        [XmlArrayItem("Role")]
        public string[] PrioritizedRecipientRoles;

        internal static ValidationConfiguration Instance => mod ?? (mod = new ValidationConfiguration());

        internal ValidationConfiguration()
        {
            mod = this;
        }

        /// <summary>
        /// Creates the file or overwrites it with this object's XML.
        /// </summary>
        internal void Save(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ValidationConfiguration));
            TextWriter TextWriter = new StreamWriter(filename);

            serializer.Serialize(TextWriter, this);
            TextWriter.Close();
        }

        /// <summary>
        /// Returns null without a message when the file does not exist. A FileNotFoundException
        /// while opening shows a read error. Any other failure, such as XML that does not fit this
        /// class, shows an invalid-file error. Both failure cases return null.
        /// </summary>
        internal static ValidationConfiguration Load(string filename)
        {

            global::Utilities.MessageHelper.ShowInfo("Loading validation configuration.", true, false);

            if (!global::Utilities.FileChecker.FileExists(filename))
            {
                return null;
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ValidationConfiguration));

                try
                {
                    FileStream fileStream = new FileStream(filename, FileMode.Open);
                    ValidationConfiguration config = (ValidationConfiguration)serializer.Deserialize(fileStream);
                    fileStream.Close();

                    // From here on, Instance returns the loaded settings.
                    mod = config;

                    return mod;
                }
                catch (FileNotFoundException)
                {
                    global::Utilities.MessageHelper.ShowError("Could not read file: " + filename, false);
                    return null;
                }
            }

            catch (Exception)
            {
                global::Utilities.MessageHelper.ShowError("Invalid validation configuration file: " + filename, false);

                return null;
            }
        }

        /// <summary>
        /// Fills every field with placeholder values and saves the result to a fixed file, as a
        /// sample of the XML layout.
        /// </summary>
        public static void CreateSampleDoc() //for documentation
        {
            ValidationConfiguration newConfig = new ValidationConfiguration();
            newConfig.SelectElementsInScope = "x";
            newConfig.Sender = "x";
            newConfig.SendTo = new SendToOptions();
            newConfig.SendTo.FirstAvailableAlternativeOnly = true;
            newConfig.SendTo.AuthorDuringMonthsAfterElementCreated = 6;

            newConfig.SendTo.PeopleAssignedToPackage = true;
            newConfig.SendTo.PeopleAssignedToDomain = true;
            newConfig.SendTo.DefaultEmailAddresses = "x";

            DocumentationOptions docXDiag = new DocumentationOptions();
            docXDiag.GuidanceWebSiteUrl = "x";
            docXDiag.DiagramGuids = new DiagramGuidOptions();
            docXDiag.DiagramGuids.ConnectorValidation = "x";
            docXDiag.DiagramGuids.ModelRepository = "x";

            newConfig.DocumentationReferences = docXDiag;
            newConfig.PrioritizedRecipientRoles = new string[] { "x", "y" };

            newConfig.Save("C:\\A\\LT\\SparxDev\\Test\\OUTPUT\\ValidationConfiguration.Dummy.xml");
        }

        /// <summary>
        /// Options for choosing report recipients, serialized under the SendTo element.
        /// </summary>
        public class SendToOptions
        {
            public bool FirstAvailableAlternativeOnly;

            public int AuthorDuringMonthsAfterElementCreated;

            public bool PeopleAssignedToPackage;

            public bool PeopleAssignedToDomain;

            public string DefaultEmailAddresses;
        }

        /// <summary>
        /// Guidance references: a web site URL and the GUIDs of two diagrams.
        /// </summary>
        public class DocumentationOptions
        {
            public string GuidanceWebSiteUrl;

            public DiagramGuidOptions DiagramGuids;
        }

        public class DiagramGuidOptions
        {
            public string ConnectorValidation;
            public string ModelRepository;
        }

        public class RecipientRoleEntry
        {
            public string Role;
        }
    }
}
