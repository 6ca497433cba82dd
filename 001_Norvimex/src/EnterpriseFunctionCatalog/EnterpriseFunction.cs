/*
 * An enterprise function element that can list the elements realizing it, meaning the sources of
 * LABN_Realization connectors whose target is this element.
 */
using Norvimex.CoreTypes;
using System.Windows.Forms;

namespace EnterpriseFunctionCatalog
{
    using PritaNia;

    internal class EnterpriseFunction : HierarchyElement
    {
        internal EnterpriseFunction(EA.Element element)
          : base(element)
        {
        }

        internal ElementCollection GetRealizingElements()
        {
            EA.Repository repository = EaProcesses.RepositoryHolder.Connection.ElementRepository;
            // Selects every object that starts a LABN_Realization connector ending at this
            // element's ElementId. The results are wrapped with their children loaded.
            string sqlStatement = string.Format("SELECT * FROM t_object osrc WHERE osrc.Object_ID IN (SELECT Start_Object_ID FROM t_connector WHERE t_Connector.Stereotype='LABN_Realization' AND t_connector.End_Object_ID=" + ElementId.ToString() + ")");
            return new ElementCollection(repository.GetElementSet(sqlStatement, 2), true);
        }
    }
}
