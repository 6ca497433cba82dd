/*
 * Declares load sources for MDG content; Undefined is zero and so the default value.
 */
namespace Norvimex.ModelingLanguage
{
    public enum EnumLoadMdgFrom
    {
        Undefined,
        Files,
        Repository,
        AddIn
    }
}
