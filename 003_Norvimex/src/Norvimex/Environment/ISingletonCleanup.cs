/*
 * Defines the Cleanup hook that LanguageTransformerCommandFactory implements to clear its shared
 * instance.
 */
namespace Norvimex.Environment
{
    internal interface ISingletonCleanup
    {
        void Cleanup();
    }
}
