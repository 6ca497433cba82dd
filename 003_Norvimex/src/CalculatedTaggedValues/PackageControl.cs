/*
 * Only passes the EA element to the CalculatedValueSet base constructor.
 */
using System.Windows.Forms;

namespace CalculatedTaggedValues
{
    class PackageControl : CalculatedValueSet
    {
        internal PackageControl(EA.Element element)
            : base(element)
        {
        }
    }
}
