/*
 * Works out which aggregation connection ends should exist by climbing up from known ends through
 * their parents, one level at a time. The constructor decrypts three stored queries. Select_A
 * starts from either a caller-supplied query's ends or a shared dictionary, adds the existing
 * non-generated ends, and repeatedly replaces each end's target with the ids that the parent query
 * returns. Along the way it fills B_ExistingConnectionEnds with the ends for which an aggregation
 * connection already exists. Select_B only returns that dictionary, so it must be called after
 * Select_A.
 */
using System;
using System.Collections.Generic;
using EaProcesses;
using Norvimex.ImplicitConnection;

namespace ImplicitConnectors
{
    internal class ParentProcessingConnectionType : ImplicitConnectionComplexType
    {
        /// <summary>
        /// Placeholder in the parent query, replaced by the element id passed to QueryChildIds.
        /// </summary>
        private const string SqlVariable_ElementID = "#ElementID#";

        private string sqlSelectParents;
        private string sqlSelectGeneratedConnectionEnds;
        private string sqlSelectExistingConnectionEnds;

        /// <summary>
        /// When the optional query is null, SqlSelectConnectionEndsDictionaryForParentProcessing is
        /// left as it is. Select_A then starts from
        /// SHAREDConnectionEndsDictionaryForParentProcessing instead.
        /// </summary>
        internal ParentProcessingConnectionType(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias, string sqlSelectConnectionEndsDictionaryForParentProcessing = null) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias, false)
        {
            sqlSelectExistingConnectionEnds = DecryptSqlStatement(Norvimex.ImplicitConnection.SQL.Queries.ExchangersWithNonGeneratedAggregation);
            sqlSelectParents = DecryptSqlStatement(Norvimex.ImplicitConnection.SQL.Queries.AggregatingExchangerParentsMissing);
            sqlSelectGeneratedConnectionEnds = DecryptSqlStatement(Norvimex.ImplicitConnection.SQL.Queries.AggregatingExchangerParentsWithGenerated);
            if (sqlSelectConnectionEndsDictionaryForParentProcessing != null)
                SqlSelectConnectionEndsDictionaryForParentProcessing = DecryptSqlStatement(sqlSelectConnectionEndsDictionaryForParentProcessing);
        }

        internal override ConnectionEndDictionary Select_A_ConnectionEndsThatShouldExist()
        {
            // B is replaced on every run, so it holds only ends found during this call.
            B_ExistingConnectionEnds = new ConnectionEndDictionary();

            ConnectionEndDictionary ICTypeLvLA_CEND_Buffer = new ConnectionEndDictionary();

            ConnectionEndDictionary connectionEndsDictionary = new ConnectionEndDictionary();

            if (!String.IsNullOrEmpty(SqlSelectConnectionEndsDictionaryForParentProcessing))
                connectionEndsDictionary.AddConnectionEnds_Query(SqlSelectConnectionEndsDictionaryForParentProcessing);
            else
                connectionEndsDictionary = SHAREDConnectionEndsDictionaryForParentProcessing;

            foreach (KeyValuePair<string, ConnectionEnd> pair in LoadExistingEnds())
                connectionEndsDictionary.Add(pair);


            // Each pass maps every end (from, to) to (from, p) for each id p returned for "to".
            // The starting ends themselves are not returned. Example: from (5,10), if 10 yields 20
            // and 20 yields 30, the passes add (5,20) and then (5,30). When 30 yields nothing the
            // dictionary is empty, the loop stops and the result is {(5,20),(5,30)}.
            while (connectionEndsDictionary.Count > 0)
            {

                ConnectionEndDictionary candidateDictionary = GetParentsConnectionEndsThatShouldExist(connectionEndsDictionary);
                if (candidateDictionary.Count > 0)
                {
                    foreach (KeyValuePair<string, ConnectionEnd> pair in candidateDictionary)
                    {
                        ICTypeLvLA_CEND_Buffer.Add(pair);
                    }
                }

                // The next pass works only on the newly found ends, one level higher.
                connectionEndsDictionary = candidateDictionary;

            }

            return ICTypeLvLA_CEND_Buffer;
        }

        /// <summary>
        /// Returns the next-level ends for the given ones, and records in B each new end whose
        /// aggregation connection already exists.
        /// </summary>
        private ConnectionEndDictionary GetParentsConnectionEndsThatShouldExist(ConnectionEndDictionary cedCurrentLevel)
        {
            ConnectionEndDictionary parentsDictionary = new ConnectionEndDictionary();

            try
            {
                foreach (KeyValuePair<string, ConnectionEnd> pair in cedCurrentLevel)
                {
                    ConnectionEnd connectionEnd = pair.Value;
                    int toElementId = connectionEnd.ToElementId;
                    int fromElementId = connectionEnd.FromElementId;

                    // Ids returned for the current target element become the new targets, while
                    // the source element is kept.
                    foreach (int parentId in QueryChildIds(toElementId))
                    {
                        ConnectionEnd parentConnectionEnd = new ConnectionEnd(fromElementId, parentId);
                        string key = parentConnectionEnd.GetKey();
                        parentsDictionary.AddConnectionEnd(key, parentConnectionEnd);

                        // B gets an end only once, and only when
                        // ImplicitEntityAggregationConnectionExists reports true for it.
                        if (!B_ExistingConnectionEnds.ContainsConnectionEnd(parentConnectionEnd) && ImplicitEntityAggregationConnectionExists(parentConnectionEnd))
                        {
                            B_ExistingConnectionEnds.AddConnectionEnd(key, parentConnectionEnd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserMessaging.UserMessage.ShowError("Error evaluating parent connections that should exist\r\n\r\n" + ex.Message, false);
                // After the message is shown, null is returned instead of a partly filled
                // dictionary.
                parentsDictionary = null;
            }

            return parentsDictionary;
        }

        internal override ConnectionEndDictionary Select_B_ExistingConnectionEnds()
        {
            // This is the dictionary built as a side effect of the last Select_A call.
            return B_ExistingConnectionEnds;
        }

        internal override ConnectionEndDictionary Select_C_GeneratedConnectionEnds()
        {
            ConnectionEndDictionary ICTypeLvLA_CEND_B4 = new ConnectionEndDictionary();


            ICTypeLvLA_CEND_B4.AddConnectionEnds_Query(sqlSelectGeneratedConnectionEnds);


            return ICTypeLvLA_CEND_B4;

        }

        internal ConnectionEndDictionary LoadExistingEnds()
        {
            ConnectionEndDictionary ICTypeLvLA_CEND = new ConnectionEndDictionary();
            ICTypeLvLA_CEND.AddConnectionEnds_Query(sqlSelectExistingConnectionEnds);

            return ICTypeLvLA_CEND;
        }

        internal List<int> QueryChildIds(int iChildID)
        {
            // Fills the element id into the parent query and reads the integer Object_ID column
            // from each returned row.
            return SqlQueryRunner.GetIntColumnValues(sqlSelectParents.Replace(SqlVariable_ElementID, iChildID.ToString()), "Object_ID", false);
        }
    }
}
