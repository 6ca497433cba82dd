/*
 * Outcome of checking an element or connector against the metamodel.
 */
namespace MetamodelSupport
{
    enum ValidationResult
    {
        OK
    , ErrorNotFoundInMetamodel
    , ErrorConnectorMustBeUnique
    }
}
