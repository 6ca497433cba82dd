/*
 * Static helpers for startup checks: whether a named MDG repository can be found, whether the
 * repository is ready, and whether it holds the required profile packages. The MDG XML and the
 * quick-link data parsed from it are cached in static fields after the first non-null result.
 * After that, the name passed to the getters is no longer used.
 */
using System;
using System.Windows.Forms;



using System.Xml;
using System.Data.SQLite;

namespace Norvimex.Startup {
	class ProfileChecker
	{

		static string mdgXml;
		static string mdgQuickLinks;

		/// <summary>
		/// Returns the text from MdgXmlExporter.ReadMdgXml. A null result is not cached, so the
		/// read is tried again on the next call.
		/// </summary>
		internal static string GetMdgFilePath(string sMdgName)
		{
			if (mdgXml == null)
			{
				mdgXml =
				MdgXmlExporter.ReadMdgXml(sMdgName);
			}

			return mdgXml;

		}




		internal static string GetMdgQuickLinks(
			string sMdgName)
		{
			if (mdgQuickLinks != null)
			{


				return mdgQuickLinks;
			}

			// Makes sure mdgXml is loaded before it is parsed. If it stays null, the quick links
			// stay null and a later call tries again.
			if (GetMdgFilePath(sMdgName) != null)
			{
				MdgProfileDocument profileDocument
					= new MdgProfileDocument(
					mdgXml
					);

				mdgQuickLinks =
					profileDocument.QuickLinkData;
			}

			return mdgQuickLinks;

		}



		internal static bool HasNorvimexRepo()
		{
			return HasMdgRepo("NORVIMEX");
		}



		internal static bool HasMdgRepo(string sMdgName)
		{
			return !string.IsNullOrEmpty(FindMdgRepoPath(sMdgName));
		}

		internal static string FindMdgRepoPath(string sMdgName)
		{
			string repoPath = null;

			try
			{
				// The name goes into the configured query with each single quote doubled, so it
				// stays inside a SQL string literal. Any failure is swallowed and yields null,
				// which HasMdgRepo reports as false.
				repoPath =


					DiagramConversion.SqlHelper
				.SelectRawResult(string.Format

					(
					ConfigKeys.ConfigNames.MdgRepoPathQuery,
					(sMdgName ?? string.Empty).Replace("'", "''"))
					);
			}
			catch
			{

			}

			return repoPath;
		}





		internal static bool IsRepoCheckSkipped = false;

		internal static bool IsRepositoryReady()
		{
			// Reports ready without further checks when there is no repository manager or the
			// check is skipped. Otherwise the answer is whatever MdgCommands.RemoveDefaultMdg
			// returns.
			if (DiagramConversion.RepositoryManager.Instance == null ||
				IsRepoCheckSkipped
				)
				return true;

			return MdgCommands.RemoveDefaultMdg();
		}




		internal static bool HasRequiredProfiles
			()
		{
			// The query returns one row of three 0/1 flags. Each flag is 1 when some package
			// carries that stereotype, either directly or in its stereotype cross-reference entry;
			// the row comes back as XML.
			string xml =
				DiagramConversion.RepositoryManager.Instance.
				Repository.

				SQLQuery(

				@"
SELECT
  CASE WHEN EXISTS(
    SELECT 1
    FROM t_object o
    LEFT JOIN t_xref x ON x.Client = o.ea_guid AND x.Name = 'Stereotypes'
    WHERE o.Object_Type = 'Package'
      AND (o.Stereotype = 'profile' OR x.Description LIKE '%Name=profile%')
  ) THEN 1 ELSE 0 END AS HasProfile,

  CASE WHEN EXISTS(
    SELECT 1
    FROM t_object o
    LEFT JOIN t_xref x ON x.Client = o.ea_guid AND x.Name = 'Stereotypes'
    WHERE o.Object_Type = 'Package'
      AND (o.Stereotype = 'toolbox profile' OR x.Description LIKE '%Name=toolbox profile%')
  ) THEN 1 ELSE 0 END AS HasToolboxProfile,

  CASE WHEN EXISTS(
    SELECT 1
    FROM t_object o
    LEFT JOIN t_xref x ON x.Client = o.ea_guid AND x.Name = 'Stereotypes'
    WHERE o.Object_Type = 'Package'
      AND (o.Stereotype = 'diagram profile' OR x.Description LIKE '%Name=diagram profile%')
  ) THEN 1 ELSE 0 END AS HasDiagramProfile
");

			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml(xml);
			// A missing flag node counts as 0. The method returns true only when all three profile
			// kinds are present.
			int pkg = Int32.Parse(
				xdoc.SelectSingleNode("//Row/HasProfile")?.InnerText ?? "0");
			int diag = Int32.Parse(
				xdoc.SelectSingleNode("//Row/HasDiagramProfile")?.InnerText ?? "0");
			int toolbox = Int32.Parse(
				xdoc.SelectSingleNode("//Row/HasToolboxProfile")?.InnerText ?? "0");

			return pkg == 1 && diag == 1 && toolbox == 1;
		}
	}
}
