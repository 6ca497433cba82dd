/*
 * Represents a metamodel element kind by its type and stereotype, and gives it the key
 * "Stereotype,Type". The type and stereotype are either read lazily from an EA element or given as
 * strings. MetamodelElementDictionary keeps one entry per key. It is filled from the repository
 * objects in the metamodel elements package, or from the end kinds of the connectors in a
 * CanonicalConnectorDictionary.
 */
using Norvimex.ModelingLanguage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DiagramConversion;

namespace ConnectorCatalog
{
    internal class MetamodelElement : LanguageMetamodelItem
    {
        private string typeName;
        private string stereotypeName;
        /// <summary>
        /// Null when the object is built from strings; the getters then return the given strings
        /// and never touch it.
        /// </summary>
        internal EA.Element element;

        internal MetamodelElement(EA.Element theElement)
        {
            this.element = theElement;
        }

        internal MetamodelElement(string theType, string theStereotype)
        {
            this.element = null;
            this.typeName = theType;
            this.stereotypeName = theStereotype;
        }

        internal override string TypeString
        {
            get
            {
                // The element is read only once. After that the cached value is returned even if
                // the element changes.
                if (this.typeName == null)
                {
                    this.typeName = this.element.Type;
                }
                return this.typeName;
            }

        }

        internal override string StereotypeString
        {
            get
            {
                if (this.stereotypeName == null)
                {
                    this.stereotypeName = this.element.Stereotype;
                }
                return this.stereotypeName;
            }

        }

        internal override string AsShortCommaDelimitedString()
        {
            if (this.asShortCommaDelimitedString == null)
            {
                // Example: type "Class" with stereotype "Actor" gives the key "Actor,Class". The
                // key is cached and never rebuilt.
                this.asShortCommaDelimitedString = this.StereotypeString + "," + this.TypeString;
            }
            return this.asShortCommaDelimitedString;
        }
    }


    internal class MetamodelElementDictionary : Dictionary<string, MetamodelElement>
    {
        private MetamodelManager2 languageMetamodel;
        internal MetamodelElementDictionary(MetamodelManager2 theLanguageMetamodel)
        {
            languageMetamodel = theLanguageMetamodel;
        }

        internal int AddElementsFromConnectors(ConnectorCatalog.CanonicalConnectorDictionary canonicalConnectorDictionary)
        {
            foreach (KeyValuePair<string, ConnectorLink> kv in canonicalConnectorDictionary)
            {
                // BuildToRecord columns 0 to 3 are read as source type, source stereotype, target
                // type and target stereotype.
                ElementRuleRow aCanonicalConnectorDesc = kv.Value.BuildToRecord();

                string sSourceElementType = aCanonicalConnectorDesc.columns[0];
                string sSourceElementStereotype = aCanonicalConnectorDesc.columns[1];
                string sTargetElementType = aCanonicalConnectorDesc.columns[2];
                string sTargetElementStereotype = aCanonicalConnectorDesc.columns[3];

                MetamodelElement sourceElement = new MetamodelElement(sSourceElementType, sSourceElementStereotype);
                MetamodelElement targetElement = new MetamodelElement(sTargetElementType, sTargetElementStereotype);

                // AddIfMissing keeps the first entry for a kind, so a kind that appears at many
                // connector ends is stored once.
                AddIfMissing(sourceElement);
                AddIfMissing(targetElement);
            }
            return this.Count;
        }


        internal string KeysAsText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, MetamodelElement> kv in this)
            {
                // One key per line, each ending in \r\n, in dictionary enumeration order.
                sb.Append(kv.Key + "\r\n");
            }
            return sb.ToString();
        }

        internal int LoadFromRepository()
        {
            DiagramConversion.RepositoryManager myEA = DiagramConversion.RepositoryManager.Instance;

            // Selects objects in the metamodel elements package that have a stereotype.
            // LNMT_AbstractMME objects and Boundary, Note and Text objects are excluded.
            string strSQLSelectElementsInPackage = "select * from t_object where t_object.Package_ID = "; int iLNMTPackageID = LanguageConfiguration.Instance.MetamodelElementsPackage.PackageID; string strLNMTPackageID = iLNMTPackageID.ToString();
            strSQLSelectElementsInPackage += strLNMTPackageID + " AND NOT Stereotype is null AND NOT stereotype = 'LNMT_AbstractMME' AND NOT Object_Type in ('Boundary', 'Note', 'Text')";

            EA.Collection lstAllConstructs = myEA.Repository.GetElementSet(strSQLSelectElementsInPackage, 2);

            foreach (EA.Element oneElement in lstAllConstructs)
            {
                MetamodelElement canonicalLanguageMetamodelElement = new MetamodelElement(oneElement);
                try {
                    this.AddElement(canonicalLanguageMetamodelElement);
                }
                catch
                {
                    // A duplicate key makes AddElement throw. The error is logged and 0 is
                    // returned, leaving the elements added so far in place.
                    Norvimex.Logging.Logger.LogError("Duplicate metemodel element type: " + oneElement.Stereotype, false);
                    iLNMTPackageID = 0;
                    return iLNMTPackageID;
                }
            }

            // A 0 result can also mean that the package had no matching objects.
            return this.Count;
        }

        /// <summary>
        /// Throws when the key is already present; AddIfMissing checks for that first.
        /// </summary>
        internal void AddElement(MetamodelElement theCanonicalElement)
        {
            this.Add(theCanonicalElement.AsShortCommaDelimitedString(), theCanonicalElement);
        }

        internal void AddIfMissing(MetamodelElement e )
        {
            if (this.ContainsElement(e) == false)
            {
                this.AddElement(e);
            }
        }

        internal bool ContainsElement(MetamodelElement theCanonicalElement)
        {
            return this.ContainsKey(theCanonicalElement.AsShortCommaDelimitedString());
        }

    }
}
