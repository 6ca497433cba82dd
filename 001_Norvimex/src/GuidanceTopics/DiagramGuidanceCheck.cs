/*
 * Decides whether a diagram has guidance: its name prefix maps to a viewpoint diagram GUID, and
 * GuidanceTopicMap.IsGuidAvailable opens that page and reports whether it opened.
 */
using Norvimex.Utilities;

namespace GuidanceTopics
{
    class DiagramGuidanceCheck
    {
        internal static bool IsDiagramGuided(EA.Diagram diagram)
        {
            if (diagram != null)
            {
                string sPrefix = DiagramNameBuilder.Instance.GetDiagramPrefix(diagram);
                if (!string.IsNullOrEmpty(sPrefix))
                {
                    string guid = ViewpointDiagramMap.Instance.GetDiagramGuidForPrefix(sPrefix);
                    if (!string.IsNullOrEmpty(guid))
                    {
                        return GuidanceTopicMap.IsGuidAvailable(guid);
                    }
                }
            }

            // After any earlier miss the root page is still opened, but the result stays false.
            GuidanceTopicMap.IsRootAvailable();
            return false;
        }
    }
}
