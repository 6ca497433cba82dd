using System.Collections.Generic;

namespace Hierarchy
{
    /// <summary>
    /// Adds nothing to Norvimex.Reporting.TextLines; each constructor hands its input straight to
    /// the matching base constructor.
    /// </summary>
    internal class StringListBase : Norvimex.Reporting.TextLines
    {
        internal StringListBase() { }
        internal StringListBase(string sAllStringLines) : base(sAllStringLines) { }
        internal StringListBase(List<string> listOfStrings) : base(listOfStrings) { }
        internal StringListBase(string[] arrayOfStrings) : base(arrayOfStrings) { }

        internal List<string> GetLines() => ToList();
    }
}
