/*
 * Maps guidance topic names to EA GUIDs and opens the matching guidance page. TopicGuids builds
 * the dictionary once, on first access, using the static topic-name fields as keys, and
 * GuidanceRootUrl is likewise fetched once from the startup service. IsTopicAvailable,
 * IsGuidAvailable and IsRootAvailable all build a URL and return whether UrlLauncher.OpenUrl
 * succeeded, so asking whether a topic is available also opens its page.
 */
using System;
using System.Collections.Generic;

namespace GuidanceTopics
{
    /// <summary>
    /// The instance is itself the lookup table. Keys use the default string comparer, so topic
    /// names are case-sensitive.
    /// </summary>
    class GuidanceTopicMap : Dictionary<string, string>
    {
        private static GuidanceTopicMap m_staticInstance;
        internal static GuidanceTopicMap TopicGuids
        {
            get
            {
                if (m_staticInstance == null)
                {
                    // The initializer calls Add for each entry, so a repeated topic name would
                    // throw on first access. The three Sparx topics share one GUID and open the
                    // same page.
                    m_staticInstance = new GuidanceTopicMap()
                    {
                        { LegendsTopic , "{14D452E1-87E7-4211-812C-B0B9ED6A3B06}" },
                        { ConnectElementsTopic , "{D26CECB5-301A-47a5-A655-4EC6EC935B7E}" }, // ConnectElements
                        { CustomizationWorkbenchTopic , "{A050E63E-2848-4e1e-A0DB-4D8CA33568F9}" },
                        { RelocateElementsTopic , "{4EF7ECFE-D90D-4925-8BA0-A7CD7DF71FFE}" }, // RelocateElements
                        { TransferElementPropertyValuesTopic , "{19254FA0-E84B-4b26-BB3F-7B8E55F8C815}" }, // TransferElementPropertyValues
                        { MergeElementsTopic , "{702AE84F-62C3-424e-9449-EC4E5E9232A6}" },
                        { GenerateTabularReportsTopic , "{E1B1D2BC-ACE2-4047-AA36-96D529D12476}" },
                        { ImportTopic , "{5DEA0A07-4797-49b7-9919-E23A47B1B00D}" }, // Import
                        { GenerateChartsTopic , "{A04D2344-7BC0-4516-A258-F39E90140C4E}" },
                        { ImplicitDataTopic , "{925D6A65-75AE-459e-A5A6-E99BA1967CCF}" },
                        { ImplicitConnectorsTopic , "{A9F323C9-CCA9-47a1-9CBB-B7F24FADB30C}" },
                        { ModelValidationTopic , "{269E2D0C-3B9E-4d85-915A-87905EB7271F}" },
                        { InstantMetadataManagerTopic , "{8DC49185-4FE6-436a-A602-A21B04E6C6C4}"},
                        { InstantMetamodelManagerTopic , "{10D84C2F-26B4-46b6-8E9B-D16E8128681B}"},

                        // Sparx features:
                        { ChangeElementTypeTopic, "{7355D358-5638-4225-B192-5C23B16F5151}"},
                        { ChangeConnectorTypeTopic, "{7355D358-5638-4225-B192-5C23B16F5151}"},
                        { ChangeDiagramTypeTopic, "{7355D358-5638-4225-B192-5C23B16F5151}"},

                        { ShowNorvimexFeaturesTopic , "{6E197720-9632-4a76-BFDE-0D627DCD9C1D}" }
                    };
                }
                return m_staticInstance;
            }
        }

        /// <summary>
        /// The map under the name the forms' help buttons use.
        /// </summary>
        internal static GuidanceTopicMap HelpLauncher { get { return TopicGuids; } }

        static string sGuidanceUrl = null;
        internal static string GuidanceRootUrl
        {
            get
            {
                // Only a non-null value is cached; a null from the locator is fetched again on the
                // next read. Once cached, later changes to the startup setting are not seen.
                if (sGuidanceUrl != null)
                {
                    return sGuidanceUrl;
                }

                return sGuidanceUrl = Norvimex.Utilities.PackageLocator.StartupService.LegendAndGuidanceProject;
            }
        }

        // Topic names:
        internal static string LegendsTopic = "Legends";
        /// <summary>
        /// These are mutable static fields. The map copies their values when it is first built, so
        /// reassigning a name afterwards does not change the existing key.
        /// </summary>
        internal static string ConnectElementsTopic = "ConnectElements";
        internal static string CustomizationWorkbenchTopic = "Customization Workbench";
        internal static string RelocateElementsTopic = "RelocateElements";
        internal static string TransferElementPropertyValuesTopic = "TransferElementPropertyValues";
        internal static string MergeElementsTopic = "MergeElements";
        internal static string GenerateTabularReportsTopic = "GenerateTabularReports";
        internal static string ImportTopic = "Import";
        internal static string GenerateChartsTopic = "GenerateCharts";
        internal static string ImplicitDataTopic = "ImplicitData";
        internal static string ImplicitConnectorsTopic = "ImplicitConnectors";
        internal static string ModelValidationTopic = "ModelValidation";
        internal static string InstantMetadataManagerTopic = "InstantMetadataManager";
        internal static string InstantMetamodelManagerTopic = "InstantMetamodelManager";

        // Sparx Fucntion topics:
        internal static string ChangeElementTypeTopic = "ChangeElementType";
        internal static string ChangeConnectorTypeTopic = "ChangeConnectorType";
        internal static string ChangeDiagramTypeTopic = "ChangeDiagramType";

        internal static string ShowNorvimexFeaturesTopic = "ShowNorvimexFeatures";

        internal bool IsTopicAvailable(string sTopic)
        {
            string topicGuid;

            // An unknown topic returns false without opening anything; a known one returns the
            // launch result.
            bool bFoundTopic = this.TryGetValue(sTopic, out topicGuid);
            return bFoundTopic && IsGuidAvailable(topicGuid);
        }
        /// <summary>
        /// Does the same as IsTopicAvailable, since the check itself opens the page.
        /// </summary>
        internal bool ShowTopic(string sTopic) { return IsTopicAvailable(sTopic); }
        internal static bool IsGuidAvailable(string sEaGuid)
        {
            return IsGuidAvailableAt(GuidanceRootUrl, sEaGuid);
        }
        internal static bool IsGuidAvailableAt(string sGuidanceRootUrl, string sEaGuid)
        {
            string sUrl = App.DiagramMaintenance.ElementLinks.BuildHomePageUrl(sGuidanceRootUrl, sEaGuid);
            // When no URL can be built, false is returned and nothing is launched.
            if (String.IsNullOrEmpty(sUrl))
            {
                return false;
            }
            return Web.UrlLauncher.OpenUrl(sUrl);
        }

        internal static bool IsRootAvailable()
        {
            // Opens the root URL as it is, with no GUID page appended.
            return Web.UrlLauncher.OpenUrl(GuidanceRootUrl);
        }
    }
}
