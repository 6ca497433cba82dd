/*
 * Stores MDG XML in the open repository by deleting any record under the same name and inserting a
 * new t_document row whose binary content is the text converted to UTF-16 and zipped as a single
 * str.dat entry. The XML can come from embedded resource text, from a file whose bytes are decoded
 * after detecting their encoding, from an XDocument written with LF line endings, or from a ready
 * string, and all of these end in InsertMdgRecord. Those paths rely on the shared
 * RepositoryManager instance already holding an open repository. MdgCommands deletes records
 * through a configured SQL template after doubling single quotes in the name. SqlMdgStore looks up
 * and imports records over a separate RepoConnection, handing the Base64 zip to that connection's
 * repository.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;

using EA;
namespace Norvimex.Startup
{
	// MDG XML files importing code
	// Class for importing an MDG (XML format) into an EA repository
	internal static class MdgImporter
	{
		/// <summary>
		/// Requires an already open repository, since it opens none itself, and logs only when
		/// bShowErrors is set.
		/// </summary>
		internal static bool ImportDefaultMdg(bool bShowErrors = false)
		{
			if (!DiagramConversion.RepositoryManager.Instance.IsRepositoryOpen)
			{
				if (bShowErrors)
				{
                    Norvimex.Logging.Logger.LogError("Cannot import the default MDG into the repository because no repository is open.", false);
                }
				return false;
			}
			string sDefaultMdgXml = ResourceQuickLinks.ResourceText();
			bool bOk = InsertMdgRecord( "NORVIMEX", sDefaultMdgXml);

			if (!bOk && bShowErrors)
            {
                Norvimex.Logging.Logger.LogError("Could NOT import the default MDG in the repository.", false);
			}
			return bOk;
		}
		// Use data from file 
        internal static bool ImportMdgFile( string mdgName, string repoPath, string sMdgFilePathl)
		{
			// Opening the file here gives InsertMdgRecord a repository to write to; a failed open
			// returns false before the MDG file is touched.
			if (!DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile( repoPath, /*show?*/true, /*forceShow*/false))
				return false;

			// Missing files, undecodable bytes and any other exception from the import all become
			// false here.
			try
			{
				return ImportMdgFileContent( mdgName, sMdgFilePathl);
			}
			catch
			{
				return false;
			}
		}
		// Uses a file path instead of a string parameter containing the MDG xml
		internal static bool ImportMdgFileContent(string mdgName, string sMdgFilePath)
		{

			// Null, blank or nonexistent paths all throw FileNotFoundException, which
			// ImportMdgFile turns into false.
			if (string.IsNullOrWhiteSpace(sMdgFilePath) || !File.Exists(sMdgFilePath))
				throw new FileNotFoundException("MDG XML file not found", sMdgFilePath);

			// Read ALL bytes first so we can detect encoding robustly
			var bytes = File.ReadAllBytes(sMdgFilePath);

			// Detect encoding from BOM or XML prolog, then decode strictly
			var enc = DetectXmlEncoding(bytes);
			// Exception fallbacks make a byte sequence that is invalid in the detected encoding
			// throw DecoderFallbackException instead of silently becoming U+FFFD.
			var strict = Encoding.GetEncoding(enc.WebName, new EncoderExceptionFallback(), new DecoderExceptionFallback());
			var preamble = enc.GetPreamble();
			// The BOM is skipped only when it matches the detected encoding's preamble, e.g. a
			// UTF-8 file starting EF BB BF gives skip = 3, while a file without a BOM gives skip =
			// 0.
			int skip = StartsWith(bytes, preamble) ? preamble.Length : 0;
			string psXml = strict.GetString(bytes, skip, bytes.Length - skip);
			return InsertMdgRecord(mdgName, psXml);
		}


		/// <summary>
		/// Chooses in order: a byte order mark, then an encoding label near the top of the file,
		/// then Windows-1252.
		/// </summary>
		static Encoding DetectXmlEncoding(byte[] bytes)
		{
			// ---- BOM detection ----
			if (StartsWith(bytes, new byte[] { 0xEF, 0xBB, 0xBF }))
				return Encoding.UTF8;   // a.k.a. Encoding.GetEncoding("utf-8")

			// The four-byte FF FE 00 00 mark must be tested before the two-byte FF FE, or UTF-32LE
			// files would be taken as UTF-16LE.
			if (StartsWith(bytes, new byte[] { 0xFF, 0xFE, 0x00, 0x00 }))
				return new UTF32Encoding(bigEndian: false, byteOrderMark: true);

			if (StartsWith(bytes, new byte[] { 0xFF, 0xFE }))
				return new UnicodeEncoding(bigEndian: false, byteOrderMark: true); // utf-16LE

			if (StartsWith(bytes, new byte[] { 0xFE, 0xFF }))
				return new UnicodeEncoding(bigEndian: true, byteOrderMark: true);  // utf-16BE

			if (StartsWith(bytes, new byte[] { 0x00, 0x00, 0xFE, 0xFF }))
				return new UTF32Encoding(bigEndian: true, byteOrderMark: true);

			// ---- No BOM: try to read encoding from the XML prolog, e.g. encoding='windows-1252'
			// Use 8-bit codepage decode for reading the prolog so bytes map 1:1
			int headLen = bytes.Length < 4096 ? bytes.Length : 4096;
			// ISO-8859-1 maps each byte to exactly one char, so an ASCII encoding label is found
			// whatever 8-bit encoding the rest of the file uses.
			string head = Encoding.GetEncoding(28591).GetString(bytes, 0, headLen); // ISO-8859-1 acts as 8-bit codepage

			// Spaces are allowed around the equals sign and inside the quotes, e.g. encoding = "
			// utf-8 " captures utf-8.
			var m = System.Text.RegularExpressions.Regex.Match(
				head,
				@"encoding\s*=\s*['""]\s*([A-Za-z0-9_\-:]+)\s*['""]",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			if (m.Success)
			{
				string label = m.Groups[1].Value;
				// An unknown label makes GetEncoding throw; the exception is swallowed so
				// detection falls back to Windows-1252.
				try
				{
					// Handles "utf-8", "utf-16", "windows-1252", "iso-8859-1", etc.
					return Encoding.GetEncoding(label);
				}
				catch
				{
					// fall through
				}
			}

			// Default for unlabeled 8-bit XML
			return Encoding.GetEncoding(1252);
		}

		/// <summary>
		/// An empty prefix matches any array, so an encoding with no preamble still yields a skip
		/// of 0.
		/// </summary>
		static bool StartsWith(byte[] data, byte[] prefix)
		{
			if (data == null || prefix == null) return false;
			if (data.Length < prefix.Length) return false;

			for (int i = 0; i < prefix.Length; i++)
				if (data[i] != prefix[i]) return false;

			return true;
		}
		internal static bool ImportMdgDocument(string mdgName, XDocument xdoc)
		{
			if (xdoc == null) throw new ArgumentNullException(nameof(xdoc));
			// A U+FFFD means the text was decoded with the wrong encoding earlier; rejecting it
			// here happens before any existing record is removed.
			if (ContainsReplacementChar(xdoc))
				throw new InvalidOperationException("XDocument contains U+FFFD; reload XML with the correct encoding.");
			StringWriter sw = null;
			XmlWriter xw = null;
			try
			{
				var sb = new StringBuilder(128 * 1024);
				sw = new StringWriter(sb, CultureInfo.InvariantCulture);

				// An empty IndentChars puts each element on its own line with no leading
				// whitespace, and Replace turns every newline, including those inside text, into
				// LF. Because the target is a StringWriter, the written declaration names utf-16.
				var settings = new XmlWriterSettings
				{
					Indent = true,
					IndentChars = "",                     // <- no tabs
					NewLineOnAttributes = false,
					NewLineHandling = NewLineHandling.Replace,
					NewLineChars = "\n",
					OmitXmlDeclaration = false
				};

				xw = XmlWriter.Create(sw, settings);
				xdoc.Save(xw);
				// Pushes buffered output into the StringBuilder before it is read; otherwise the
				// tail of the document could be missing.
				xw.Flush();

				var xmlText = sb.ToString();

				// Ensure a trailing newline on the last line
				if (!xmlText.EndsWith("\n"))
					xmlText += "\n";

				return InsertMdgRecord(mdgName, xmlText);
			}
			finally
			{
				if (xw != null) xw.Dispose();
				if (sw != null) sw.Dispose();
			}
		}
		static bool ContainsReplacementChar(XDocument xdoc)
		{
			// Serializes the whole tree just to search it, so the cost grows with document size.
			return xdoc.ToString(SaveOptions.DisableFormatting).IndexOf('\uFFFD') >= 0;
		}

		// Pass the MDG XML in a string
		internal static bool InsertMdgRecord(string mdgName, string xmlText)
		{
			// Any exception returns false. The delete runs before the insert, so an insert that
			// fails after a successful delete leaves no record under that name.
			try
			{
				// Grab repository COM connection
				var eRepo = DiagramConversion.RepositoryManager.Instance.Repository;
				// Remove any existing MDG with this name before inserting the new one
				MdgCommands.RemoveMdg(mdgName);

				// Windows-1252 bytes
				var rawBytes = RepositoryFileTools.Windows1252Encoding.GetBytes(xmlText);

				// 1) Windows-1252 -> UTF-16
				// 2) Zip as a single "str.dat" entry
				// 3) Base64 of the zipped bytes
				byte[] utf16 = Encoding.Convert(RepositoryFileTools.Windows1252Encoding, RepositoryFileTools.UnicodeEncoding, rawBytes);
				// The stored blob is the UTF-16 text zipped as one entry named str.dat.
				var zipped = Norvimex.Reporting.ArchiveUtil.ZipBytes(utf16, "str.dat");
				var base64 = Convert.ToBase64String(zipped);


				Guid g = Guid.NewGuid();
				string sMDGUID = "{" + g.ToString() + "}";

				byte[] gz = Convert.FromBase64String(base64);

				// Write document blob through the repository, DocType = 'TECHNOLOGY'
				var ces = new DiagramConversion.SqlDialect(eRepo);
				// The zip bytes go into the statement as a binary literal built by the dialect for
				// this repository's database.
				var hexBlob = ces.FormatBinaryLiteral(gz);
				// DocID is a fresh braced GUID, so every import adds a distinct row. ElementID,
				// ElementType and DocType all hold TECHNOLOGY, IsActive is 1 and Sequence is 0.
				// Only the name is quote-escaped.
				var sql = "INSERT INTO t_document " +
						  "(DocID, DocName, ElementID, ElementType, DocType, BinContent, IsActive, Sequence) " +
						  "VALUES ('" + sMDGUID + "', '" + MdgCommands.EscapeSqlValue(mdgName) + "', " +
				          "'TECHNOLOGY', 'TECHNOLOGY', " +
				          "'TECHNOLOGY', " + hexBlob + ", 1, 0)";
				// t_document.Sequence see: https://sparxsystems.com/enterprise_architect_user_guide/18.0/database_repository/tdocument.html

				eRepo.Execute(sql);
			}

			catch (Exception eException)
			{
				return false;
			}
			return true;
		}
	}
	internal class MdgCommands
	{
		/// <summary>
		/// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. a'b
		/// becomes a''b; null stays null.
		/// </summary>
		internal static string EscapeSqlValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		internal static bool RemoveDefaultMdg()
		{
			DiagramConversion.RepositoryManager eRepo = DiagramConversion.RepositoryManager.Instance;
			try
			{
				string sSQL = string.Format( ConfigKeys.ConfigNames.DeleteMdgDocumentSql, "NORVIMEX");
				eRepo.Repository.Execute(sSQL);
			}
			catch (Exception exception)

			{
				return false;
			}
			return true;
		}
		internal static bool RemoveMdg( string sMdgName)
			{
            DiagramConversion.RepositoryManager eRepo = DiagramConversion.RepositoryManager.Instance;
            try
			{
				// Errors are reported only as false; InsertMdgRecord ignores that result and
				// inserts anyway.
				string sSQL = string.Format( ConfigKeys.ConfigNames.DeleteMdgDocumentSql, EscapeSqlValue(sMdgName));
				eRepo.Repository.Execute(sSQL);
			}
			catch (Exception exception)

			{
				return false;
			}
			return true;
		}
        internal static bool RemoveMdgFromRepository( string sRepoPathName, string sMdgName, string sUserName, string sPassword, bool bShowErrorIfCannotOpenRepo)
		{
			DiagramConversion.RepositoryManager eRepo = DiagramConversion.RepositoryManager.Instance;
			bool bOpened = false;
			// A null or empty user name opens the file directly; otherwise the given credentials
			// are used.
			if (string.IsNullOrEmpty(sUserName))
			{
				bOpened = eRepo.OpenRepositoryFile(sRepoPathName, bShowErrorIfCannotOpenRepo, /*forceshow?*/false);
			}
			else
			{
				bOpened = eRepo.OpenRepositoryFileWithLogin(sRepoPathName, sUserName, sPassword, bShowErrorIfCannotOpenRepo);
			}
			// The delete and shutdown happen only after a successful open, and the return value
			// reports whether the repository opened.
			if (bOpened)
			{
				string sSQL = string.Format( ConfigKeys.ConfigNames.DeleteMdgDocumentSql, EscapeSqlValue(sMdgName));
				eRepo.Repository.Execute(sSQL);
				eRepo.CloseFileAndShutdown();
			}
			return bOpened;
		}
    }
    
    internal class SqlMdgStore
	{
        internal static bool HasDefaultMdg( Providers.RepoConnection sqlRepoCon)
        {
            return HasMdg( sqlRepoCon, "NORVIMEX");
        }
        internal static bool HasMdg(Providers.RepoConnection sqlRepoCon, string sMdgName )
        {
            return !string.IsNullOrEmpty( GetMdgRecord( sqlRepoCon, sMdgName));
        }
        internal static string GetMdgRecord(Providers.RepoConnection sqlRepoCon, string sMdgName)
        {
            string sValue = null;
            // Exceptions are swallowed, so a failed query and a missing record both yield null and
            // make HasMdg false.
            try
            {
                sValue = DiagramConversion.SqlHelper.SelectRawResult( string.Format( ConfigKeys.ConfigNames.SelectMdgRecordSql, MdgCommands.EscapeSqlValue(sMdgName)));  
            }

            catch (Exception exception)
            {

            }
            return sValue;
        }
        internal static bool ImportMdgFromFile( string sSourceRepoPathName, string sInputFileName, string sMdgName)
		{
			bool bOk = false;
			try
			{
				// Each call opens a new connection for the given repository path; a null
				// connection returns false before the input file is read.
				Providers.RepoConnection pyTSA = Norvimex.Data.SqlRepository.CreateInstance( sSourceRepoPathName).GetNewConnection();
				if (pyTSA == null)
				{
					return false;
				}

				// ReadAllText honours a BOM and otherwise reads UTF-8, so the text passed on is
				// already decoded.
				string xmlText = File.ReadAllText( sInputFileName);
				return ImportMdgXmlText( pyTSA, xmlText, sMdgName);
			}
			catch( Exception eException)
			{
                Norvimex.Logging.Logger.LogError(eException.Message, false);
			}
			return bOk;
		}

		/// <summary>
		/// Packs the text as InsertMdgRecord does, Windows-1252 bytes converted to UTF-16 and
		/// zipped as str.dat, then passes the Base64 form on; any exception becomes false.
		/// </summary>
		internal static bool ImportMdgXmlText(Providers.RepoConnection sqlRepoCon, string sMdg, string sMdgName)
		{
			Guid g = Guid.NewGuid();
			string sDocumentId = "{" + g.ToString() + "}";
            try
            {
	            // Windows-1252 bytes
				var rawBytes = RepositoryFileTools.Windows1252Encoding.GetBytes( sMdg);
                // 1) Windows-1252 -> UTF-16
                // 2) Zip as a single "str.dat" entry
                // 3) Base64 of the zipped bytes
				byte[] utf16 = Encoding.Convert( RepositoryFileTools.Windows1252Encoding, RepositoryFileTools.UnicodeEncoding, rawBytes);
				var zipped = Norvimex.Reporting.ArchiveUtil.ZipBytes( utf16, "str.dat");
				var base64 = Convert.ToBase64String( zipped );

				return InsertMdgBase64(sqlRepoCon, base64, sMdgName);
            }
            catch( Exception eException)
            {
                return false; 
            }
		}
        // Import an MDG from a file holding its Base64-encoded zip
        internal static bool ImportMdgBase64File(string sSourceRepoPathName, string sBase64InputFileName, string sMdgName)
		{
			bool bOk = false;
			try
			{
				Providers.RepoConnection pyTSA = Norvimex.Data.SqlRepository.CreateInstance( sSourceRepoPathName).GetNewConnection();
				if (pyTSA == null)
				{
					return false;
				}

				// The file should hold the Base64 of such a zip. It is not checked here, and
				// invalid Base64 throws inside InsertMdgBase64 and is logged below.
				string Base64 = File.ReadAllText( sBase64InputFileName);
                return InsertMdgBase64(pyTSA, Base64, sMdgName);
			}
			catch( Exception eException)
			{
                Norvimex.Logging.Logger.LogError(eException.Message, false);
			}
			return bOk;
		}

        internal static bool InsertMdgBase64(Providers.RepoConnection sqlRepoCon, string sBase64, string sMdgName)
		{
			Guid g = Guid.NewGuid();
			string sDocumentId = "{" + g.ToString().ToUpper() + "}";
			// Decoding first means malformed Base64 throws before the repository is called. Both
			// the text and the decoded bytes are then passed on with a new upper-case braced GUID
			// as the document id.
			byte[] outer = System.Convert.FromBase64String( sBase64);
			return sqlRepoCon.Repository.SqlImportMdgAsBase64EncodedZip( sqlRepoCon, sBase64, sMdgName, sDocumentId, outer);
        }
    }
}
