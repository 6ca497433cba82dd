/*
 * A lazily created settings singleton that decides where two XML documents are read from. Each has
 * a primary location taken from registry settings, downloaded on demand, and a fallback file in a
 * local config directory. When caching is on, GetPaths downloads both and returns the remote path
 * for each one that gave text, or the local path otherwise. It then writes whatever was downloaded
 * into the local files so they can serve as the next fallback. Cleanup clears the static
 * reference, so the next Instance access builds and registers a fresh object.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace Norvimex.Startup {
	class AppSettings : Norvimex.Environment.ISingletonCleanup
	{
		internal static AppSettings instance;
		internal string CachedMdgXml;
		internal string CachedQuickLinksXml;
		/// <summary>
		/// Read once, when the instance is constructed. A change to the registry value takes effect
		/// only after Cleanup and a new instance.
		/// </summary>
		private string primaryMdgXmlPath = Norvimex.Settings.RegistrySettings.Instance.LocalPrimaryFilePath;
		private string secondaryQuickLinksXmlPath = Norvimex.Settings.RegistrySettings.Instance.SharedSecondaryFilePath;
		internal bool IsCacheEnabled = true;

		internal AppSettings()
		{
			Norvimex.Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
		}

		public void Cleanup()
		{
			instance = null;
		}

		internal static AppSettings Instance
		{
			get
			{
				if (instance != null)
				{
					return instance;
				}


				return instance = new AppSettings();
			}
		}


		internal string ConfigDirectory

		{
			get
			{
				// Expands %VAR%-style environment variables in the configured directory.
				return System.Environment.ExpandEnvironmentVariables(ConfigKeys.ConfigNames.ConfigDirectory); 
			}
		}
		internal string MdgXmlPath
		{
			get
			{
				return ConfigDirectory + "\\" + ConfigKeys.ConfigNames.MdgXmlFileName;
			}
		}

		internal string QuickLinksXmlPath

		{
			get
			{
				return ConfigDirectory + "\\" + ConfigKeys.ConfigNames.QuickLinksXmlFileName;
			}
		}

		internal bool GetPaths(out string 

			sActiveOrCacheAsAlternative_NorvimexMdgXmlPath,
			out string 
			
			sActiveOrCacheAsAlternative_NorvimexQuickLinksXmlPath
			)
		{
			bool success = false;
			// Reading the two Active properties downloads the texts and fills the cache fields,
			// and SaveCachedFiles then reads only those fields, so the downloads must come first.
			if (IsCacheEnabled)
			{
				sActiveOrCacheAsAlternative_NorvimexMdgXmlPath = ActiveMdgXmlPath;
				sActiveOrCacheAsAlternative_NorvimexQuickLinksXmlPath = ActiveQuickLinksXmlPath;
				SaveCachedFiles();
				return success;
			}


			// With caching off, the registry paths are returned unchanged and nothing is
			// downloaded.
			sActiveOrCacheAsAlternative_NorvimexMdgXmlPath = Norvimex.Settings.RegistrySettings.Instance.LocalPrimaryFilePath;

			sActiveOrCacheAsAlternative_NorvimexQuickLinksXmlPath = Norvimex.Settings.RegistrySettings.Instance.SharedSecondaryFilePath;
			return success;
		}


		internal string ActiveMdgXmlPath

		{
			get
			{
				// Every read downloads again and overwrites CachedMdgXml. An empty or null result
				// selects the local file and also sets LicenseLimit.isCheckDisabled.
				this.CachedMdgXml
					= Web.WebHelper.DownloadText(primaryMdgXmlPath, false);
				if (!string.IsNullOrEmpty(CachedMdgXml))
				{
					return primaryMdgXmlPath;
				}

				Norvimex.Settings.LicenseLimit.isCheckDisabled = true;

				return MdgXmlPath;
			}
		}


		internal string ActiveQuickLinksXmlPath

		{
			get
			{
				this.CachedQuickLinksXml
					= Web.WebHelper.DownloadText(secondaryQuickLinksXmlPath, false);

				if (!string.IsNullOrEmpty(this.CachedQuickLinksXml))
				{
					return secondaryQuickLinksXmlPath;
				}

				return QuickLinksXmlPath;
			}
		}




		internal bool SaveCachedFiles()
		{
			try
			{
				// Nothing is written unless the primary text was downloaded, and the secondary
				// file is written only together with it. Any IO failure is logged, and the method
				// still returns true.
				if (!string.IsNullOrEmpty(this.CachedMdgXml))
				{
					string configDirectory;
					configDirectory = ConfigDirectory;

					if (!System.IO.Directory.Exists(
						ConfigDirectory))
					{
						System.IO.Directory.CreateDirectory(configDirectory);
					}

					

					System.IO.File.WriteAllText(
						MdgXmlPath, this.CachedMdgXml);

					if (!string.IsNullOrEmpty(this.CachedQuickLinksXml))
					{
						System.IO.File.WriteAllText(
						QuickLinksXmlPath, this.CachedQuickLinksXml);
					}
				}
			}
			catch (Exception exc)
			{
				Norvimex.Logging.Logger.LogError(exc.Message, false);
			}
			return true;
		}
	}
}
