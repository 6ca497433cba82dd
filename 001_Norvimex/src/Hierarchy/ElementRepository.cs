using System.Collections.Generic;

namespace Hierarchy
{
    /// <summary>
    /// A node of a string hierarchy, e.g. element prototypes with their report templates or
    /// charts, shown in two linked list boxes.
    /// </summary>
    internal class ElementRepository
    {
        internal string Value;
        internal List<ElementRepository> Children;

        internal ElementRepository() : this(null, null) { }

        internal ElementRepository(string sValue, List<ElementRepository> children)
        {
            Value = sValue;
            Children = children ?? new List<ElementRepository>();
        }

        internal void Add(ElementRepository child) { Children.Add(child); }

        internal void AddChild(ElementRepository child) { Children.Add(child); }
    }
}
