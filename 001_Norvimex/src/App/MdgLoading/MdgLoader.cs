/*
 * Chooses where the modeling-language MDG comes from, based on the add-in settings, and loads it
 * into the metamodel manager. InitializeMdg runs first and stores the chosen path and XML in the
 * static MdgPath and MdgData fields. It takes them from a repository resource, from located files,
 * or from the built-in default, which connection rules may rewrite. OpenMdgOnFile later reads
 * those fields, may swap the XML for customizations stored in the repository, and passes it to the
 * metamodel manager. EnsureMdgInRepository separately checks that an MDG is present and can offer
 * to import the default one.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
#nullable disable
namespace App.MdgLoading;

internal class MdgLoader
{
  /// <summary>
  /// These fields are shared by all instances and calls. InitializeMdg fills them and OpenMdgOnFile
  /// reads them, so OpenMdgOnFile only sees a path once InitializeMdg has run.
  /// </summary>
  internal static string MdgPath;
  internal static string MdgData;

  /// <summary>
  /// Returns the chosen MDG path, or null in repository-MDG mode during add-in initialization.
  /// Settings are checked in this order: repository MDG, then files, then the built-in default.
  /// </summary>
  internal string InitializeMdg(bool bIsCalledByAddIn_OnInitializeAddIn)
  {
    string connectionStringParam = (string) null;
    string fileName = (string) null;
    bool flag1 = false;
    if (SettingsStorage.AddInSettings.Instance.UseRepositoryMdg)
    {
      // In repository-MDG mode nothing is resolved during add-in initialization; the lookup
      // happens on a later call.
      if (bIsCalledByAddIn_OnInitializeAddIn)
        return (string) null;
      MdgLoader.MdgPath = ResourceLookup.GetMdgPath("NORVIMEX");
      if (!string.IsNullOrEmpty(MdgLoader.MdgPath))
      {
        ExportContext.Current = new ExportContext(MdgLoader.MdgPath);
        MdgLoader.MdgData = ExportContext.Current.MdgXml;
      }
      return MdgLoader.MdgPath;
    }
    string elementGuid = RepositoryInfo.GetDefaultMdgPath();
    if (SettingsStorage.AddInSettings.Instance.UseMdgFiles)
    {
      ConnectionLocator.Instance.Locate(out connectionStringParam, out fileName);
      ExportContext connector = ExportContext.CreateFromFiles(connectionStringParam, elementGuid, fileName);
      // Current is assigned even when CreateFromFiles returns null, so a failed file lookup leaves
      // no context until the fallback below sets one.
      ExportContext.Current = connector;
      if (!object.ReferenceEquals((object) connector, (object) null))
      {
        MdgLoader.MdgPath = connector.OutputPath.ToString();
        MdgLoader.MdgData = connector.MdgXml;
        SettingsStorage.ModelingLanguageSettings.MdgSource = SettingsStorage.ModelingLanguageSettings.MdgSourceKind.Files;
        if (!bIsCalledByAddIn_OnInitializeAddIn)
          UserMessaging.MessageLog.WriteInfo("- Loading MDG and connection validation rules from files", true, false);
      }
      else
      {
        // Marks the file lookup as failed so that the built-in default branch below also runs.
        flag1 = true;
        UserMessaging.MessageLog.WriteWarning(Messages.Texts.MdgFilesNotFound);
      }
    }
    // This branch runs when file mode is off or its lookup failed. For example, UseMdgFiles true
    // with a null connector gives false | true, so the default is used.
    if (!SettingsStorage.AddInSettings.Instance.UseMdgFiles | flag1)
    {
      MdgLoader.MdgPath = elementGuid;
      ExportContext connector = new ExportContext(MdgLoader.MdgPath);
      ExportContext.Current = connector;
      // Despite its name, this holds the default MDG XML. It is used below only when no other XML
      // has been stored.
      string mdgErrMessage = connector.MdgXml;
      _ = MenuCommands.RepositoryCommands.Instance.ActiveRepository.ConnectionString;
      if (SettingsStorage.AddInSettings.Instance.UseMetamodelCustomizations)
      {
        MdgSettings zlabnafPath = MdgSettings.Instance;
        ProgressReporting.RuleSet rules = (ProgressReporting.RuleSet) null;
        // Rules are read from the file only on the initialization call. On other calls rules stays
        // null and the default MDG is kept unchanged.
        if (bIsCalledByAddIn_OnInitializeAddIn && File.Exists(zlabnafPath.ConnectionRulesFilePath))
        {
          rules = new ProgressReporting.RuleSet();
          if (!rules.LoadFromFile(zlabnafPath.ConnectionRulesFilePath, Messages.Texts.RulesFileLoadFailed))
            rules = (ProgressReporting.RuleSet) null;
        }
        // Path and XML switch to the rewritten output only when the rules were applied
        // successfully.
        if (rules != null && connector.ApplyRules(rules))
        {
          MdgLoader.MdgPath = connector.OutputPath.ToString();
          MdgLoader.MdgData = connector.MdgXml;
        }
      }
      // Keeps MdgData set by the rules step or by any earlier call; only an unset value takes the
      // default XML.
      if (MdgLoader.MdgData == null)
        MdgLoader.MdgData = mdgErrMessage;
      SettingsStorage.ModelingLanguageSettings.MdgSource = SettingsStorage.ModelingLanguageSettings.MdgSourceKind.AddIn;
    }
    return MdgLoader.MdgPath;
  }

  /// <summary>
  /// Returns true only when the metamodel manager accepted the MDG and MdgData is non-empty.
  /// </summary>
  internal bool OpenMdgOnFile(bool bIsCalledByAddIn_OnFileOpen)
  {
    MetamodelSupport.MetamodelManager metamodelManager = MetamodelSupport.MetamodelManager.GetInstance();
    bool flag = false;
    if (SettingsStorage.AddInSettings.Instance.UseMdgFiles || SettingsStorage.AddInSettings.Instance.UseMetamodelCustomizations)
    {
      if (MetamodelSupport.RepositoryChecker.Instance.IsRepositoryOpen(false, false))
      {
        MdgSettings zlabnafPath = MdgSettings.Instance;
        if (SettingsStorage.AddInSettings.Instance.UseMetamodelCustomizations)
        {
          // On file open, stored customizations are activated only when auto-activation is on.
          // When none are stored, a pending default is restored instead.
          if (bIsCalledByAddIn_OnFileOpen)
          {
            if (zlabnafPath.HasStoredCustomizations)
            {
              if (zlabnafPath.AutoActivate)
              {
                string str = zlabnafPath.ReadStoredMdg();
                if (str != null)
                {
                  MdgLoader.MdgData = str;
                  zlabnafPath.RefreshStatus(bIsCalledByAddIn_OnFileOpen);
                }
              }
            }
            else
            {
              if (zlabnafPath.HasPendingDefault())
              {
                zlabnafPath.ResetToDefault();
                zlabnafPath.RefreshStatus(bIsCalledByAddIn_OnFileOpen);
              }
            }
          }
          else
          {
            // Outside file open, connection rules come from the stored customized XML if there is
            // any. With no stored customizations, rules stays null and no ExportContext is built.
            ProgressReporting.RuleSet connectionRules = (ProgressReporting.RuleSet) null;
            UserMessaging.MessageLog.WriteInfo("- Loading MDG from Norvimex AddIn", true, false);
            if (zlabnafPath.HasStoredCustomizations)
            {
              UserMessaging.MessageLog.WriteInfo("- Loading connection validation rules from the last activated metamodel customizations stored in the repository", true, false);
              string mdgXmlFileContent = zlabnafPath.CustomizedMdgXml;
              if (!string.IsNullOrEmpty(mdgXmlFileContent))
                connectionRules = new ProgressReporting.RuleSet(mdgXmlFileContent);
            }
            else
              UserMessaging.MessageLog.WriteInfo("- Loading connection validation rules from the standard metamodel built in Norvimex", true, false);
            if (connectionRules != null)
            {
              // Reapplies the rules to a fresh context built from the path that InitializeMdg
              // stored.
              ExportContext connector = new ExportContext(MdgLoader.MdgPath);
              ExportContext.Current = connector;
              if (connector.ApplyRules(connectionRules))
              {
                MdgLoader.MdgPath = connector.OutputPath.ToString();
                MdgLoader.MdgData = connector.MdgXml;
              }
            }
          }
        }
      }
      // Also reached when the repository is closed, in which case it loads whatever XML
      // InitializeMdg left.
      if (MdgLoader.MdgData != null)
        flag = metamodelManager.LoadMdg(MdgLoader.MdgData, false);
    }
    else if (SettingsStorage.AddInSettings.Instance.UseRepositoryMdg)
    {
      if (!string.IsNullOrEmpty(MdgLoader.MdgData))
      {
        flag = metamodelManager.LoadMdg(MdgLoader.MdgData, false);
      }
      else
      {
        flag = metamodelManager.LoadDefaultMdg(false);
      }
    }
    return flag && !string.IsNullOrEmpty(MdgLoader.MdgData);
  }

  /// <summary>
  /// Returns true only when an MDG is already loaded. The import path returns false even after a
  /// successful import, and its log message asks for a restart of Sparx EA.
  /// </summary>
  internal static bool EnsureMdgInRepository()
  {
    try
    {
      if (AddInState.IsMdgLoaded())
      {
        SettingsStorage.AddInSettings.Instance.SetMdgLoadedInRepository(true);
        return true;
      }
      if (SettingsStorage.AddInSettings.Instance.UseRepositoryMdg)
      {
        if (AddInState.IsImportSuppressed())
          return false;
        bool flag = true;
        // In unattended mode the question is skipped and the import goes ahead.
        if (!MenuCommands.ExecutionMode.Current.IsUnattended)
          flag = UserMessaging.UserDialogs.AskYesNo("Expected MDG not found in the repository\r\n\r\nShall we import the default MDG instead?", "Missing MDG in the Repository");
        if (flag)
        {
          string elementGuid = RepositoryInfo.GetDefaultMdgPath();
          if (MdgImporter.ImportMdg("NORVIMEX", elementGuid))
            UserMessaging.MessageLog.WriteInfo("MDG was missing in the repository. The default MDG was imported in the repository instead.\r\nPlease restart Sparx EA for the change to take effect.", true, false);
          else
            UserMessaging.MessageLog.WriteError("MDG is missing in the repository. Could NOT import the default MDG in the repository instead.", false);
        }
      }
    }
    catch (Exception ex)
    {
      // Any failure in the checks or the import is logged, and the method falls through to return
      // false.
      UserMessaging.MessageLog.WriteError("Could not verify if MDG is loaded in repository: " + ex.Message, false);
    }
    return false;
  }
}
