/*
 * A single, lazily created dictionary from element id to EnterpriseFunction. It is filled by
 * walking each function and its Children recursively.
 */
using System;
using System.Collections.Generic;

namespace EnterpriseFunctionCatalog
{
    internal class EnterpriseFunctionRegistry : Dictionary<
      int, EnterpriseFunction>
    {
        private static EnterpriseFunctionRegistry instance = null;

        internal static EnterpriseFunctionRegistry Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EnterpriseFunctionRegistry();
                }
                return instance;
            }
        }

        internal bool AddAllFunctions(EnterpriseFunctionCollection enterpriseFunctions)
        {
            foreach (EnterpriseFunction enterpriseFunction in enterpriseFunctions)
                AddWithChildren(enterpriseFunction);
            return true;
        }

        /// <summary>
        /// A duplicate id makes Add throw. The exception is swallowed, so that function's subtree
        /// is skipped. A failing cast among the children stops the remaining siblings, and the
        /// method always returns true.
        /// </summary>
        internal bool AddWithChildren(EnterpriseFunction enterpriseFunction)
        {
            try
            {
                Add(enterpriseFunction.ElementId, enterpriseFunction);
                foreach (EnterpriseFunction childEnterpriseFunction in enterpriseFunction.Children)
                    AddWithChildren(childEnterpriseFunction);
            }
            catch (Exception)
            {
            }
            return true;
        }
    }
}
