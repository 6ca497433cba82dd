using System.Collections.Generic;
using Norvimex.ModelingLanguage;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Creates, changes, merges and deletes elements, under the names the add-in uses; an instance
    /// reads the properties of one element.
    /// </summary>
    internal class ElementChangeService : DiagramConversion.ElementHelper
    {
        /// <summary>
        /// Array assignment shares the reference, so a change through either name shows through the
        /// other.
        /// </summary>
        internal static readonly string[] ElementTypeNames = KnownElementTypes;

        internal ElementChangeService(EA.Element anElement) : base(anElement)
        {
        }

        internal static EA.Element AddElement(EA.Package parentPackage, string elementName, string stereotype, bool bCommit = true, string sVersion = null)
        {
            return AddElementToPackage(parentPackage, elementName, stereotype, bCommit, sVersion);
        }

        /// <summary>
        /// Same call as AddElement, with the same defaults.
        /// </summary>
        internal static EA.Element AddElementToModel(EA.Package parentPackage, string elementName, string stereotype, bool bCommit = true, string sVersion = null)
        {
            return AddElementToPackage(parentPackage, elementName, stereotype, bCommit, sVersion);
        }

        /// <summary>
        /// An element parent takes no version; bCommit still defaults to true.
        /// </summary>
        internal static EA.Element AddElementToModel(EA.Element parentElement, string elementName, string stereotype, bool bCommit = true)
        {
            return AddChildElement(parentElement, elementName, stereotype, bCommit);
        }

        /// <summary>
        /// Takes the element type explicitly, unlike the overloads that pass only a stereotype.
        /// </summary>
        internal static EA.Element CreateElement(EA.Package parentPackage, string elementName, string elementType, string elementStereotype, bool bCommit = true, string sVersion = null)
        {
            return AddElementToPackageCore(parentPackage, elementName, elementType, elementStereotype, bCommit, sVersion);
        }

        internal static EA.Element CreateElementFromTemplate(EA.Element templateElement, string sNewElementName, EA.Element parentElement, bool bCloneTaggedValues = true, string sVersion = null)
        {
            return CloneElement(templateElement, sNewElementName, parentElement, bCloneTaggedValues, sVersion);
        }

        /// <summary>
        /// bKeepCurrentElementProperties defaults to true, so the current properties are kept
        /// unless the caller asks otherwise.
        /// </summary>
        internal static bool ChangeElementType(EA.Repository repo, EA.Element element, ModelingItemType toModelingItemType, bool bKeepCurrentElementProperties = true)
        {
            return MoveElementToAnotherKind(repo, element, toModelingItemType, bKeepCurrentElementProperties);
        }

        internal static bool IsElementEditable(EA.Element element)
        {
            return EnsureUnlocked(element);
        }

        internal static void SelectInBrowser(EA.Element element)
        {
            ShowInProjectBrowser(element);
        }

        /// <summary>
        /// Only the named properties are copied from donor to recipient.
        /// </summary>
        internal static bool TransferPropertyValues(EA.Element eDonor, EA.Element eRecipient, List<string> lPropertyNames)
        {
            return CopyProperties(eDonor, eRecipient, lPropertyNames);
        }
    }
}
