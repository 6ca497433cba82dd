/*
 * Base for validation rules. RunRuleSet selects the elements in scope with the configured SQL
 * query and calls the subclass's ValidateElement on each. It then joins the results and passes
 * them through FilterInvalidItems. Subclasses may override that filter; by default it returns the
 * list unchanged.
 */
using App.DiagramMaintenance;
using EA;
using Norvimex.Validation;
using System;

namespace ConnectorValidation
{
    abstract class ValidationRuleBase
    {
        /// <summary>
        /// Option passed with the query to GetElementSet, named for selecting an element set by SQL
        /// query.
        /// </summary>
        private const int ElementSetFromSqlQuery = 2;

        internal abstract ValidationItemList ValidateElement(Element element, bool bIgnoreTemporaryTraceConnections = false);

        internal ValidationRuleBase()
        {
        }

        /// <summary>
        /// The configured query is resolved through NoteQueryParser before use. Returns null when
        /// the resolved query is empty, when it selects no elements, or when any step throws; the
        /// last two cases also show an error message. An element whose ValidateElement returns null
        /// adds nothing.
        /// </summary>
        internal virtual ValidationItemList RunRuleSet(bool bIgnoreTemporaryTraceConnections)
        {
            Utilities.MessageHelper.ShowInfo("Running validation rule set.", true, false);

            ValidationConfiguration config = ValidationConfiguration.Instance;
            string sql = config.SelectElementsInScope;
            sql = NoteQueryParser.ResolveQuery(sql, null, null, true);

            if (string.IsNullOrEmpty(sql))
            {
                return null;
            }

            try
            {
                Collection elementSetWithImpliedTypeAndSource =
                    RepositoryHolder.Connection.ElementRepository.GetElementSet(
                        sql,
                        ElementSetFromSqlQuery);

                if (elementSetWithImpliedTypeAndSource == null ||
                    elementSetWithImpliedTypeAndSource.Count == 0)
                {
                    Utilities.MessageHelper.ShowError("Select statement does not return any element in scope:\r\n" + config.SelectElementsInScope, false);
                    return null;
                }

                ValidationItemList vResultList = new ValidationItemList();

                foreach (Element aelm in elementSetWithImpliedTypeAndSource)
                {
                    vResultList.AddPotentialyNullOrEmptyRange(
                        ValidateElement(aelm, bIgnoreTemporaryTraceConnections));
                }

                return this.FilterInvalidItems(vResultList);
            }
            catch (Exception zz)
            {
                Utilities.MessageHelper.ShowError(zz.Message, false);
            }

            return null;
        }

        internal virtual ValidationItemList FilterInvalidItems(ValidationItemList invalidItems)
        {
            return invalidItems;
        }
    }
}
