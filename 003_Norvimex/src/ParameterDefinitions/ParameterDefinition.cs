/*
 * Describes one named parameter with a description and whether it is mandatory; MandatoryFlag and
 * OptionalFlag name the true and false values passed as bIsMandatory.
 */
namespace ParameterDefinitions
{
    class ParameterDefinition
    {
        // Mandatory or not, if partial import is allowed or not
        internal const bool MandatoryFlag = true;
        internal const bool OptionalFlag = false; 

        internal string Name;
        internal string Description;
        internal bool IsMandatory = true;

        internal ParameterDefinition(string sName, string sDescription, bool bIsMandatory)
        {
            this.Name = sName;
            this.Description = sDescription;
            this.IsMandatory = bIsMandatory;
        }

    }
}
