/*
 * Which end of a connector, source or target, is meant.
 */
using System;
using int32 = System.Int32;

namespace MetamodelSupport
{
    enum ConnectorEnd
    {
        Source
        , Target
    }
}
