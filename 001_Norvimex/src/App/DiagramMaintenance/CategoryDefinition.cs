using System.Collections.Generic;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// The elements of a stereotype kept in the packages of their category stereotype.
    /// </summary>
    internal class CategoryDefinition : DiagramConversion.StereotypedPackageScope
    {
        internal CategoryDefinition(string sElmStereotype, string sCatStereotype = null) : base(sElmStereotype, sCatStereotype)
        {
        }

        internal Norvimex.ModelingLanguage.ModelingItemType ItemType { get { return ModelingType; } }

        /// <summary>
        /// The category (package) stereotype.
        /// </summary>
        internal string Stereotype { get { return CategoryStereotype; } }

        internal string PackageStereotype { get { return CategoryStereotype; } }

        internal List<EA.Element> Elements { get { return ScopedElementList; } }
    }
}
