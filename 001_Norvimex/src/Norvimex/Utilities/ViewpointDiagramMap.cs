using App.Scopes;
using Utilities;

namespace Norvimex.Utilities
{
    /// <summary>
    /// ========================================
    /// = Purpose
    /// =-------
    /// = 
    /// = This class is a dictionary containing a stereotype for a viewpoint, and the ID of the Diagram in Sparx EA
    ///   that represents the context diagram for that viewpoint.
    /// ========================================
    ///   
    /// This class also returns the diagram ID for a viewpoint based on the viewpoint stereotype prefix - which is all we have
    ///   
    /// ========================================
    ///   
    /// The constructor initialises the dictionary from a Norvimex resource containing prefix to
    /// diagram GUID mappings.
    ///   
    internal class ViewpointDiagramMap : CsvStringMap
    {
        private static ViewpointDiagramMap _instance;
        internal static ViewpointDiagramMap Instance
        {
            get
            {
                // _instance is never assigned here, so every access builds a new map and reloads
                // the resource.
                if (_instance == null)
                {
                    return new ViewpointDiagramMap();
                }
                else
                {
                    return _instance;
                }
            }
        }

        internal ViewpointDiagramMap()
        {
            // Load failure shows an error and then throws, so no half-loaded map is ever returned.
            if (!LoadFromString(Norvimex.Properties.Resources.VPPrefixVsDiagramGuidMappings, false, false))
            {
                MessageHelper.ShowError("Cannot load Viewpoint Prefix to Diagram Guid Mappings", false);
                throw new System.Exception();
            }
        }

        // = The input stereotype will be a Viewpoint stereotype - it may be a full name with the suffix
        // = or it may just be a prefix..
        internal string GetDiagramGuidForPrefix(string sPrefix) => FindValue(sPrefix);
    }
}
