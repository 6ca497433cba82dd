/*
 * Declares a single parameterless Cleanup method for implementers to provide.
 */
using System;

namespace Norvimex.Environment
{
  interface ISingletonCleanup
  {
    void Cleanup();
  }
}
