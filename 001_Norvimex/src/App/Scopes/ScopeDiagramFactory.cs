/*
 * Creates scope diagrams and enumerates the elements that fall within a scope.
 * ScopeOfProcessingCollection draws its elements from one of three sources, chosen in this order:
 * the user's current selection when requested, the scope element's diagram when it has objects, or
 * an SQL query built from the scope element's notes. GetEnumerator loads the chosen source into
 * the collection's fields, and ScopeElementEnumerator and Count read those same fields, so Count
 * is 0 until an enumerator has been requested.
 */
using System;
using System.Linq;
using System.Collections.Generic;


using ClosedXML;
using ClosedXML.Excel;

using EA;

namespace App.Scopes
{
    using Norvimex.Utilities;
    using App.DiagramMaintenance;
    using Utilities;

    internal class ScopeDiagramFactory
	{
		/// <summary>
		/// Names the diagram "Scope of Processing", prefixed by the configured short code when
		/// there is one, so a short code XY gives "XY Scope of Processing".
		/// </summary>
		internal static Diagram CreateScopeDiagram(EA.Element parentElement, bool bRefresh = true)
		{
			// Creates a diagram with the name of the scope the user selected.
			// This diagram supports norvimex::scope of processing
			if (parentElement == null)
			{
				return null;
			}

            var sScopeOfProcessingStandard = "Scope of Processing";
            var ScopeOfProcessingShortCode = DiagramNameBuilder.Instance.GetShortCode(DiagramElementLoader.FindConfigurationValue("Norvimex - Configuration::Scope", "Norvimex"));
			if (!string.IsNullOrEmpty(ScopeOfProcessingShortCode))
			{
				sScopeOfProcessingStandard = ScopeOfProcessingShortCode + " " + sScopeOfProcessingStandard;
			}

			return DiagramElementLoader.CreateDiagram(sScopeOfProcessingStandard, parentElement, "Norvimex - Configuration::Scope", bRefresh);
		}
	}

    [Serializable]
    internal class ScopeException : Exception
    {
        internal ScopeException(string message)
            : base(message)
        {}
    }

    /// <summary>
    /// This class implements a code concept for an IEnumerator<typeparam name="EA.Element" /> over <see cref="ScopeOfProcessingCollection" />
    /// </summary>
    internal class ScopeElementEnumerator : System.Collections.Generic.IEnumerator<EA.Element>
    {
        ScopeOfProcessingCollection collection;

        /// <summary>
        /// Starts at -1 so the first MoveNext reads position 0.
        /// </summary>
        short index;

        EA.Element current;

        internal ScopeElementEnumerator(ScopeOfProcessingCollection someScopeOfProcessingCollection)
        {
            this.collection = someScopeOfProcessingCollection;
            this.index = -1;
            this.current = null;
        }

        public bool MoveNext()
        {
            // The bound comes from the collection's Count, which checks the sources in the same
            // order as the branches below, so the index is checked against the array or collection
            // actually being read.
            if ( this.index +1 < this.collection.Count )
            {
                if ( this.collection.scopeIsSelectedItems )
                {
                    this.current = this.collection.selectedElements[++this.index];
                }
                else if ( this.collection.scopeDiagram != null )
                {
                    this.current = this.collection.scopeElements[++this.index];
                }
                else
                {
                    this.current = this.collection.elementSet.GetAt(++this.index);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the position is rewound; Current keeps the last element until MoveNext runs again,
        /// and the source is not reloaded.
        /// </summary>
        public void Reset()
        {
            // Stayin on the safe side here
            this.index = -1; // One before zero
        }

        public EA.Element Current
        {
            get
            {
                return this.current;
            }
        }

        object System.Collections.IEnumerator.Current { get { return this.Current; } }

        void IDisposable.Dispose() {}
    }

    /// <summary>
    /// This class implements a code concept for a IEnumerable<typeparam name="EA.Element"/> in model.
    /// </summary>
    internal class ScopeOfProcessingCollection : System.Collections.Generic.IEnumerable<EA.Element>
    {
        EA.Repository repository;
        
        internal EA.Element scopeElement;
        internal Norvimex.ModelingLanguage.ModelingItemType itemType;

        internal string query;
		internal EA.Diagram scopeDiagram;

		internal bool scopeIsSelectedItems;

		internal EA.Element[] selectedElements;
		internal EA.Element[] scopeElements;
		internal EA.Collection elementSet;

        /// <summary>
        /// The item type falls back to one derived from the scope element when it carries no
        /// stereotype; the diagram is looked up under the scope diagram type by the scope element's
        /// ID.
        /// </summary>
        internal ScopeOfProcessingCollection(ModelingItemType2 aModelingItemType, EA.Element aScopeDefinitionElement, bool bScopeIsSelectedItems = false)
        {
            this.repository = RepositoryHolder.Connection.ElementRepository;

            this.scopeElement = aScopeDefinitionElement;
            this.scopeIsSelectedItems = bScopeIsSelectedItems;
            this.itemType = aModelingItemType;

            if (string.IsNullOrEmpty(this.itemType.ItemStereotype))
            {
                this.itemType = ModelingItemType2.FromElement(this.scopeElement);
            }

            if ( aScopeDefinitionElement != null )
            {
                // Input is refering to valid scope definition element to use.
                this.scopeDiagram = DiagramQueries.GetFirstDiagram( "Norvimex - Configuration::Scope", aScopeDefinitionElement.ElementID );
                // An empty scope diagram is dropped so that enumeration falls back to the query
                // built below.
                if ( this.scopeDiagram != null && DiagramElementLoader.GetDiagramObjects(this.scopeDiagram).Count == 0 )
                {
                    // Diagram contacts may not always be reliable; Perhaps due to bugs.
                    this.scopeDiagram = null;
                }
            }

            this.LoadQuery(this.itemType);
        }

        /// <summary>
        /// Sets the internal member to a new value for complety reset of the set of elements meeting definition
        /// in the enumeration.
        /// </summary>
        /// <param name="modelingItemType"></param>
        internal bool LoadQuery(Norvimex.ModelingLanguage.ModelingItemType modelingItemType)
        {
            // Rebuilds the SQL from the scope element's notes, or from null notes when there is no
            // scope element, and reports whether a query came back; fields loaded by an earlier
            // GetEnumerator are left as they are.
            string notes = null;
            if ( this.scopeElement != null ) {
                notes = this.scopeElement.Notes;
            }

            this.query = NoteQueryParser.BuildElementQuery(notes, modelingItemType, this.scopeElement, true);

            return this.query != null;
        }

        public System.Collections.Generic.IEnumerator<EA.Element> GetEnumerator()
        {
            // Each call reloads the source into fields shared by every enumerator of this
            // collection, so an enumerator taken earlier sees the new data and count.
            if ( this.scopeIsSelectedItems ) {
                var va = EaIntegration.SelectionHelper.GetElementArray(this.itemType, false);
                this.selectedElements = va;
            } else if ( this.scopeDiagram != null ) {
                this.scopeElements = DiagramElementLoader.GetScopeElements(this.scopeDiagram, this.itemType);
            } else {
                this.elementSet = this.repository.GetElementSet(this.query, 2); // Option 2: the query is an SQL statement
            }

            return new ScopeElementEnumerator(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

        /// <summary>
        /// Reports the size of whatever GetEnumerator last loaded, or 0 when nothing is loaded yet,
        /// not a fresh count from the model.
        /// </summary>
        internal Int32 Count
        {
            get 
				{ 
					if ( this.scopeIsSelectedItems ) {
						if ( this.selectedElements == null ) {
							return 0;
						}
						return this.selectedElements.Length;
					} else if ( this.scopeDiagram != null ) {
						if ( this.scopeElements == null ) {
							return 0;
						}
						return this.scopeElements.Length;
					} else {
						if ( this.elementSet == null ) {
							return 0;
						}
						return this.elementSet.Count;
					}
				}
        }
    }
}
