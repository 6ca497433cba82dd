using System;
using System.Linq;

namespace Norvimex.LanguageTransformer
{
    /**
    <summary>
    Main program.
    </summary>
    */
    public class Program_LanguageTransformer
    {
        /**
        <summary>
        Command factory. Enables creation of command object and of their derivatives.
        </summary>
        */
        internal static Norvimex.Commands.CommandFactory CommandFactory;

        /**
        <summary>
        Command pipeline. Enables the accumulation of commands prior to their execution.
        </summary>
        */
        internal static Norvimex.Commands.CommandPipeline CommandPipeline;

        /**
        <summary>
        This is the main method, the one that is automatically launched.
        </summary>
        */
        [STAThread] // Required for windowless operations, apparently. Avoids COM exceptions under the 4.x framework when attempting to launch a new process.
        public static int Main(string[] args)
        {
            // The factory is assigned before any usage path runs, because both help branches below
            // call it.
            CommandFactory = Norvimex.Commands.LanguageTransformerCommandFactory.LanguageTransformerCommandFactoryInstance;
            // The pipeline is only used when arguments are given, but it is set up here so every
            // path sees the same static state.
            CommandPipeline = Norvimex.Commands.CommandPipelineForLicensedSoftware.InstanceForLicensedSoftware;

            Console.WriteLine("\r\n" + Norvimex.Menu.ComponentType.GetDisplayName(Norvimex.Menu.ComponentType.ComponentKind.pctLanguageTransformer));
            Console.WriteLine(ConfigKeys.ConfigNames.sCopyrightStringWithHyphen);

            // The licence lookup runs before argument parsing, so even a bare usage request goes
            // through it.
            Norvimex.Menu.LanguageTransformerLicense.Instance.FindMatchingSoftwareLicenseCertificate
            (
                new Norvimex.Menu.ProductComponent
                (
                    new Norvimex.Menu.ComponentType(Norvimex.Menu.ComponentType.ComponentKind.pctLanguageTransformer),
                    new Norvimex.Menu.ProductEdition(Norvimex.Menu.ProductEdition.EditionLevel.edProfessional),
                    new Norvimex.Menu.ProductVersion()
                )
            );

            // With no arguments the program prints general usage and returns the current mode
            // unchanged.
            if (args.Count() == 0)
            {
                /*
                 If no arguments have been passed, we assume that the user is interested in the general program usage.
                */
                CommandFactory.ShowGeneralUsage();
            }
            else if (args.Count() == 1 && args[0] == "?")
            {
                /*
                 If the sole argument is a question mark, we print out more detailed usage.
                */
                CommandFactory.ShowDetailedUsage();
            }
            else
            {
                /*
                 Main execution is handled here.
                */

                try
                {
                    // Execute runs only when AddCommand accepted the arguments; a rejected command
                    // line never reaches execution.
                    if (CommandPipeline.AddCommand(args) && CommandPipeline.Execute())
                    {
                        // The mode is reset to zero only when both adding and executing succeeded,
                        // so the returned exit code reflects success.
                        Norvimex.Settings.ModeConstants.currentMode = 0;
                    }
                }
                catch (Exception e)
                {
                    // Only the message is printed; the exception is swallowed and the exit code
                    // keeps whatever mode was current.
                    Console.WriteLine(e.Message);
                }
                finally
                {
                    /*
                     We make sure that the current repository gets closed, leaving offline mode first.
                    */
                    DiagramConversion.RepositoryManager.IsOfflineMode = false;
                    // Offline mode is cleared just before this call, so closing always runs in
                    // online mode, even after an exception.
                    DiagramConversion.RepositoryManager.CloseCurrentRepository();
                }
            }

            // The process exit code is the current mode, which is zero after a successful run.
            return Norvimex.Settings.ModeConstants.currentMode;
        }
    }
}
