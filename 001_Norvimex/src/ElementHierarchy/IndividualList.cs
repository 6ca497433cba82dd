using System.Collections.Generic;

namespace ElementHierarchy
{
    /// <summary>
    /// Individuals assigned to an element, or chosen as recipients of validation messages.
    /// </summary>
    internal class IndividualList : List<Individual>
    {
        internal void AddIndividuals(IndividualList individuals)
        {
            AddRange(individuals);
        }

        /// <summary>
        /// Adds every individual of the catalog.
        /// </summary>
        internal void AddFromCatalog(IndividualCatalog individuals)
        {
            foreach (Individual individual in individuals)
            {
                Add(individual);
            }
        }
    }
}
