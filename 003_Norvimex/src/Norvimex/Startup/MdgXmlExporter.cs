using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;

namespace Norvimex.Startup
{
	// MDG XML files decompresing code
	// Class for decompressing an MDG (XML format)
	internal static class MdgXmlExporter
	{
		// Export an mdg as Windows-1252 XML, escaping characters that code page cannot hold
		static internal bool ExportMdgToFile( string sSourceRepoPathName, string sOutputFileName, string sMdgName)
        {
			return ExportMdgXml( sSourceRepoPathName, sOutputFileName, sMdgName, escapeNonCp1252: true);
		}
		static internal string ReadMdgXml( string sMdgName)
        {
			return ReadMdgXmlText( sMdgName);
		}
		// Decompress an mdg using Execute with the SQL included directly in the string
		static internal bool ExportMdgXml(string repoPath, string outPath, string mdgName, bool escapeNonCp1252 = true)
		{
			if (!DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile(repoPath, /*show?*/true, /*forceShow*/false))
				return false;

			try
			{
				// 1) raw xml bytes (utf-16le/bom/whatever)
				var raw = FetchMdgBytes(mdgName);
				// Empty bytes here mean that both the Base64 read and the binary read in
				// FetchMdgBytes failed. Throwing here makes the outer catch return false.
				EnsureNotEmpty(raw, "decompressed XML");

				// 2) DO NOT convert encoding here
				var xml = DecodeXml(raw); // decode bytes using the actual declared encoding

				// 3) declare what you're going to write
				xml = SetXmlDeclaration(xml, "1.0", "windows-1252");

				// 4) write ONLY after XML is complete
				var cp1252 = Encoding.GetEncoding(1252,
					EncoderFallback.ExceptionFallback,
					DecoderFallback.ExceptionFallback);

				try
				{
					// The encoder throws on the first character Windows-1252 cannot hold instead
					// of writing '?'. That exception is what moves the write to the escaped copy
					// below.
					File.WriteAllText(outPath, xml, cp1252);
				}
				catch (EncoderFallbackException)
				{
					if (!escapeNonCp1252) throw;
					// Characters outside the code page become hexadecimal character references, so
					// the file stays valid Windows-1252 XML. The second write cannot throw an
					// encoder error, because only encodable characters are left.
					var safe = EscapeNonCp1252(xml);
					File.WriteAllText(outPath, safe, cp1252);
				}

				return true;
			}
			catch
			{
				// Every failure ends here, including a strict decode error, a U+FFFD in the text,
				// or an I/O error, and the caller only sees false.
				return false;
			}
		}


		// Extracts the ORIGINAL xml as a string
		internal static string ReadMdgXmlText(string mdgName)
		{
			byte[] compressed = FetchMdgBytes(mdgName);
			if (compressed == null || compressed.Length == 0)
				return null;

			return DecodeXml(compressed);
		}
		internal static XmlDocument LoadMdgDocument(string mdgName)
		{
			byte[] compressed = FetchMdgBytes(mdgName);
			if (compressed == null || compressed.Length == 0)
				return null;

			var xmlDoc = new XmlDocument();
			// This parses the raw decompressed bytes, so XmlReader picks the encoding from the BOM
			// or the declaration itself. It does not go through DecodeXml.
			using (var ms = new MemoryStream(compressed))
			using (var reader = XmlReader.Create(ms))
			{
				xmlDoc.Load(reader);
			}

			return xmlDoc;
		}
		// Read an mdg using SQL included directly in the string
		// and return its decompressed XML bytes (empty when nothing could be read).
		internal static byte[] FetchMdgBytes(string mdgName)
		{
			// The name is quote-doubled before it is put into the configured SELECT. A name
			// containing ' would break the statement otherwise.
			string sqlString = string.Format(ConfigKeys.ConfigNames.SelectMdgDocumentSql, MdgCommands.EscapeSqlValue(mdgName));
			string base64 = DiagramConversion.SqlHelper.SelectSingleResult(sqlString);

			if (!string.IsNullOrWhiteSpace(base64))
			{
				try
				{
					byte[] blob = Convert.FromBase64String(base64); // from Base64 text to bytes
					// The decoded blob may be a zip, raw deflate, zlib, or plain XML. Decompress
					// tries each of these in turn.
					byte[] xml = Decompress(blob);               // zip/deflate/none → raw xml bytes
					if (xml != null && xml.Length > 0)
						return xml;
				}
				catch
				{
					// fall through to raw binary retrieval
				}
			}

			// Fallback: get bytes directly (useful if column is binary/not text-safe)
			byte[] fromQuery = DiagramConversion.SqlHelper.SelectBytes(sqlString);
			if (fromQuery != null && fromQuery.Length > 0)
			{
				try
				{
					// This handles a column that comes back as binary but actually holds Base64
					// text. If the bytes are not Base64, FromBase64String throws and the method
					// returns the empty array.
					byte[] blob = Convert.FromBase64String(Encoding.ASCII.GetString(fromQuery)); // maybe accidentally text base64
					byte[] xml = Decompress(blob);
					if (xml != null && xml.Length > 0)
						return xml;
				}
				catch
				{
					// not base64 text
				}
			}

			// An empty array, not null, is returned when nothing can be read. LoadMdgDocument and
			// ReadMdgXmlText treat empty the same as missing.
			return new byte[0];
		}
		static string SetXmlDeclaration(string xml, string version, string encodingName)
		{
			if (xml == null) return null;

			// 1) find start: skip BOM and leading whitespace
			int i = 0;
			// A decoded BOM shows up as U+FEFF in the string. Dropping it keeps it out of the
			// text, so nothing stands before the declaration.
			if (i < xml.Length && xml[i] == '\uFEFF') xml = xml.Substring(1);
			while (i < xml.Length && char.IsWhiteSpace(xml[i])) i++;

			// 2) detect an existing XML declaration AT THE VERY TOP ONLY
			int declStart = -1;
			int declEnd = -1;

			// Only a declaration at the very start is replaced. A "<?xml" further into the text is
			// left alone, and a new declaration is inserted instead.
			if (i + 5 <= xml.Length && xml.IndexOf("<?xml", i, StringComparison.OrdinalIgnoreCase) == i)
			{
				declStart = i;
				declEnd = xml.IndexOf("?>", declStart, StringComparison.Ordinal);
			}

			// 3) build the replacement declaration we want
			string newDecl = BuildXmlDeclaration(version, encodingName);

			// 4) if an XML decl exists at the top, replace it; else insert at top
			if (declStart >= 0 && declEnd > declStart)
			{
				// Cuts from the start of "<?xml" through the closing "?>" (the +2 covers those two
				// characters) and puts the new declaration in the same place, so leading
				// whitespace stays in front of it.
				return xml.Remove(declStart, (declEnd - declStart) + 2).Insert(declStart, newDecl);
			}
			else
			{
				// insert after any leading whitespace
				return xml.Insert(i, newDecl + "\r\n");
			}
		}




		static string BuildXmlDeclaration(string version, string encodingName)
		{
			char Q = (char)39;
			// Q is the single quote. The result has two spaces after "<?xml", e.g. <?xml
			// version='1.0' encoding='windows-1252' ?>.
			return "<?xml" + "  " + "version" + "=" + Q + version + Q + " " + "encoding" + "=" + Q + encodingName + Q + " ?>";
		}
		static byte[] Decompress(byte[] data)
		{
			if (data == null || data.Length == 0) return new byte[0];

			// zip
			if (data.Length >= 2 && data[0] == 'P' && data[1] == 'K')
			{
				using (var ms = new MemoryStream(data))
				using (var za = new ZipArchive(ms, ZipArchiveMode.Read))
				{
					if (za.Entries.Count == 0) return new byte[0];
					using (var es = za.Entries[0].Open())
					using (var outMs = new MemoryStream())
					{
						es.CopyTo(outMs);
						return outMs.ToArray();
					}
				}
			}

			// already xml?
			if (LooksLikeXml(data))
				return data;

			// raw deflate (common for stored "compressed" blobs)
			try
			{
				using (var ms = new MemoryStream(data))
				using (var ds = new DeflateStream(ms, CompressionMode.Decompress))
				using (var outMs = new MemoryStream())
				{
					ds.CopyTo(outMs);
					if (outMs.Length > 0)
						return outMs.ToArray();
				}
			}
			catch { /* ignore */ }

			// zlib wrapper (0x78 ...) → skip 2-byte header, still use raw deflate
			if (data.Length > 2 && data[0] == 0x78)
			{
				try
				{
					using (var ms = new MemoryStream(data, 2, data.Length - 2))
					using (var ds = new DeflateStream(ms, CompressionMode.Decompress))
					using (var outMs = new MemoryStream())
					{
						ds.CopyTo(outMs);
						if (outMs.Length > 0)
							return outMs.ToArray();
					}
				}
				catch { /* ignore */ }
			}

			// not compressed
			return data;
		}

		static bool LooksLikeXml(byte[] buf)
		{
			if (buf == null) return false;
			if (buf.Length >= 1 && buf[0] == '<') return true;                  // utf-8/ascii
			// This check never changes the result: any buffer whose first byte is '<' has already
			// returned true on the line above.
			if (buf.Length >= 2 && buf[0] == '<' && buf[1] == 0) return true;    // utf-16le '<'
			if (buf.Length >= 2 && buf[0] == 0xFF && buf[1] == 0xFE) return true; // utf-16le bom
			if (buf.Length >= 2 && buf[0] == 0xFE && buf[1] == 0xFF) return true; // utf-16be bom
			if (buf.Length >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF) return true; // utf-8 bom
			return false;
		}



		static string DecodeXml(byte[] xmlBytes)
		{
			if (xmlBytes == null || xmlBytes.Length == 0)
				throw new InvalidOperationException("XML byte buffer is empty.");

			Encoding enc = DetectEncoding(xmlBytes);
			if (enc == null)
				enc = (xmlBytes.Length >= 2 && xmlBytes[1] == 0) ? Encoding.Unicode : Encoding.UTF8; // last resort

			Encoding strict = ToStrictEncoding(enc);

			string xml = strict.GetString(xmlBytes);

			// This must be false for valid UTF-16LE XML
			if (xml.IndexOf('\uFFFD') >= 0)
				throw new InvalidOperationException("Decoded XML contains U+FFFD; bytes were decoded incorrectly upstream.");

			return xml;
		}
		static Encoding DetectEncoding(byte[] xmlBytes)
		{
			if (xmlBytes == null || xmlBytes.Length == 0)
				return null;

			// BOM first
			if (xmlBytes.Length >= 3 &&
				xmlBytes[0] == 0xEF && xmlBytes[1] == 0xBB && xmlBytes[2] == 0xBF)
				return new UTF8Encoding(encoderShouldEmitUTF8Identifier: true);

			if (xmlBytes.Length >= 2 &&
				xmlBytes[0] == 0xFF && xmlBytes[1] == 0xFE)
				return Encoding.Unicode; // UTF-16LE

			if (xmlBytes.Length >= 2 &&
				xmlBytes[0] == 0xFE && xmlBytes[1] == 0xFF)
				return Encoding.BigEndianUnicode; // UTF-16BE

			// no BOM: sniff encoding="..." using ASCII (safe for header)
			int n = Math.Min(xmlBytes.Length, 512);
			string head = Encoding.ASCII.GetString(xmlBytes, 0, n);

			var m = System.Text.RegularExpressions.Regex.Match(
				head,
				"encoding\\s*=\\s*['\"](?<enc>[^'\"]+)['\"]",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			if (m.Success)
			{
				try { return Encoding.GetEncoding(m.Groups["enc"].Value); }
				catch { /* unknown label → fall through */ }
			}

			return null; // unknown
		}
		static Encoding ToStrictEncoding(Encoding enc)
		{
			// Encoding.Unicode reports "utf-16" as its WebName, which is why that name maps to
			// little-endian.
			string name = enc.WebName.ToLowerInvariant();

			// Keep UTF-8 strict
			if ("utf-8".Equals(name))
				return new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);

			// IMPORTANT: UTF-16 strict must set throwOnInvalidBytes: true
			if ("utf-16".Equals(name))
				return new UnicodeEncoding(bigEndian: false, byteOrderMark: true, throwOnInvalidBytes: true);

			if ("utf-16be".Equals(name))
				return new UnicodeEncoding(bigEndian: true, byteOrderMark: true, throwOnInvalidBytes: true);

			// real Windows-1252 semantics, kept strict
			if ("windows-1252".Equals(name) || "iso-8859-1".Equals(name))
				return Encoding.GetEncoding(1252,
					EncoderFallback.ExceptionFallback,
					DecoderFallback.ExceptionFallback);

			// default: strict version of the detected encoding
			return Encoding.GetEncoding(enc.WebName,
				EncoderFallback.ExceptionFallback,
				DecoderFallback.ExceptionFallback);
		}
		static string EscapeNonCp1252(string s)
		{
			var cp1252 = Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
			var sb = new StringBuilder(s.Length);

			for (int i = 0; i < s.Length; i++)
			{
				char ch = s[i];

				// Handle surrogate pairs (emoji etc.)
				if (char.IsSurrogate(ch))
				{
					// If it's a valid high surrogate followed by low surrogate, escape the full code point
					if (i + 1 < s.Length && char.IsSurrogatePair(ch, s[i + 1]))
					{
						int codePoint = char.ConvertToUtf32(ch, s[i + 1]);
						sb.Append("&#x").Append(codePoint.ToString("X")).Append(";");
						i++; // skip the low surrogate
					}
					else
					{
						// lone surrogate — can't encode properly, just escape it
						sb.Append("&#x").Append(((int)ch).ToString("X")).Append(";");
					}
					continue;
				}

				try
				{
					// This test-encodes a single character. Any character Windows-1252 lacks
					// throws and is written as a reference instead.
					cp1252.GetBytes(new[] { ch });
					sb.Append(ch);
				}
				catch (EncoderFallbackException)
				{
					sb.Append("&#x").Append(((int)ch).ToString("X")).Append(";");
				}
			}

			return sb.ToString();
		}
		static void EnsureNotEmpty(byte[] data, string stage)
        {
			if (data == null || data.Length == 0)
				throw new InvalidOperationException(stage + " is empty. Check DocName, SQL, and decompress path.");
		}

		// Read an mdg using SQL included directly in the string
		// and write it as text to the file given as parameter.
		internal static bool ExportMdgText( string sSourceRepoPathName, string sOutputFileName, string sMdgName)
        {
			if (!DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile( sSourceRepoPathName, /*show?*/true, /*forceShow*/false))
                return false;
            try
            {
				string sMdg = FetchMdgText(sMdgName);
				// The text is written exactly as the query returns it, so a stored profile comes
				// out as its Base64 zip text, not as XML.
				System.IO.File.WriteAllText( sOutputFileName, sMdg, RepositoryFileTools.Windows1252Encoding);
            }
			catch( Exception eException)
			{
				bool b = false;
				return b;
			}
			return true;
		}
		// Read an mdg using Execute with the SQL included directly in the string
		internal static string FetchMdgText(string sMdgName)
        {
			return DiagramConversion.SqlHelper.SelectSingleResult( string.Format(ConfigKeys.ConfigNames.SelectMdgDocumentSql, MdgCommands.EscapeSqlValue(sMdgName)));
        }
		// Decompress an mdg using Execute with the SQL included directly in the string
		internal static string FetchMdgTextCp1252(string sMdgName)
        {
			byte[] blob = Norvimex.Reporting.ArchiveUtil.UnzipBytes( DiagramConversion.SqlHelper.SelectBytes( string.Format(ConfigKeys.ConfigNames.SelectMdgDocumentSql, MdgCommands.EscapeSqlValue(sMdgName))));
			// Even though the variable is called utf16, the bytes are converted from UTF-16 to
			// Windows-1252 here. Characters that code page lacks are replaced by the conversion's
			// default fallback.
			byte[] utf16 = Encoding.Convert(RepositoryFileTools.UnicodeEncoding, RepositoryFileTools.Windows1252Encoding, blob); 
			string sMdg = RepositoryFileTools.Windows1252Encoding.GetString(utf16);
			return sMdg;
        }
		// Decompress an mdg using Execute with the SQL included directly in the string
		// and write the decompressed mdg (Windows-1252) to the file given as parameter.
		internal static bool ExportMdgCp1252( string sSourceRepoPathName, string sOutputFileName, string sMdgName)
        {
			if (!DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile( sSourceRepoPathName, /*show?*/true, /*forceShow*/false))
                return false;
            try
			{
				string sMdg = FetchMdgTextCp1252(sMdgName);
				System.IO.File.WriteAllText( sOutputFileName, sMdg, RepositoryFileTools.Windows1252Encoding);
            }
			catch( Exception eException)
			{
				bool b = false;
				return b;
			}
			return true;
		}
    }
}
