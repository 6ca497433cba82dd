/*
 * Sources to load MDG from; Undefined is the zero default.
 */
namespace Norvimex.ModelingLanguage
{
  public enum EnumLoadMdgFrom
  {
    Undefined,
    Files,
    Repository,
    AddIn,
  }
}
