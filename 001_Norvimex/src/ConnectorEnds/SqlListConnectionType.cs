/*
 * An implicit connection type whose three sets, the ends that should exist, the existing ends and
 * the generated ends, each come from a list of SQL statements given to the constructor. The
 * constructor passes every statement through DecryptSqlStatement once and keeps the results in new
 * lists. Each Select_ override then loads every statement of its list into one new collection, so
 * a set is the combined result of its statements. The optional flag goes to the base class and
 * decides whether the ends that should exist are shared with the next connection type.
 */
namespace ConnectorEnds
{
    using System.Collections.Generic;
    using Norvimex.CoreTypeWrappers;
    using Norvimex.ImplicitConnection;

    class SqlListConnectionType : ImplicitConnectionComplexType
    {
        /// <summary>
        /// These hold the processed statements, one list for each set, in the order they were
        /// given.
        /// </summary>
        protected List<string> lSqlStatementsSelectingConnectionEndsThatShouldExist;
        protected List<string> lSqlStatementsSelectingExistingConnectionEnds;
        protected List<string> lSqlStatementsSelectingGeneratedConnectionEnds;

        /// <param name="sGeneratedConnectorAlias">Fill in string.Empty if no alias is wanted</param>
        internal SqlListConnectionType(string sName,string sConnectorStereotype, string sGeneratedConnectorAlias,
            List<string> list_A_OfSqlStatementsSelectingConnectionEndsThatShouldExist,
            List<string> list_B_OfSqlStatementsSelectingExistingConnectionEnds,
            List<string> list_C_OfSqlStatementsSelectingGeneratedConnectionEnds,
            bool bKeepConnectionEndsThatShouldExist = false) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias, bKeepConnectionEndsThatShouldExist)
        {
            // The statements are copied into new lists, so later changes to the caller's lists do
            // not change this instance.
            lSqlStatementsSelectingConnectionEndsThatShouldExist = new List<string>();
            foreach (string sql in list_A_OfSqlStatementsSelectingConnectionEndsThatShouldExist)
            {
                lSqlStatementsSelectingConnectionEndsThatShouldExist.Add(DecryptSqlStatement(sql));
            }

            lSqlStatementsSelectingExistingConnectionEnds = new List<string>();
            foreach (string sql in list_B_OfSqlStatementsSelectingExistingConnectionEnds)
            {
                lSqlStatementsSelectingExistingConnectionEnds.Add(DecryptSqlStatement(sql));
            }

            lSqlStatementsSelectingGeneratedConnectionEnds = new List<string>();
            foreach (string sql in list_C_OfSqlStatementsSelectingGeneratedConnectionEnds)
            {
                lSqlStatementsSelectingGeneratedConnectionEnds.Add(DecryptSqlStatement(sql));
            }
        }

        internal override ConnectorEndCollection Select_A_ConnectionEndsThatShouldExist()
        {
            // All statements load into the same collection. An empty list gives an empty set.
            ConnectorEndCollection dDIDs = new ConnectorEndCollection();
            foreach (string sql in lSqlStatementsSelectingConnectionEndsThatShouldExist)
            {
                dDIDs.LoadFromQuery(sql);
            }
            return dDIDs;
        }

        internal override ConnectorEndCollection Select_B_ExistingConnectionEnds()
        {
            // Existing ends are gathered the same way from their own statement list.
            ConnectorEndCollection dDIDs = new ConnectorEndCollection();
            foreach (string sql in lSqlStatementsSelectingExistingConnectionEnds)
            {
                dDIDs.LoadFromQuery(sql);
            }
            return dDIDs;
        }

        internal override ConnectorEndCollection Select_C_GeneratedConnectionEnds()
        {
            // Generated ends are gathered the same way. These are the ends the base class may
            // delete when they are no longer in the set that should exist.
            ConnectorEndCollection dDIDs = new ConnectorEndCollection();
            foreach (string sql in lSqlStatementsSelectingGeneratedConnectionEnds)
            {
                dDIDs.LoadFromQuery(sql);
            }
            return dDIDs;
        }
    }
}
