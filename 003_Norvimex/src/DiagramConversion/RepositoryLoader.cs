/*
 * Prepares a source repository before conversion and reports afterwards whether it is ready.
 * EnsureRepositoryOpen stores in the shared isLocalRepository flag whether the path names the
 * local repository, and IsReady reads that flag later, so the two must be called in that order.
 */
using System;
using System.Linq;

namespace DiagramConversion
{
    class RepositoryLoader
    {
        /// <summary>
        /// Static and shared by every caller. It is set only by EnsureRepositoryOpen.
        /// </summary>
        internal static bool isLocalRepository;

        internal static bool EnsureRepositoryOpen (string sSourceRepoPathName, bool bMdgRequiredInRepo, out bool bMdgWasFoundInRepo)
        {
            bMdgWasFoundInRepo = false;
            string sNorvimexMdgRepo = ConfigKeys.ConfigNames.rEnpstUaiOvw;
            // A case-insensitive substring test on the full path name. A match skips the MDG
            // import entirely, and the out flag stays false.
            isLocalRepository = sSourceRepoPathName.ToUpper ().Contains (sNorvimexMdgRepo.ToUpper ());
            if (isLocalRepository)
            {
                return true;
            }

            string sFileNameMdg = Norvimex.Startup.ResourceQuickLinks.ResourceText ();
            bool bSuccess = Norvimex.MDG.MdgRunTime_ForCmdLine.SqlImportNorvimexMdgFromStringIfNecessary (sSourceRepoPathName, sFileNameMdg, bMdgRequiredInRepo, out bMdgWasFoundInRepo);
            if(!bSuccess)
            {
 Norvimex.Logging.Logger.LogError ("Operation could not be executed with that repository:\r\n" + sSourceRepoPathName, false);              
            }
            return bSuccess; 
        }


        internal static bool IsReady()
        {
            // No repository instance, or a local repository, counts as ready. Otherwise the result
            // of RemoveDefaultMdg decides.
            if (RepositoryManager.Instance==null ||  isLocalRepository)
            {
                return true;
            }
            else
            {
return Norvimex.Startup.MdgCommands.RemoveDefaultMdg();
            }
        }


    }
}
