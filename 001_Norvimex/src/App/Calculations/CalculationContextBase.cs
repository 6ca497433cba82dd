namespace App.Calculations
{
	using System;

	using EA;

	using Norvimex.Utilities;
	using App.Scopes;

	using System.Security;
    using System.Collections.Generic;
    using Microsoft.CSharp.RuntimeBinder;
    using App.DiagramMaintenance;
    using Utilities;

    internal class CalculationContextBase
    {
        /// <summary>
        /// Static flag shared by every calculation; each RecalculateAll run overwrites it before
        /// any step executes.
        /// </summary>
        internal static bool UpdateByUserInPrototypeElement = false;
    }

    /// <summary>
    /// This class recomputes the marked tagged value of a user selected element in a diagrams and also
    /// recalculates all marked tagged values of it's dependent elements.
    /// </summary>
    internal class CalculationRunner : CalculationContextBase
    {
        /// <summary>
        /// Performs the recalculation of the tagged values.
        /// </summary>
        /// <param name="elmSelectedByUser">
        /// The element selected by a user who has modified a predecessor tagged value
        /// or some object property expression.</param>
        internal static bool RunCalculations(Element elmSelectedByUser)
        {
            try
            {
                var controlledElementPrototypeDictionary = ControlledElementRegistry.Instance;
                // Reloads the configuration on every run so rule edits made since the last run
                // take effect.
                controlledElementPrototypeDictionary.Reset(); // Reload the dictionary.

                if (!controlledElementPrototypeDictionary.TryLoadFromRepository())
                {
                    return false;
                }

                // The wait cursor is only reset to the default on the false path; on success it
                // stays set.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (RecalculateAll(controlledElementPrototypeDictionary, elmSelectedByUser))
                {
                    // Also refresh all open diagrams to account for possible changes to position of symbols.
                    try
                    {
                        RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                    }
                    catch { };

                    return true;
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return false;
            }
            catch (Exception excep)
            {
                MessageHelper.ShowError(excep.Message, false);
            }
            return false;
        }

        /// <summary>
        /// Iterates through all controlled element specified in the controlled element prototype dictionary
        /// and it's tagged value calcultion defintions one by one and completes the calculation to update.
        /// </summary>
        /// <param name="cepd">Controlled element prototype dictionary</param>
        /// <param name="elmSelectedByUser">The element selected by a user who has modified a predecessor tagged value
        /// or some object property expression.</param>
        static bool RecalculateAll(ControlledElementRegistry cepd, Element elmSelectedByUser)
        {
            if (RepositoryHolder.Connection == null)
            {
                return false;
            }

            // True when the user changed a prototype element itself; then only that prototype's
            // rules are run, over all elements in their scope.
            var elementIsExlicitlySelected = cepd.ContainsElement(elmSelectedByUser); // This is a indication that some predessessor to calculation has changed
            // An edited calculation rule element reruns that rule for every element in its scope,
            // even rules that are not referentially transparent.
            var elementIsCalculationDefintion2022 = cepd.IsPeriodicalValueCalculationRule(elmSelectedByUser); // This is a indication that some predessessor to calculation has changed:

            // This is in case of a prototype element being the target element
            var bUpdateByUserInControlledElementPrototype = false;
            // An instance of a controlled stereotype, as opposed to the prototype, gets only its
            // own rules applied directly to it.
            if ( ! elementIsExlicitlySelected && cepd.ContainsStereotype(elmSelectedByUser.Stereotype))
            {
                bUpdateByUserInControlledElementPrototype = true;
            }

            CalculationContextBase.UpdateByUserInPrototypeElement = bUpdateByUserInControlledElementPrototype;

            // Iterate through all configured controlled element prototypes.
            foreach (KeyValuePair<String, ControlledElementPrototype> ctvdd in cepd)
            {
                var ctvdde = ctvdd.Value;

                // There are 2 cases we go threug all controlled elements to fix
                // a) Case where you need to fix the one user selected/altered
                // b) All elements that may be dependent there on.
                if (elementIsExlicitlySelected
                    && ctvdde.PrototypeElement.ElementID != elmSelectedByUser.ElementID )
                {
                    continue;
                }

                foreach (var calculationDefn in ctvdde.ValueCalculationDefinitions )
                {
                    // The only referentially transparent rules may be fixed by a user based on  elementIsPrototype.
                    if ( calculationDefn.IsReferentiallyTransparent || elementIsCalculationDefintion2022) 
                    {
                        if ( bUpdateByUserInControlledElementPrototype 
                            && elmSelectedByUser.Stereotype == ctvdde.PrototypeElement.Stereotype )
                        {
                            CalculationRunner.ApplyStepsToElement(calculationDefn, elmSelectedByUser);
                        }
                        else if (!elementIsCalculationDefintion2022 ||
                            elmSelectedByUser.ElementID == calculationDefn.DefinitionElement.ElementID)
                        {
                            // Without a scope diagram or selection this runs the SQL built from
                            // the rule's notes and enumerates all matching elements.
                            var ctadEl = new ScopeOfProcessingCollection(new ModelingItemType2(ctvdde.PrototypeElement), calculationDefn.DefinitionElement, false);
                            if (ctadEl != null)
                            {
                                foreach (Element elementA in ctadEl)
                                {
                                    // In the remaining case, an ordinary element edit, only the
                                    // edited element itself is recalculated out of the scope.
                                    if (elementIsExlicitlySelected
                                        || elementIsCalculationDefintion2022
                                        || elementA.ElementID == elmSelectedByUser.ElementID)
                                    {
                                        // Do the calculation again.
                                        CalculationRunner.ApplyStepsToElement(calculationDefn, elementA);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        internal static void ApplyStepsToElement(CalculationDefinition ctvdd,  Element element)
        {
            foreach (CalculationStep taggedValCalcOpDefn in ctvdd.Steps)
            {
                taggedValCalcOpDefn.Apply(element); // Side effect on updating dependent calc val in EA model.
                // Re-read after every step so the next step sees values written by the previous
                // one instead of the stale COM object.
                element = RepositoryHolder.Connection.ElementRepository.GetElementByID(element.ElementID);
            }
        }
    }
}
