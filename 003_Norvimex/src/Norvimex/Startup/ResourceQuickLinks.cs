/*
 * Produces quick-link data from text held in the application resources, decoding it once and
 * caching the text and each derived form in static fields. The metamodel source option chooses the
 * output. With global definitions the text is converted to CSV; otherwise it is parsed as a
 * profile document and its quick-link data is returned.
 */
using System.Windows.Forms;


namespace Norvimex.Startup
{
	class ResourceQuickLinks
	{

		private static string resourceText
			;
		private static string quickLinksCsv
			;

		private static string profileQuickLinks
			;

		internal static string ResourceText()
		{
			if (resourceText == null)
			{
				string encodedText = Norvimex.Properties.Resources.GenericText;

				// A null resource leaves the cache null, so decoding is tried again on the next
				// call.
				resourceText =
				encodedText == null ? null : SecurityUtilities.TextEncoder
				.Decode(encodedText
				);
			}

			return resourceText;
		}



		internal static string GetQuickLinks()
		{
			if (ConnectorCatalog.LanguageConfiguration.Instance.Options
				== ConnectorCatalog.MetamodelSource.GlobalMetamodelDefinitions
			)
			{ return GetQuickLinksCsv(
				); }
			else
			{ return GetProfileQuickLinks(
				); }
		}


		internal static string GetQuickLinksCsv(
			)
		{
			if (quickLinksCsv != null
				)
			{ return quickLinksCsv; }


			if (ResourceText() != null)
			{
				{
					quickLinksCsv = QuickLinksExport.MdgQuickLinksExporter
						.GenerateQuickLinksCsvFromMMInMdgString(
							resourceText, true);
				}
			}

			return quickLinksCsv;
		}
		internal static string GetProfileQuickLinks(
			)
		{
			if (profileQuickLinks != null
				)
			{ return profileQuickLinks; }


			if (ResourceText() != null)
			{
				MdgProfileDocument profileDocument
					= new MdgProfileDocument(resourceText);

				profileQuickLinks
					= profileDocument.QuickLinkData;
			}
			
			return profileQuickLinks;
		}
	}
}
