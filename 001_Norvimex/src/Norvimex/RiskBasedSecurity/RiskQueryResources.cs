namespace Norvimex.RiskBasedSecurity
{
    /// <summary>
    /// SQL of the implicit information security requirements (ISR). An ISR is a tagged value whose
    /// name starts with "ISR" (e.g. "ISR Confidentiality"); the implicit value derived for an
    /// element is written as "Implicit " + that name, so the values set by hand stay untouched.
    /// Entities take the highest value of the information domains they are aggregated or owned
    /// by; exchangers (the other elements aggregating or owning entities) take the highest value
    /// of those entities. Each pair is a statement that removes the implicit values no longer
    /// derived, and a query listing ElementName, Object_ID, PropName and PropValue of the values
    /// to set, ordered by element.
    /// </summary>
    internal static class RiskQueryResources
    {
        internal static class Queries
        {
            private const string EntityValues =
                " FROM t_object e, t_connector g, t_object dm, t_objectproperties v"
                + " WHERE e.Stereotype = 'LABN_Entity' AND g.Start_Object_ID = e.Object_ID AND g.End_Object_ID = dm.Object_ID"
                + " AND g.Stereotype IN ('LABN_Aggregation', 'LABN_Ownership') AND dm.Stereotype = 'LABN_InformationDomain'"
                + " AND v.Object_ID = dm.Object_ID AND v.Property LIKE 'ISR%' AND LENGTH(v.Value) > 0"
                + " GROUP BY e.Object_ID, e.Name, v.Property";

            private const string ExchangerValues =
                " FROM t_object x, t_connector g, t_object e, t_objectproperties v"
                + " WHERE g.End_Object_ID = x.Object_ID AND g.Start_Object_ID = e.Object_ID"
                + " AND g.Stereotype IN ('LABN_Aggregation', 'LABN_Ownership') AND e.Stereotype = 'LABN_Entity'"
                + " AND x.Stereotype NOT IN ('LABN_Entity', 'LABN_InformationDomain')"
                + " AND v.Object_ID = e.Object_ID AND (v.Property LIKE 'ISR%' OR v.Property LIKE 'Implicit ISR%')"
                + " AND LENGTH(v.Value) > 0"
                + " GROUP BY x.Object_ID, x.Name, REPLACE(v.Property, 'Implicit ', '')";

            private const string ExistingImplicitValues =
                "SELECT Object_ID || '|' || Property || '|' || COALESCE(Value, '') FROM t_objectproperties WHERE Property LIKE 'Implicit ISR%'";

            internal const string EntityRiskSourceQuery =
                "DELETE FROM t_objectproperties WHERE Property LIKE 'Implicit ISR%'"
                + " AND Object_ID IN (SELECT Object_ID FROM t_object WHERE Stereotype = 'LABN_Entity')"
                + " AND Object_ID || '|' || Property || '|' || COALESCE(Value, '') NOT IN"
                + " (SELECT e.Object_ID || '|Implicit ' || v.Property || '|' || MAX(v.Value)" + EntityValues + ")";

            internal const string EntityRiskUpdateQuery =
                "SELECT e.Name AS ElementName, e.Object_ID AS Object_ID, 'Implicit ' || v.Property AS PropName, MAX(v.Value) AS PropValue"
                + EntityValues
                + " HAVING e.Object_ID || '|Implicit ' || v.Property || '|' || MAX(v.Value) NOT IN (" + ExistingImplicitValues + ")"
                + " ORDER BY e.Object_ID";

            internal const string ExchangerRiskSourceQuery =
                "DELETE FROM t_objectproperties WHERE Property LIKE 'Implicit ISR%'"
                + " AND Object_ID IN (SELECT Object_ID FROM t_object WHERE Stereotype NOT IN ('LABN_Entity', 'LABN_InformationDomain'))"
                + " AND Object_ID || '|' || Property || '|' || COALESCE(Value, '') NOT IN"
                + " (SELECT x.Object_ID || '|Implicit ' || REPLACE(v.Property, 'Implicit ', '') || '|' || MAX(v.Value)" + ExchangerValues + ")";

            internal const string ExchangerRiskUpdateQuery =
                "SELECT x.Name AS ElementName, x.Object_ID AS Object_ID, 'Implicit ' || REPLACE(v.Property, 'Implicit ', '') AS PropName, MAX(v.Value) AS PropValue"
                + ExchangerValues
                + " HAVING x.Object_ID || '|Implicit ' || REPLACE(v.Property, 'Implicit ', '') || '|' || MAX(v.Value) NOT IN (" + ExistingImplicitValues + ")"
                + " ORDER BY x.Object_ID";
        }
    }
}
