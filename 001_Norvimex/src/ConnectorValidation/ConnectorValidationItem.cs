/*
 * Holds one invalid connector with the elements at its two ends and the check result, and turns it
 * into an error report in one of several forms. The constructor fills the fields through the
 * setters. SetConnector also copies the connector ID, which duplicate removal compares.
 * ToErrorTextWithUrls works out a type label for each end and for the connector. It then fills an
 * RTF template, writes lines to the "Invalid Connection(s)" output tab, or builds an HTML-like
 * line whose element text comes from GetElementText. The output-tab path returns an empty string;
 * the other two paths return the text.
 */
using System;

using EA;

using Norvimex;
using Norvimex.Validation;

using Norvimex.Utilities;

namespace ConnectorValidation
{
    class ConnectorValidationItem : ValidationItemBase
    {
        /// <summary>
        /// Copy of the connector's ID, so items can be compared without reading the connector;
        /// RemoveDuplicateInvalidItems keeps one item per value.
        /// </summary>
        internal int ConnectorId;
        protected Connector _connector;
        protected Element _destination;
        /// <summary>
        /// Only ErrorConnectorMustBeUnique changes the report text, by adding the uniqueness note.
        /// </summary>
        protected ConnectorCheckResult connectorValidationResult;

        private const string RtfLinkFormat = @"\plain\f2\fs22\lang2060\hich\f2\dbch\f2\loch\f2\cf3\fs22\ul";
        private const string RtfTextFormat = @"\plain\f2\fs22\lang2060\hich\f2\dbch\f2\loch\f2\cf4\fs22";

        /// <summary>
        /// Tokens in the RTF error template resource; String.Replace swaps every occurrence of each
        /// for the matching value in ToErrorTextWithUrls.
        /// </summary>
        private const string SourceElementGuidPlaceholder = @"___SOURCE_ELEMENT_GUID___";
        private const string SourceElementNamePlaceholder = @"___SOURCE_ELEMENT_NAME___";
        private const string SourceElementTypePlaceholder = @"___SOURCE_ELEMENT_TYPE___";
        private const string ConnectorTypePlaceholder = @"___CONNECTOR_TYPE___";
        private const string TargetElementGuidPlaceholder = @"___TARGET_ELEMENT_GUID___";
        private const string TargetElementNamePlaceholder = @"___TARGET_ELEMENT_NAME___";
        private const string TargetElementTypePlaceholder = @"___TARGET_ELEMENT_TYPE___";

        /// <summary>
        /// Source or destination may be null, and the report then shows "Not available" for that
        /// end. The connector must not be null, because SetConnector reads its ID.
        /// </summary>
        internal ConnectorValidationItem(Element source, Connector connector, Element destination,
            ConnectorCheckResult conValidationResult)
        {
            SetSourceElement(source);
            SetConnector(connector);
            SetDestinationElement(destination);

            this.connectorValidationResult = conValidationResult;
        }

        internal void SetSourceElement(Element source)
        {
            this.SourceElement = source;
        }

        internal Element GetSourceElement()
        {
            return this.SourceElement;
        }

        internal void SetConnector(Connector connector)
        {
            this._connector = connector;
            this.ConnectorId = connector.ConnectorID;
        }

        internal Connector GetConnector()
        {
            return this._connector;
        }

        internal void SetDestinationElement(Element destination)
        {
            this._destination = destination;
        }

        internal Element GetDestinationElement()
        {
            return this._destination;
        }

        /// <summary>
        /// Each type label is the stereotype, or "UML:" plus the UML type when the stereotype is
        /// null or empty: an element with no stereotype and Type "Class" gives "UML:Class". GUIDs
        /// have their braces stripped, and a missing end gets "Not available" instead.
        /// bUnhideInvalidConnector is passed on to UnhideConnector and matters only for the
        /// output-tab target.
        /// </summary>
        internal override string ToErrorTextWithUrls(ReportOutputTarget errorReportRecipientType, bool bUnhideInvalidConnector = true)
        {
            string notAvailable = "Not available";
            string result = "";
            Element source = GetSourceElement();
            Connector connector = GetConnector();
            Element destination = GetDestinationElement();

            string sSrcType = notAvailable;
            string sDestElementTypeOrStereotype = notAvailable;
            string sConnectorTypeOrStereotype = notAvailable;

            string sGuidSource = source != null ? App.DiagramMaintenance.GuidFormatter.StripGuidBraces(source.ElementGUID) : notAvailable;
            string sGuidDest = destination != null ? App.DiagramMaintenance.GuidFormatter.StripGuidBraces(destination.ElementGUID) : notAvailable;

            if (source != null)
            {
                sSrcType = source.Stereotype;
                if (string.IsNullOrEmpty(sSrcType))
                {
                    sSrcType = "UML:" + source.Type;
                }
            }

            if (connector != null)
            {
                sConnectorTypeOrStereotype = connector.Stereotype;
                if (string.IsNullOrEmpty(sConnectorTypeOrStereotype))
                {
                    sConnectorTypeOrStereotype = "UML:" + connector.Type;
                }
            }

            if (destination != null)
            {
                sDestElementTypeOrStereotype = destination.Stereotype;
                if (string.IsNullOrEmpty(sDestElementTypeOrStereotype))
                {
                    sDestElementTypeOrStereotype = "UML:" + destination.Type;
                }
            }

            // RTF target: result starts empty, so the returned text is exactly the filled
            // template.
            if (errorReportRecipientType == ReportOutputTarget.RtfRepositoryDocument)
            {
                string strTemplate = Norvimex.Properties.Resources.RTF_Validation_Connector_Error_Template;
                strTemplate = strTemplate.Replace(SourceElementGuidPlaceholder, sGuidSource); //GUID must be first
                strTemplate = strTemplate.Replace(SourceElementNamePlaceholder, source != null ? source.Name : notAvailable);
                strTemplate = strTemplate.Replace(SourceElementTypePlaceholder, sSrcType);
                strTemplate = strTemplate.Replace(ConnectorTypePlaceholder, sConnectorTypeOrStereotype);
                strTemplate = strTemplate.Replace(TargetElementGuidPlaceholder, sGuidDest); //GUID must be first
                strTemplate = strTemplate.Replace(TargetElementNamePlaceholder, destination != null ? destination.Name : notAvailable);
                strTemplate = strTemplate.Replace(TargetElementTypePlaceholder, sDestElementTypeOrStereotype);

                result += strTemplate;
            }
            else if (errorReportRecipientType == ReportOutputTarget.EASystemOutputTab)
            {
                // msg holds the source end and the connector, and finish holds the destination
                // end, so they can be written as one line or as two.
                string msg = (source != null ? source.Name : notAvailable);
                msg += " (";
                msg += sSrcType;
                msg += ")";
                msg += " => ";
                msg += "** " + sConnectorTypeOrStereotype + " **";
                string finish = " => ";
                finish += destination != null ? destination.Name : notAvailable;
                finish += " (";
                finish += sDestElementTypeOrStereotype;
                finish += ")";

                if (connectorValidationResult == ConnectorCheckResult.ErrorConnectorMustBeUnique)
                {
                    finish += " -- Only one connector of this type is allowed between the same two elements";
                }

                // When UnhideConnector returns a positive value, the whole message goes out as one
                // line tied to the connector ID. Otherwise the source half is written tied to the
                // negated source element ID and the destination half tied to the negated
                // destination ID, with 0 for a missing end. Nothing is added to result here, so
                // this target returns an empty string.
                if (App.DiagramMaintenance.ConnectorCreator.UnhideConnector(connector.ConnectorID, bUnhideInvalidConnector) > 0)
                {
                    WriteOutputMessage(msg + finish, connector.ConnectorID);
                }
                else
                {
                    WriteOutputMessage(msg, source != null ? source.ElementID * -1 : 0);

                    // Indents the second line with the prefix from Spaces(10), so it reads as the
                    // rest of the first line.
                    finish = Hierarchy.StereotypeMatcher.Spaces(10) + finish;
                    WriteOutputMessage(finish, destination != null ? destination.ElementID * -1 : 0);
                }

            }
            else
            {
                // Other targets: one line that starts with a line break. Element text comes from
                // GetElementText, so Email and notes targets get links, and the connector label is
                // wrapped in a red font tag.
                result += "\r\n";
                result += source != null ? GetElementText(source, errorReportRecipientType) : notAvailable;
                result += " (";
                result += sSrcType;
                result += ")";
                result += " => ";
                result += "<font color=" + "\"red\"" + ">";
                result += sConnectorTypeOrStereotype;
                result += "</font>";
                result += " => ";
                result += destination != null ? GetElementText(destination, errorReportRecipientType) : notAvailable;
                result += " (";
                result += sDestElementTypeOrStereotype;
                result += ")";

                if (connectorValidationResult == ConnectorCheckResult.ErrorConnectorMustBeUnique)
                {
                    result += " -- Only one connector of this type is allowed.";
                }
            }

            return result;
        }

        /// <summary>
        /// Plain name for the output tab; for e-mail, RTF and notes, a link built by ElementLinks,
        /// with e-mail links based on the configured PublishedRepositoryWebSiteUrl. Any other
        /// target throws ArgumentOutOfRangeException.
        /// </summary>
        internal string GetElementText(Element element, ReportOutputTarget errorReportRecipientType)
        {
            switch (errorReportRecipientType)
            {
                case ReportOutputTarget.EASystemOutputTab:
                    return element.Name;

                case ReportOutputTarget.Email:
                    return App.DiagramMaintenance.ElementLinks.BuildHomePageLink(ValidationConfiguration.Instance.PublishedRepositoryWebSiteUrl, element);

                case ReportOutputTarget.RtfRepositoryDocument:
                    return App.DiagramMaintenance.ElementLinks.BuildRtfElementLink(element);

                case ReportOutputTarget.RepositoryDocumentNotes:
                    return App.DiagramMaintenance.ElementLinks.BuildNotesElementLink(element);
            }

            throw new System.ArgumentOutOfRangeException("errorReportRecipientType");
        }

        /// <summary>
        /// Creates the tab and makes it visible before every write, so callers need no setup step
        /// first. The tab name must match the one ClearInvalidConnectionOutput empties.
        /// </summary>
        internal void WriteOutputMessage(string msg, int elementId = 0)
        {
            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

            repository.CreateOutputTab("Invalid Connection(s)");
            repository.EnsureOutputVisible("Invalid Connection(s)");

            repository.WriteOutput("Invalid Connection(s)", msg, elementId);
        }

        /// <summary>
        /// Empties the same output tab, so lines from an earlier run do not mix with new ones.
        /// </summary>
        internal static void ClearInvalidConnectionOutput()
        {
            App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.ClearOutput("Invalid Connection(s)");
        }
    }
}
