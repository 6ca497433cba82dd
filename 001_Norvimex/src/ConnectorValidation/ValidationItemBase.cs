/*
 * Common base for reported validation items. It holds the element the problem belongs to and a
 * list of problem description texts. Each subclass must render itself for a report target through
 * ToErrorTextWithUrls.
 */
using System.Collections.Generic;

using EA;

using Norvimex.Validation;

namespace ConnectorValidation
{
    abstract class ValidationItemBase
    {
        private List<string> problemDescription;    // description of why 'SourceElement' is invalid

        private Element sourceElement;

        internal Element SourceElement
        {
            get { return sourceElement; }
            set { sourceElement = value; }
        }

        public List<string> ProblemDescription
        {
            get { return problemDescription; }
            set { problemDescription = value; }
        }

        internal abstract string ToErrorTextWithUrls(ReportOutputTarget errorReportRecipientType, bool bUnhideInvalidConnector = true);
    }
}
