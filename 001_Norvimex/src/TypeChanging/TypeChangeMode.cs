/*
 * Type change modes; Preview is zero, the default when unset.
 */
namespace TypeChanging
{
  enum TypeChangeMode
  {
    Preview,
    ChangeType,
  }
}
