/*
 * A person element whose Email tag is read once, when the object is built.
 */
namespace EnterpriseFunctionCatalog
{
    using EaProcesses;
    using PritaNia;

    internal class Individual : HierarchyElement
    {
        internal string Email;

        internal virtual string DefaultStereotype
        {
            get
            {
                return "LABN_Individual";
            }
        }

        internal Individual(EA.Element element)
          : base(element)
        {
            try
            {
                // If reading the tag throws, the error is ignored and Email stays null.
                Email = ElementPropertyWriter.GetElementTag(element, "Email", false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        internal bool IsFlagged()
        {
            return false;
        }
    }
}
