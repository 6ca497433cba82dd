/*
 * Connection type whose three sets of ends each come from a list of SQL statements. The sets are
 * the ends that should exist (A), the existing ends (B) and the generated ends (C). The
 * constructor decrypts each statement once into its own list, keeping the order. Each Select
 * method then runs its list in that order into one new dictionary per call, so the result reflects
 * the model at the time of the call.
 */
using System.Collections.Generic;
using Norvimex.ImplicitConnection;

namespace ImplicitConnectors
{
    class SqlListConnectionType : ImplicitConnectionComplexType
    {
        protected List<string> lSqlStatementsSelectingConnectionEndsThatShouldExist;
        protected List<string> lSqlStatementsSelectingExistingConnectionEnds;
        protected List<string> lSqlStatementsSelectingGeneratedConnectionEnds;




        /// <summary>
        /// All three lists must be non-null, since each is enumerated. An empty list yields a set
        /// with no ends.
        /// </summary>
        internal SqlListConnectionType(string sName,
                                                 string sConnectorStereotype,
                                                 string sGeneratedConnectorAlias,
                                                 List<string> list_A_OfSqlStatementsSelectingConnectionEndsThatShouldExist,
                                                 List<string> list_B_OfSqlStatementsSelectingExistingConnectionEnds,
                                                 List<string> list_C_OfSqlStatementsSelectingGeneratedConnectionEnds,
                                                 bool bKeepConnectionEndsThatShouldExist = false) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias, bKeepConnectionEndsThatShouldExist)
        {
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

        internal override ConnectionEndDictionary Select_A_ConnectionEndsThatShouldExist()
        {
            ConnectionEndDictionary ICTypeLvLA_CEND_B4 = new ConnectionEndDictionary();

            // Every query adds into the same dictionary, so the set is the combined result of all
            // statements in the list.
            foreach (string sql in lSqlStatementsSelectingConnectionEndsThatShouldExist)
            {
                ICTypeLvLA_CEND_B4.AddConnectionEnds_Query(sql);
            }

            return ICTypeLvLA_CEND_B4;

        }
        internal override ConnectionEndDictionary Select_B_ExistingConnectionEnds()
        {
            ConnectionEndDictionary ICTypeLvLA_CEND_B4 = new ConnectionEndDictionary();

            // Built the same way as set A, from the existing-ends statements.
            foreach (string sql in lSqlStatementsSelectingExistingConnectionEnds)
            {
                ICTypeLvLA_CEND_B4.AddConnectionEnds_Query(sql);
            }

            return ICTypeLvLA_CEND_B4;

        }

        internal override ConnectionEndDictionary Select_C_GeneratedConnectionEnds()
        {
            ConnectionEndDictionary ICTypeLvLA_CEND_B4 = new ConnectionEndDictionary();

            // Built the same way, from the generated-ends statements.
            foreach (string sql in lSqlStatementsSelectingGeneratedConnectionEnds)
            {
                ICTypeLvLA_CEND_B4.AddConnectionEnds_Query(sql);
            }

            return ICTypeLvLA_CEND_B4;
            
        }
    }
}
