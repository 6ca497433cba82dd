/*
 * Destinations that generated output can be sent to.
 */
using System;
using int32 = System.Int32;

namespace OutputDestinations
{
    enum OutputTarget
    {
        EASystemOutputTab
        , Email
        , RtfRepositoryDocument
        , RepositoryDocumentNotes
    }
}
