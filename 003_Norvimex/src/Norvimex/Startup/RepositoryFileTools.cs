/*
 * Static file helpers for preparing repositories: copying a source repository to a startup path,
 * opening the copy and deleting attributes by stereotype, and generating an MDG technology from a
 * repository into a given path. Both working methods go through the shared RepositoryManager
 * instance, so they act on whichever repository file it has open at the time.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Generic;

namespace Norvimex.Startup {
	class RepositoryFileTools {

		internal static System.Text.Encoding Windows1252Encoding = System.Text.Encoding.GetEncoding("windows-1252");

		internal static System.Text.Encoding UnicodeEncoding = System.Text.Encoding.Unicode;




		internal RepositoryFileTools()
		{
			//do-nothing stub
		}

		internal static bool CopyRepositoryFile(string sSourceRepoPathName,
			string sStartupRepoPathName, 
			List<string> lsAttributesToBeRemoved = null)
		{
			if (sSourceRepoPathName ==
				sStartupRepoPathName
				)
			{
				Console.WriteLine("Could not copy file since source and target are the same\r\n");
				Console.WriteLine(
					"Source MDG: " + sSourceRepoPathName + "\r\n");
				Console.WriteLine(
					"Target MDG: " + sStartupRepoPathName + "\r\n");
			}


			try
			{
				// Overwrites any existing file at the target. A failed copy is reported to the
				// console and returns false before anything is opened.
				File.Copy(sSourceRepoPathName, sStartupRepoPathName,
					true
					);
			}
			catch (Exception exc)
			{
				Console.WriteLine("Could not copy file\r\n");
				Console.WriteLine(
					"Source MDG: " + sSourceRepoPathName
					+ "\r\n"
					);
				Console.WriteLine(
					"Target MDG: " + sStartupRepoPathName
					+ "\r\n"
					);
				Console.WriteLine(
					"Details   : " + exc.Message 
					+ "\r\n"
					);
				return false;
			}


			// Opens the copied file, not the source, before the attribute deletion below.
			if (!DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile(

				sStartupRepoPathName,
				true,
				false)
				)
			{
				return false;
			}


			// A null or empty list falls back to the two default attribute names. A caller's
			// non-empty list replaces these defaults rather than adding to them.
			if (lsAttributesToBeRemoved == null ||
				lsAttributesToBeRemoved.Count == 0)
			{
				lsAttributesToBeRemoved 
					= new List<string>();

				lsAttributesToBeRemoved.Add("_image");

				lsAttributesToBeRemoved.Add("icon");
			}

			DiagramConversion.AttributeHelper.DeleteAttributesByStereotypes(null, lsAttributesToBeRemoved);

			return true;
		}

		internal static bool ExportDiagram(

			string sMdgRepo_PathName
			, string sDiagramGUID,
			string sFileName)
		{
			return false;
		}


		internal static bool GenerateTechnologyFromRepo(
			 string sMTS_PathName
			, string sMdgRepo_PathName
			)
		{
			DiagramConversion.RepositoryManager repositoryManager
				= DiagramConversion.RepositoryManager.Instance;
			bool succeeded = false;
			// Any exception while opening or generating is replaced by a ConfigurationException.
			// The finally block closes the repository file in every case, including after a failed
			// open.
			try
			{
				succeeded = repositoryManager.OpenRepositoryFile(sMdgRepo_PathName, true, false);

				if (succeeded)
				{
					succeeded = repositoryManager.Repository.GenerateMDGTechnology(sMTS_PathName);
				}
			}
			catch (Exception)
			{
				throw
					new ConfigurationException();
			}
			finally
			{
				if (repositoryManager != null)
				{
					repositoryManager.CloseRepositoryFile();
				}
			}
			return succeeded;
		}
	}






}
