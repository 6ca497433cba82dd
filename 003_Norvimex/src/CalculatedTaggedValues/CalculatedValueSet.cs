/*
 * Turns one calculation-rule element into a set of calculated tagged values keyed by attribute
 * name. The constructor records the element and strips an operation prefix from its name.
 * MatchPrototype resolves the element's Notes as a selection query against a prototype.
 * LoadAttributes builds one CalculatedTaggedValue per usable attribute and reads the missing-value
 * policy, and it must run before ApplyToElement, which otherwise evaluates an empty set.
 */
using EA;
using System.Collections.Generic;
using DiagramConversion;
using Norvimex.Reporting;
using MissingValueAction = Norvimex.Reporting.DateTimeSeries.MissingValueAction;
using ConnectorCatalog;

namespace CalculatedTaggedValues
{
    /// <summary>
    /// Each entry is held twice: in the dictionary under its attribute name, and in
    /// CalculatedValues in load order.
    /// </summary>
    class CalculatedValueSet : Dictionary<string, CalculatedTaggedValue>
    {
        internal string ElementName = null;
        internal string PrototypeMatch = null;
        internal EA.Element Element = null;
        internal List<CalculatedTaggedValue> CalculatedValues = new List<CalculatedTaggedValue>();
        /// <summary>
        /// Stays at the enum's default value unless the TimeSeries_OnMissingValue tag holds one of
        /// the three recognised texts.
        /// </summary>
        internal MissingValueAction OnMissingValue;
        /// <summary>
        /// Cleared when the element name carried an operation prefix, so callers can tell a
        /// stripped name from a plain one.
        /// </summary>
        internal bool IsPlainName = true;

        internal CalculatedValueSet(EA.Element element)
        {
            Element = element;
            ElementName = Element.Name;

            if (NorvimexConstants.IsOperationComment(ElementName))
            {
                IsPlainName = false;
                // if starts with ON[TIMESTAMP] or SINCE[TIMESTAMP]
                ElementName = NorvimexConstants.StripOperationPrefix(ElementName);
            }
        }
        internal bool MatchPrototype(EA.Element elementPrototype)
        {
            // Extract Query
            string aQz = Element.Notes;
            // Resolve self-references if any
            PrototypeMatch = SqlHelper.ResolveSelectionQuery(aQz, new ElementItemType(elementPrototype), Element, true);
            // PrototypeMatch keeps the resolved text for later use; a null resolution means the
            // rule does not apply to this prototype.
            if (PrototypeMatch != null)
                return true;
            else
                return false;
        }
        internal bool LoadAttributes()
        {
            // Go over Element attributes
            foreach (EA.Attribute attribParent in Element.Attributes)
            {
                string funcName = TextHelper.ToCleanText(attribParent.Notes);
                CalculatedTaggedValue localCallingTaggedValueDef = null;

                // Attributes with no notes, or with the (CUSTOM) marker, go to the factory, which
                // may return null; such attributes are then skipped.
                if ((funcName == null) || (funcName == "") || (funcName == "(CUSTOM)"))
                {
                    localCallingTaggedValueDef = CalculatedTaggedValueFactory.CreateForTag(this, attribParent.Name); // Custom Intervals for example

                }
                else
                {
                    localCallingTaggedValueDef = new CalculatedTaggedValue(this, attribParent.Name, funcName);
                }
                
                if (localCallingTaggedValueDef != null)
                {  
                    // Attribute names must be unique per element: Dictionary.Add throws
                    // ArgumentException on a repeated key, and nothing here catches it.
                    this.Add(attribParent.Name, localCallingTaggedValueDef);
                    CalculatedValues.Add(localCallingTaggedValueDef);
                }
            }

            // Setup behaviour when a time series calculation returns an empty value
            try
            {
                string sOnMissingValue = TagProperty.GetTagString(Element, "TimeSeries_OnMissingValue", false);
                if (!string.IsNullOrEmpty(sOnMissingValue))
                {
                    // Any other text leaves OnMissingValue unchanged; matching is exact and
                    // case-sensitive.
                    switch (sOnMissingValue)
                    {
                        case "Discard This Date/Time For This Element":
                            OnMissingValue = MissingValueAction.DiscardThisDateTimeForThisElement;
                            break;
                        case "Discard This Date/Time For All Elements":
                            OnMissingValue = MissingValueAction.DiscardThisDateTimeForAllElements;
                            break;
                        case "Discard All Dates/Times For This Element":
                            OnMissingValue = MissingValueAction.DiscardAllDatesTimesForThisElement;
                            break;
                    }
                }
            } catch(System.Exception)
            {
                // Ignore if property is not available
            }

            // Always returns true, so a caller's check on it keeps every set that got this far.
            return true;
        }

        internal bool ApplyToElement(EA.Element element)
        {
            if (element == null)
                return false;

            // Walks the dictionary rather than CalculatedValues, evaluating each stored entry on
            // the target and skipping null ones.
            foreach (KeyValuePair<string, CalculatedTaggedValue> kvp in this)
            {
                CalculatedTaggedValue localCallingTaggedValueDef = kvp.Value;
                if (localCallingTaggedValueDef != null) localCallingTaggedValueDef.EvaluateAndStore(element);
            }

            return true;
        }
    }

    static class CalculatedTaggedValueFactory
    {
        internal static CalculatedTaggedValue CreateForTag(CalculatedValueSet parentCtvd, string aTagName)
        {
            // Only this exact, case-sensitive tag name yields a custom value; any other name
            // returns null and the attribute is dropped.
            if (aTagName == "MyCalculatedTag")
                return new CustomTaggedValue(parentCtvd, aTagName);
            else
                return null;
        }
    }
}
