/*
 * Only passes the EA element to the CalculatedValueSet base constructor.
 */
using System.Windows.Forms;

namespace CalculatedTaggedValues
{
    class ElementControl : CalculatedValueSet
    {
        internal ElementControl(EA.Element element)
            : base(element)
        {
        }
    }
}
