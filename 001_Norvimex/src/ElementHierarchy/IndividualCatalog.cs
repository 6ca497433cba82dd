namespace ElementHierarchy
{
    /// <summary>
    /// The LABN_Individual elements of the model.
    /// </summary>
    internal class IndividualCatalog : ElementList
    {
        internal IndividualCatalog(bool bIncludeChildElements)
            : base("LABN_Individual", bIncludeChildElements)
        {
        }

        /// <summary>
        /// Returns null for elements whose stereotype is not LABN_Individual.
        /// </summary>
        internal static Individual FindByElementId(int iElementId)
        {
            EA.Element element = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(iElementId);
            if (element != null && element.Stereotype == "LABN_Individual")
            {
                return new Individual(element);
            }
            return null;
        }

        /// <summary>
        /// The individual whose name is the author name; only the first match is returned.
        /// </summary>
        internal static Individual FindByAuthor(string sAuthor)
        {
            if (string.IsNullOrEmpty(sAuthor) || sAuthor.Trim().Length == 0)
            {
                return null;
            }
            string sql = "select * from t_object where stereotype='LABN_Individual' and name='" + App.DiagramMaintenance.DiagramQueries.EscapeSql(sAuthor.Trim()) + "'";
            EA.Collection elements = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementSet(sql, 2);
            if (elements == null || elements.Count == 0)
            {
                return null;
            }
            return new Individual((EA.Element)elements.GetAt(0));
        }
    }
}
