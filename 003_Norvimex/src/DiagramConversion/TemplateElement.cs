/*
 * Wraps one template element together with the tagged values it carries, so those tag names can be
 * copied onto other elements and the element can be found in, or given, a diagram. The constructor
 * loads the tagged values at once, dropping those named in the MDG profile document's tag list for
 * the element's stereotype unless asked to keep them. FindDiagram and CreateDiagram both work
 * inside the target package of the TemplatePackageManager singleton, so both depend on GetInstance
 * returning a manager.
 */
using System;
using System.Collections.Generic;

namespace DiagramConversion
{
    internal class TemplateElement
    {
        
        internal EA.Element Element;
        internal List<TaggedValueEntry> TaggedValues;

        internal TemplateElement(EA.Element anElement, bool bIncludeMdgTaggedValues = false)
        {
            Element = anElement;
            LoadTaggedValues(bIncludeMdgTaggedValues);
        }

        /// <summary>
        /// Returns false only when the element exposes no tagged-value collection; TaggedValues is
        /// then an empty list rather than null, so HasTaggedValue and ApplyTaggedValues can still
        /// iterate it.
        /// </summary>
        private bool LoadTaggedValues(bool bIncludeMdgTaggedValues = false)
        {
            TaggedValues = new List<TaggedValueEntry>();
            List<string> actsExcludedTvs = null; // ignore these EA default ones
            // Without a profile document instance actsExcludedTvs stays null, and every tagged
            // value is kept.
            if (Norvimex.Startup.MdgProfileDocument.Instance != null) actsExcludedTvs = Norvimex.Startup.MdgProfileDocument.Instance.GetStereotypeTags(Element.Stereotype);

            EA.Collection tvs = Element.TaggedValues;
            if (tvs == null) return false;

            foreach (EA.TaggedValue etv in tvs)
            {
                // Example: the profile lists tags A and B for the stereotype and the element
                // carries A and C; only C is kept, unless bIncludeMdgTaggedValues is true, in
                // which case both are kept.
                if (bIncludeMdgTaggedValues || actsExcludedTvs == null || !actsExcludedTvs.Contains(etv.Name))
                {
                    TaggedValueEntry elatv = new TaggedValueEntry(etv);
                    TaggedValues.Add(elatv);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first diagram of the template package that holds a diagram object for this
        /// element. GetInstance(true) may create the template package as a side effect.
        /// </summary>
        internal EA.Diagram FindDiagram()
        {

            TemplatePackageManager templateManager = TemplatePackageManager.GetInstance(true);
            if (templateManager == null) return null;

            if (templateManager.TargetPackage != null)
            {
                foreach (EA.Diagram otherDiag in templateManager.TargetPackage.Diagrams)
                {
                    if (DiagramHelper.FindDiagramObjectForElement(Element, otherDiag) != null)
                        return otherDiag;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on each call, so changing the result does not alter TaggedValues.
        /// </summary>
        internal List<string> TaggedValueNames
        {
            get
            {
                if (TaggedValues == null) return null;
                List<string> names = new List<string>();
                foreach (TaggedValueEntry elatv in TaggedValues)
                    names.Add(elatv.Name);
                return names;
            }
        }

        internal bool HasTaggedValue(string sTagName)
        {
            foreach (TaggedValueEntry elatv in TaggedValues)
                if (elatv.Name == sTagName) return true;
            return false;
        }

        /// <summary>
        /// The new diagram is named after the element but does not contain it yet;
        /// GetOrCreateTemplateElement adds the diagram object afterwards.
        /// </summary>
        internal EA.Diagram CreateDiagram ()
        {
            TemplatePackageManager templateManager = TemplatePackageManager.GetInstance(true);
            if (templateManager == null) return null  ; 

            EA.Package templatePackage = templateManager.TargetPackage;

            if (templatePackage != null)
            {

               EA.Diagram newDiag = templatePackage.Diagrams.AddNew(Element.Name, "Norvimex - Common::Free Text");
                newDiag.Update();

                // Refresh and reload run after Update has saved the new diagram.
                templatePackage.Element.Refresh();
                RepositoryManager.Instance.Repository.ReloadPackage(templatePackage.PackageID);
                
                return newDiag;
            }
            return null;
        }

        /// <summary>
        /// Only each tag's name and protected flag are passed, not its value.
        /// </summary>
        internal bool ApplyTaggedValues(EA.Element element)
        {
            if (element == null) return false;

            foreach (TaggedValueEntry elatv in TaggedValues)
            {
                TagProperty.InsertTagIfMissing(element, elatv.Name, elatv.IsProtected);
            }
            return true;
        }
    }
}
