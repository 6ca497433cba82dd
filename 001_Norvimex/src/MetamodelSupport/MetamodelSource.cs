/*
 * Where metamodel elements come from, including an undefined-package case.
 */
namespace MetamodelSupport
{
    enum MetamodelSource
    {
        CustomizedStandard,
        UserDefined,
        UndefinedMetamodelELementsPackage
    }
}
