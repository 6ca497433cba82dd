/*
 * Parses one node of a path definition such as "Type=Package; Stereotype=wf-bp" into a name, an
 * element type, a stereotype and diagram settings, then creates that node under a given parent.
 * The constructor fills all fields. CreatePackage acts only when IsPackage is true and
 * CreateElement only when it is false. In the other case, or when creation fails, each returns
 * null, so callers pick the method by IsPackage.
 */
using System;
using EA;
using System.Windows.Forms;
using System.Linq;

namespace DiagramConversion
{
    /// <summary>
    /// The definition of a path node such as for example this one: 
    /// "Model, Type=Package; Stereotype=wf-bp, Type=Package; Stereotype=rxW"
    /// </summary>
    class RepoNodePath
    {
        internal bool IsRoot;

        internal bool IsLeaf;

        internal string Name;

        internal bool IsPackage = true;

        // Values are "Package" and "Element"
        internal string ElementType = "Package";

        internal string Stereotype;

        internal string DiagramName;

        internal string DiagramType;

        internal ElementPath NodeDefinition;

        internal bool HasStereotype;

        /// <summary>
        /// Each ';'-separated detail is either a bare name or a KEY=value pair, with keys matched
        /// case-insensitively. For example, "Type=Package; Stereotype=wf-bp" yields ElementType
        /// "Package", Stereotype "wf-bp", HasStereotype true and IsPackage true, and leaves Name
        /// null.
        /// </summary>
        internal RepoNodePath(ElementPath eaRepoNodePathDefinition, string sRepoNodeDefinitionAsString, bool bIsRoot, bool bIsLeaf)
        {
            NodeDefinition = eaRepoNodePathDefinition;
            IsRoot = bIsRoot;
            IsLeaf = bIsLeaf;
            // Details are separated by ';'
            string[] defDetails = sRepoNodeDefinitionAsString.Trim().Split(new char[] { ';' });
            foreach (string detail in defDetails)
            {
                string detailsTrimmed = detail.Trim();
                // Only the first two parts are read, so a value containing '=' is cut at that
                // sign: "Stereotype=a=b" stores "a".
                string[] nameValues = detailsTrimmed.Split(new char[] { '=' });
                if (nameValues.Count() != 0)
                {
                    if (nameValues.Count() == 1)
                    {
                        // A later bare name replaces an earlier one.
                        Name = nameValues[0].Trim(); // Name (without type) of the node
                    }
                    else
                    {
                        string sName = nameValues[0].Trim().ToUpper();
                        string sValue = nameValues[1].Trim();

                        // A pair with an empty key or value is ignored and leaves IsPackage
                        // unchanged.
                        if ((string.IsNullOrEmpty(sName)) || (string.IsNullOrEmpty(sValue)))
                        {
                        }
                        else
                        {
                            switch (sName)
                            {
                                case "TYPE": // Type of the node: package or element
                                    ElementType = sValue;
                                    break;
                                case "STEREOTYPE":
                                    Stereotype = sValue; // Stereotype of the node
                                    HasStereotype = true;
                                    break;
                                case "DIAGRAMNAME": // Diagram name, Such as "BPMN", "default", etc
                                    DiagramName = sValue;
                                    break;
                                case "DIAGRAMTYPE": // Type of the diagram, such as "BPMN", "Logical", "EL-Ist", etc.
                                    DiagramType = sValue;
                                    break;
                                default:
                                    // Unknown keys are logged but do not stop parsing of the
                                    // remaining details.
                                    Norvimex.Logging.Logger.LogError("Unknown node path parameter: " + detailsTrimmed, false);
                                    break;
                            }

                            // IsPackage is recomputed after every non-empty pair, so it follows
                            // the last Type value; without any Type it stays true because
                            // ElementType defaults to "Package".
                            IsPackage = (ElementType.ToUpper() == "PACKAGE") ? true : false;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// For element nodes, ElementType is passed as the EA element type together with Name and
        /// Stereotype; a null result from the helper is logged and returned.
        /// </summary>
        internal EA.Element CreateElement(EA.Package parentPackage)
        {
            if (!IsPackage) // Not Package
            {
                ConnectorCatalog.StereotypeName bpElementStereotypesc = new ConnectorCatalog.StereotypeName(Stereotype);
                EA.Element element = ElementHelper.AddElementToPackageCore(parentPackage, Name, ElementType, Stereotype, true, null);
                if (element == null)
                {
                    Norvimex.Logging.Logger.LogError("Could not create element '" + (parentPackage != null ? parentPackage.Name : "") + "." + Name, false);
                    return null;
                }

                return element;
            }

            return null;
        }



        /// <summary>
        /// Refuses to create a package under a parent whose own element is locked. When
        /// bReuseExistingPackage is true, an existing child with the same name is returned instead
        /// of a duplicate being added; when it is false, a new child is always added.
        /// </summary>
        internal EA.Package CreatePackage(EA.Package parentPackage, bool bReuseExistingPackage = true)
        {
            if (IsPackage) // Package
            {
                if (parentPackage != null)
                {
                    if (parentPackage.Element != null)
                    {
                        if (parentPackage.Element.Locked)
                        {
                            Norvimex.Logging.Logger.LogError("Cannot create a package in the LOCKED package '" + parentPackage.Name + "'", false);
                            return null;
                        }
                    }
                }

                EA.Package package = PackageHelper.FindChildPackageByName(parentPackage, Name);
                if ((package == null) || (!bReuseExistingPackage))
                {
                    package = PackageHelper.AddChildPackage(parentPackage, Name, "otPackage");
                }

                if (package == null)
                {
                    Norvimex.Logging.Logger.LogError("Could not create package '" + (parentPackage != null ? parentPackage.Name : "") + "." + Name, false);
                    return null;
                }

                // The stereotype is applied by package GUID through the repository of
                // RepositoryManager.Instance, so it is also applied to a reused package.
                if (HasStereotype && !string.IsNullOrEmpty(Stereotype))
                {
                    PackageStereotypeTool.ApplyStereotypeByGuid(RepositoryManager.Instance.Repository, package.PackageGUID, Stereotype, false);
                }

                return package;
            }

            return null;
        }



    }
}
