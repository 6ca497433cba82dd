// Stand-in for the host modelling tool's COM interop (namespace EA).
// The project's EAEditionTypes.cs (compiled in here unchanged) carries [TypeIdentifier], which would
// make the enum an embedded interop type that referencing projects cannot use (CS1748). Inside
// namespace EA that attribute name binds to this plain attribute first, so the enum stays an
// ordinary public enum of Interop.EA.

namespace EA
{
    [System.AttributeUsage(System.AttributeTargets.Enum)]
    internal sealed class TypeIdentifierAttribute : System.Attribute
    {
        public TypeIdentifierAttribute(string scope, string identifier) { Scope = scope; Identifier = identifier; }
        public string Scope { get; }
        public string Identifier { get; }
    }
}
