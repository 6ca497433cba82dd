/*
 * Provides a lazily created shared command factory that maps automation command names to command
 * classes. The first read of LanguageTransformerCommandFactoryInstance constructs the factory,
 * which registers itself in SingletonRegistry, and then fills its command table. Cleanup clears
 * the shared instance, so the next read builds and registers a fresh factory.
 */
namespace Norvimex.Commands
{
    internal class LanguageTransformerCommandFactory : CommandFactory, Norvimex.Environment.ISingletonCleanup
    {
        internal LanguageTransformerCommandFactory() : base()
        {
            // Each construction registers under the type name, so a rebuild after Cleanup
            // registers again.
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(GetType().Name, this);
        }

        /// <summary>
        /// After this, the next access to LanguageTransformerCommandFactoryInstance creates a new
        /// factory and registers its commands again.
        /// </summary>
        public void Cleanup()
        {
            if (Norvimex.Commands.LanguageTransformerCommandFactory._instance != null)
            {
                Norvimex.Commands.LanguageTransformerCommandFactory._instance = null;
            }
        }

        internal static LanguageTransformerCommandFactory LanguageTransformerCommandFactoryInstance
        {
            get
            {
                // The check-then-create has no lock, so two threads reading at once could each
                // construct a factory.
                if (Norvimex.Commands.LanguageTransformerCommandFactory._instance == null)
                {
                    Norvimex.Commands.LanguageTransformerCommandFactory._instance = new LanguageTransformerCommandFactory();
                    // Runs after construction, so the factory is already in the registry before
                    // its commands are added.
                    Norvimex.Commands.LanguageTransformerCommandFactory._instance.RegisterCommandTypes();
                }
                return (LanguageTransformerCommandFactory)Norvimex.Commands.LanguageTransformerCommandFactory._instance;
            }
        }

        /// <summary>
        /// Binds nine command names to command classes; the names are matched as written, including
        /// the leading underscore on the last one.
        /// </summary>
        internal override void RegisterCommandTypes()
        {

            #region Register command types available for automation

            this.RegisterCommandType<CmdChangeElementType>("ChangeElementType");
            this.RegisterCommandType<CmdChangeConnectorType>("ChangeConnectorType");
            this.RegisterCommandType<CmdChangeDiagramType>("ChangeDiagramType");
            this.RegisterCommandType<CmdChangeDiagramTypesDefinedInCsv>("ChangeDiagramTypesDefinedInCsv");
            this.RegisterCommandType<CmdExitOnError>("ExitOnError");
            this.RegisterCommandType<CmdSet>("Set");
            this.RegisterCommandType<CmdTvRename>("TvRename");
            this.RegisterCommandType<CmdTvDelete>("TvDelete");
            this.RegisterCommandType<CmdSynchronizeStereotypesExtended>("_SynchronizeStereotypesExtended");

            #endregion
        }
    }
}
