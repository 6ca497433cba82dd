namespace ConnectorEnds
{
    using System;
    using System.Collections.Generic;
    using Norvimex.ImplicitConnection;
    using ConnectorEnds2 = App.DiagramMaintenance.ConnectorEnds2;

    /// <summary>
    /// Works out the connector ends that should exist by walking up the element hierarchy from
    /// the aggregating end. Every parent of a connected aggregator becomes a new pair with the same
    /// aggregated element.
    /// </summary>
    class ParentEntityConnectionType : ImplicitConnectionComplexType
    {
        #region fields
        private const string ElementIdVariable = "#ElementID#";
        private string sqlSelectChildObjectIds;
        private string sqlSelectGeneratedConnectionEnds;
        private string sqlSelectParentConnectionEnds;

        #endregion

        #region constructors

        /// <param name="sGeneratedConnectorAlias">The alias with which connectors of type sConnectorStereotype are to be generated</param>
        internal ParentEntityConnectionType(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias, string sqlSelectConnectionEndsDictionaryForParentProcessing = null) :
            base(sName, sConnectorStereotype, sGeneratedConnectorAlias)
        {
            // SqlQueryResources is the resource file that holds all sql statements, implicit connection specific 
            sqlSelectParentConnectionEnds = DecryptSqlStatement(SqlQueryResources.Queries.EntityExchangersWithNonGeneratedAggregation);
            sqlSelectChildObjectIds = DecryptSqlStatement(SqlQueryResources.Queries.AggregatingExchangerParentsMissingAggregation);
            sqlSelectGeneratedConnectionEnds = DecryptSqlStatement(SqlQueryResources.Queries.AggregatingExchangerParentsWithGeneratedAggregation);
            if (sqlSelectConnectionEndsDictionaryForParentProcessing != null)
            {
                SqlSelectConnectionEndsDictionaryForParentProcessing = DecryptSqlStatement(sqlSelectConnectionEndsDictionaryForParentProcessing);
            }
        }

        #endregion

        #region override abstract methods of ImplicitConnectionComplexType

        /// <summary>
        /// Based on the EA element ID of a parent,
        /// select those that have children whom should be connected with a connector
        /// </summary>
        internal override ConnectorEndCollection Select_A_ConnectionEndsThatShouldExist()
        {
            // Reset on every selection, so existing ends found during the walk below are the only
            // ones reported by Select_B_ExistingConnectionEnds.
            B_ExistingConnectionEnds = new ConnectorEndCollection();
            ConnectorEndCollection dictConnectionToBeEvaluated = new ConnectorEndCollection();
            ConnectorEndCollection dictConnectionToBeEvaluatedNextRound = new ConnectorEndCollection();

            // A query given to the constructor takes precedence over the shared dictionary that an
            // earlier connection type left behind.
            if (!string.IsNullOrEmpty(SqlSelectConnectionEndsDictionaryForParentProcessing))
            {
                dictConnectionToBeEvaluatedNextRound.LoadFromQuery(SqlSelectConnectionEndsDictionaryForParentProcessing);
            }
            else
            {
                // This is the shared collection itself, so the TryAddPair calls below also add to
                // it.
                dictConnectionToBeEvaluatedNextRound = SHAREDConnectionEndsDictionaryForParentProcessing;
            }

            // TryAddPair skips keys that are already present, so a parent end that is also in the
            // seed set is evaluated only once.
            foreach (KeyValuePair<string, ConnectorEnds2> parentConnectionEnd in ParentConnectionEnds())
            {
                dictConnectionToBeEvaluatedNextRound.TryAddPair(parentConnectionEnd);
            }

            // Breadth-first walk: each round replaces the current level with the children found
            // one level below it. The seed level itself is never added to the result, only its
            // descendants.
            ConnectorEndCollection dictChildrenToBeEvaluatedRecursively = dictConnectionToBeEvaluatedNextRound;
            while (dictChildrenToBeEvaluatedRecursively.Count > 0)
            {
                // If a query fails, SelectNextLevelConnectionEnds returns null, and reading Count
                // on the next line then throws out of this method.
                ConnectorEndCollection nextLevel = this.SelectNextLevelConnectionEnds(dictChildrenToBeEvaluatedRecursively);
                if (nextLevel.Count > 0)
                {
                    foreach (KeyValuePair<string, ConnectorEnds2> nextConnectionEnd in nextLevel)
                        dictConnectionToBeEvaluated.TryAddPair(nextConnectionEnd);
                }

                dictChildrenToBeEvaluatedRecursively = nextLevel;
            }

            return dictConnectionToBeEvaluated;
        }

        /// <summary>
        /// Maps each (aggregated, aggregator) pair to (aggregated, parent of the aggregator), one
        /// pair for each parent object returned for the aggregator. Along the way it records which
        /// of the new pairs already have an implicit aggregation, so that B is filled as a side
        /// effect.
        /// </summary>
        private ConnectorEndCollection SelectNextLevelConnectionEnds(ConnectorEndCollection cedCurrentLevel)
        {
            ConnectorEndCollection nextSelectionIds = new ConnectorEndCollection();

            try
            {
                foreach (KeyValuePair<string, ConnectorEnds2> kvp in cedCurrentLevel)
                { 

                    ConnectorEnds2 twoIdsDefiningRelationship = kvp.Value;

                    int iChildID = twoIdsDefiningRelationship.ChildElementId;
                    int iParentID = twoIdsDefiningRelationship.ParentElementId;

                    foreach (int newChildID in GetChildObjectIds(iChildID))
                    {
                        // The first end is kept and only the second moves one level up. For
                        // example, (10, 20) with parent object 21 of element 20 gives (10, 21).
                        ConnectorEnds2 newTwoIdsDefiningRelationship = new ConnectorEnds2(iParentID, newChildID);
                        string sConcatenatedElementID = newTwoIdsDefiningRelationship.GetConcatenatedElementIds();
                        nextSelectionIds.TryAddEnd(sConcatenatedElementID, newTwoIdsDefiningRelationship);

                        // The ContainsEnd test comes first, so the check for an existing
                        // aggregation is skipped for pairs already recorded.
                        if ((!B_ExistingConnectionEnds.ContainsEnd(newTwoIdsDefiningRelationship)) && ImplicitEntityAggregationConnectionExists(newTwoIdsDefiningRelationship))
                        {
                            B_ExistingConnectionEnds.TryAddEnd(sConcatenatedElementID, newTwoIdsDefiningRelationship);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Utilities.MessageHelper.ShowError("Error evaluating parent connections that should exist\r\n\r\n" + ee.Message, false);
                nextSelectionIds = null;
            }

            return nextSelectionIds;
        }

        /// <summary>
        /// Only meaningful after Select_A_ConnectionEndsThatShouldExist has run, because that
        /// method builds this collection.
        /// </summary>
        internal override ConnectorEndCollection Select_B_ExistingConnectionEnds()
        {
            return B_ExistingConnectionEnds;
        }

        internal override ConnectorEndCollection Select_C_GeneratedConnectionEnds()
        {
            ConnectorEndCollection dIDs = new ConnectorEndCollection();
            dIDs.LoadFromQuery(sqlSelectGeneratedConnectionEnds);
            return dIDs;
        }
        #endregion

        #region non abstract

        internal ConnectorEndCollection ParentConnectionEnds()
        {
            ConnectorEndCollection dIDs = new ConnectorEndCollection();
            dIDs.LoadFromQuery(sqlSelectParentConnectionEnds);
            return dIDs;
        }

        internal List<int> GetChildObjectIds(int iChildID)
        {
            // The element ID is substituted as text into the query before it is run.
            return App.DiagramMaintenance.NoteQueryParser.SelectIntegerColumn(sqlSelectChildObjectIds.Replace(ElementIdVariable, iChildID.ToString()), "Object_ID", false);
        }

        #endregion
    }
}
