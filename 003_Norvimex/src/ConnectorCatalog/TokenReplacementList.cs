/*
 * Holds a process-wide list of name/value pairs and substitutes them into statements, replacing
 * each #Name# marker with its value.
 */
using System.Collections.Generic;
using System;
using ConnectorCatalog;

namespace ConnectorCatalog
{
    class TokenReplacement
    {
        internal string Name;
        internal string Value;

        internal TokenReplacement(string sName, string sValue)
        {
            Name = sName;
            Value = sValue;
        }
    }

    class TokenReplacementList : List<TokenReplacement>
    {
        internal static TokenReplacementList sharedInstance;
        /// <summary>
        /// Created on first access; sharedInstance is internal, so other code can also set or clear
        /// it directly.
        /// </summary>
        internal static TokenReplacementList Instance
        {
            get 
            {
                if (sharedInstance != null)
                {
                    return sharedInstance; // singleton
                }
                sharedInstance = new TokenReplacementList();
                return sharedInstance;
            }
        }

        /// <summary>
        /// Applies pairs in list order, so a value containing another #Name# marker can be replaced
        /// by a later pair. Example: Name "Pkg" with Value "12" turns "ID = #Pkg#" into "ID = 12".
        /// Null or empty input is returned unchanged.
        /// </summary>
        internal String ApplyReplacements(string sStatement)
        {
            if (!string.IsNullOrEmpty(sStatement))
            {
                foreach (TokenReplacement eaSP in this)
                {
                    sStatement = sStatement.Replace("#" + eaSP.Name + "#", eaSP.Value);
                }
            }
            return sStatement;
        }
    }
}
