/*
 * Models the application version and a software license record. AppVersion takes its three numbers
 * either from resource settings or from a dotted string, and formats them back as
 * "major.minor.patch". LicenseInfo holds the license fields and converts them between several
 * forms: an XML element tree, plain or encoded files, a signature-checked file, a key string that
 * starts with LicensePrefix, and a multiline text summary. ComputeHash turns some of the fields
 * into the base of the license's file names. FromLicenseKey uses AppVersion to parse the version
 * field of a key.
 */
using System;
using System.Linq;

using System.IO;
using System.Xml.Linq;

namespace NorvimexFeatures
{
    /// <summary>
    /// Holds a three-part version. Each constructor sets all three numbers, either from its
    /// arguments, from the resource settings, or by parsing a string.
    /// </summary>
    class AppVersion
    {
        private const string Separator = " ";

        //version consists of major version, minor version and patch level number separated by dots
        internal int Major = 0;
        internal int Minor = 0;
        internal int Patch = 0;
        
        internal AppVersion ()
        {
            LoadFromSettings();
        }

        internal AppVersion(int iMajor, int iMinor, int iPatch)
        {
            Major = iMajor;
            Minor = iMinor;
            Patch = iPatch;
        }
        
        //conversion/initialization from string expecting the usual version format
        internal AppVersion (string name)
        {
            // Null or empty input falls back to the resource settings instead of parsing, so new
            // AppVersion("") equals new AppVersion().
            if((name==null)||(name==""))
            { LoadFromSettings(); return;}
            ParseVersion(name, out Major, out Minor, out Patch);
        }
        
        /// <summary>
        /// Each setting goes through int.Parse, so a resource value that is not a plain integer
        /// makes this throw a FormatException.
        /// </summary>
        internal void LoadFromSettings()
        {
            Major = ReadMajorSetting();
            Minor = ReadMinorSetting();
            Patch =  ReadPatchSetting();
        }
        internal static int ReadMajorSetting()
        {
            return(int.Parse(Strings.Resources2.BjzEkkrfDRvE));
        }
        internal static int ReadMinorSetting()
        {
            return (int.Parse(Strings.Resources2.lOswOjRirePg));
        }
        internal static int ReadPatchSetting()
        {
            return (int.Parse(Strings.Resources2.oTLJZXqFvQPF));
        }

        internal string VersionText
        {
            get { return FormatVersion(Major, Minor, Patch); }
        }
        
        internal string DisplayText
        {
            // Joins a resource prefix, the dotted version, and the build label inserted into a
            // resource format string, with single spaces between them.
            get { return Strings.Resources2.UbxgzuhtawXN + " " + VersionText+" " + string.Format(Strings.Resources2.QNkxDnbvWoek, Strings.Resources2.cdfgQMrDdFmv); }
        }
        
        internal string BuildLabel { get { return Strings.Resources2.cdfgQMrDdFmv; } }
        internal string Build { get { return BuildLabel; } }
        
        /// <summary>
        /// Produces the dotted form that ParseVersion reads back; for example, (1, 4, 12) gives
        /// "1.4.12".
        /// </summary>
        internal static string FormatVersion(int iMajor, int iMinor, int iPatch)
        {
            string sTmp = iMajor.ToString() + "." + iMinor.ToString() + "." + iPatch.ToString();
            return (sTmp);

        }
        
        internal static void ParseVersion(string name, out int iMajor, out int iMinor, out int iPatch)
        {
            bool rVal=true;
            // Zeroing first satisfies definite assignment for the out parameters, because the try
            // block can be left before it assigns them.
            iMajor = iMinor = iPatch = 0;
            if (name == null)
                rVal=false;
            else 
            try
            {
                name = name.Trim();
                string[] parts = name.Split(new char[] { '.' });
                iMajor = int.Parse(parts[0]);
                if (parts.Count() > 1)
                    iMinor = int.Parse(parts[1]);
                if (parts.Count() > 2)
                    iPatch = int.Parse(parts[2]);

            }
            catch (System.Exception ex)
            { rVal=false; ex=null; } //exception not needed

            // A null name, an empty part as in "1..2", or a non-numeric part as in "1.x" all end
            // in one ValidationException whose message ends with the offending text.
            if(!rVal)
                throw new ValidationException(Strings.Resources2.hwJmvTMwhYzS+" "+name);
                    
        }


    }

	/// <summary>
	/// One license record. String fields default to empty, Status to EnabledFlag, MaxUsers to 1,
	/// and the version fields to the application's current version.
	/// </summary>
	class LicenseInfo
	{
        internal const string LicensePrefix = "EASK-NORVIMEX-";
        internal const int EnabledFlag = 1;
        internal const int DisabledFlag = 0;
        internal const int UnsetValue = -1;


        /// <summary>
        /// Pads LicenseNumber to five digits in ComputeHash, so 42 becomes "00042"; numbers above
        /// 99999 keep all their digits.
        /// </summary>
        internal const string IdFormat = "00000";
        internal const string OpenParen = "(";
        internal const string CloseParen = ")";

        internal const string OpenBrace = "{";
        internal const string CloseBrace = "}";

        internal const string Underscore = "_";
        internal const string Space = " ";
        internal const string DoubleSpace = "  ";
        internal const string TripleSpace = "   ";
        internal const string XmlExtension = ".xml";

        internal int LicenseNumber;

		internal SoftwareComponent.ComponentKind ProductEdition;
		internal int LicenseFormat;

        internal string LineBreak = System.Environment.NewLine;


        /// <summary>
        /// Status is written to XML and is part of the ComputeHash key, so changing it changes the
        /// key behind the license's file names.
        /// </summary>
        internal int Status = EnabledFlag;

		/// <summary>
		/// Dates are stored as text. The DateTime properties below convert to and from these
		/// strings on every access, and the text itself is what goes into XML, keys and hashes.
		/// </summary>
		internal string ExpiresText = "";
		internal string IssuedText = "";
		internal string Company = "";
        internal string Contact = "";
        internal string Comments = "";
        internal string Reference = "";
        internal string ProductName = "";
        internal string Vendor = "";
        internal string AdditionalInfo = "";

        internal NorvimexFeatures.ProductEdition.EditionLevel LicenseType = NorvimexFeatures.ProductEdition.EditionLevel.edLite;
        /// <summary>
        /// Field initializers run in every constructor, so FromXElement and FromLicenseKey start
        /// from the current version and then overwrite it. A resource value that is not an integer
        /// makes construction throw.
        /// </summary>
        internal int MajorVersion = int.Parse(Strings.Resources2.BjzEkkrfDRvE);
        internal int MinorVersion = int.Parse(Strings.Resources2.lOswOjRirePg);
        internal int PatchVersion = int.Parse(Strings.Resources2.oTLJZXqFvQPF);
        internal int MaxUsers = 1;

        internal string LicenseId = "";
        internal string Source = "";
	
		internal LicenseInfo()
		{
			
		}

		
		internal DateTime ExpiryDate
		{
			get{return(Hierarchy.DateFormatter.LiTQnfGzUSqK(ExpiresText));}
			set{ExpiresText = Hierarchy.DateFormatter.snfgNkxngpeO(value);}
		}
		
		internal DateTime IssueDate
		{
			get{return(Hierarchy.DateFormatter.LiTQnfGzUSqK(IssuedText));}
			set{IssuedText = Hierarchy.DateFormatter.snfgNkxngpeO(value);}
		}
		
		/// <summary>
		/// Adds a day count, parsed from a resource setting, to ExpiryDate. It has no setter and
		/// changes whenever ExpiresText changes.
		/// </summary>
		internal DateTime GraceEndDate
		{
			get{return(ExpiryDate.AddDays(int.Parse(Strings.Resources2.sRHqkBFKtdsV)));}
		}

		/// <summary>
		/// Builds "{id}_(expires)_kind_edition" plus a resource suffix. For example, LicenseId "A1"
		/// and ExpiresText "X" start the result with "{A1}_(X)_".
		/// </summary>
		internal string BuildDescriptor()
		{
			string sId = "{"+LicenseId+"}";
			
			string sExpires = "("+ExpiresText+")";
			string sKind = SoftwareComponent.GetKindName(ProductEdition);
			string sEdition = NorvimexFeatures.ProductEdition.GetEditionName(LicenseType); //license type code

			return (sId +"_"+sExpires +"_"+sKind+"_"+sEdition + " "+Strings.Resources2.AbBAprVYMCAn);
		}

		/// <summary>
		/// Builds a key from number, kind, edition, user count, format, expiry text, id and status,
		/// such as "00042_kind_edition_(5u)_(2e)_(expiry)_{id}_(1)", and passes it to
		/// KeyValidator.ComputeHash. Company, contact, issue date and the version fields are not in
		/// the key, so they have no effect on the result or on the file names built from it.
		/// </summary>
		internal string ComputeHash()
		{
			string sNumber = LicenseNumber.ToString (IdFormat);
			string sKind = SoftwareComponent.GetKindName(ProductEdition);
			string sEdition = NorvimexFeatures.ProductEdition.GetEditionName(LicenseType);
			string sUsers = "("+MaxUsers.ToString()+"u)";
			string sFormat = "("+LicenseFormat.ToString()+"e)";
			string sExpires = "("+ExpiresText+")";
			string sId = "{"+LicenseId+"}";

			string sStatus = "("+Status.ToString()+")";

			string sKey = sNumber+"_"+sKind+"_"+sEdition+"_"+sUsers+"_"+sFormat+"_"+sExpires+"_"+sId+"_"+sStatus;

			return (SecurityUtilities.KeyValidator.ComputeHash(sKey));
		}

        /// <summary>
        /// Both file names share the ComputeHash base and differ only in suffix: ".xml" here, and a
        /// resource suffix in GetKeyFileName. LicenseFileStore checks for that same resource suffix
        /// before it exports or removes a key file.
        /// </summary>
        internal string GetXmlFileName()
        {
            return (ComputeHash() + XmlExtension);
        }

        internal string GetKeyFileName()
        {
            return (ComputeHash() + Strings.Resources2.SePYmsOdPXyV);
        }

		internal bool IsValidFileName(string sName)
		{
			return(SecurityUtilities.KeyValidator.IsValidName(sName));
		}


		/// <summary>
		/// Writes each persisted field as a child of one root element, with element names taken
		/// from resources; kind and edition are written as names. FromXElement reads back exactly
		/// these twenty elements, so a field added here must also be read there.
		/// </summary>
		internal string ToXmlString()
		{
			var xmlTree = new XElement(Strings.Resources2.LgRGVgEgZJZv
						, new XElement(Strings.Resources2.czTuzoYqUruM, Status)
						, new XElement(Strings.Resources2.LfQcFDNosXgq, ProductName)
						, new XElement(Strings.Resources2.NMQUbhaOVDlK, Source)
						, new XElement(Strings.Resources2.RJXkiMzOzAIZ, AdditionalInfo)
						, new XElement(Strings.Resources2.oooQxeNrkakY, LicenseNumber)
						, new XElement(Strings.Resources2.UGYwjwLEPKlj, Company)
						, new XElement(Strings.Resources2.UzDDJICjXlku, ExpiresText)
						, new XElement(Strings.Resources2.SxuBHOtYQnIs, IssuedText)
						, new XElement(Strings.Resources2.NPlIUsCjvEio, Contact)
						, new XElement(Strings.Resources2.EFqGjTyLhJDd, LicenseId)
						, new XElement(Strings.Resources2.pQULkFpuTljM, Comments)
						, new XElement(Strings.Resources2.EQMfKkOfmNBi, Reference)
						, new XElement(Strings.Resources2.HhfXsPwRuoSN, LicenseFormat)
						, new XElement(Strings.Resources2.cXzXIWptaart, MaxUsers)
						, new XElement(Strings.Resources2.sdGdPcuaKXxD, SoftwareComponent.GetKindName(ProductEdition))
						, new XElement(Strings.Resources2.wjscaIxNhLgB, NorvimexFeatures.ProductEdition.GetEditionName(LicenseType))
						, new XElement(Strings.Resources2.LwoERgupNNuN, MajorVersion)
						, new XElement(Strings.Resources2.bxOvdQTqgrsA, MinorVersion)
						, new XElement(Strings.Resources2.SgpdDPLmIUNA, PatchVersion)
						, new XElement(Strings.Resources2.NXbifuvRvnCo, Vendor)
					);
			return(xmlTree.ToString());
		}

		/// <summary>
		/// Writes plain XML and overwrites any existing file. LoadFromXmlFile reads this form;
		/// LoadFromEncodedFile and LoadVerifiedFile expect encoded text instead.
		/// </summary>
		internal void SaveAsXml(string sFileName)
		{
			string sXml = ToXmlString();
			System.IO.File.WriteAllText(sFileName, sXml);
			return;
		}

		/// <summary>
		/// All or nothing: a missing element makes Element return null and .Value throw. That, or
		/// any failed parse, returns null rather than a partly filled record.
		/// </summary>
		internal static LicenseInfo FromXElement(XElement xmlTree)
		{
			LicenseInfo rVal = new LicenseInfo();
			try
			{
				rVal.Status = int.Parse(xmlTree.Element(Strings.Resources2.czTuzoYqUruM).Value);
				rVal.ExpiresText = xmlTree.Element(Strings.Resources2.UzDDJICjXlku).Value;
				rVal.IssuedText = xmlTree.Element(Strings.Resources2.SxuBHOtYQnIs).Value;
				rVal.LicenseNumber = int.Parse(xmlTree.Element(Strings.Resources2.oooQxeNrkakY).Value);
				rVal.Company= xmlTree.Element(Strings.Resources2.UGYwjwLEPKlj).Value;
				rVal.Contact = xmlTree.Element(Strings.Resources2.NPlIUsCjvEio).Value;
				rVal.Comments = xmlTree.Element(Strings.Resources2.pQULkFpuTljM).Value;
				rVal.Reference = xmlTree.Element(Strings.Resources2.EQMfKkOfmNBi).Value;
				rVal.ProductName = xmlTree.Element(Strings.Resources2.LfQcFDNosXgq).Value;
				rVal.Vendor = xmlTree.Element(Strings.Resources2.NXbifuvRvnCo).Value;
				rVal.AdditionalInfo= xmlTree.Element(Strings.Resources2.RJXkiMzOzAIZ).Value;
				
				rVal.ProductEdition = SoftwareComponent.ParseKind(xmlTree.Element(Strings.Resources2.sdGdPcuaKXxD).Value);
				rVal.LicenseType = NorvimexFeatures.ProductEdition.ParseEdition(xmlTree.Element(Strings.Resources2.wjscaIxNhLgB).Value);

				rVal.MajorVersion = int.Parse(xmlTree.Element(Strings.Resources2.LwoERgupNNuN).Value);
				rVal.MinorVersion = int.Parse(xmlTree.Element(Strings.Resources2.bxOvdQTqgrsA).Value);
				rVal.PatchVersion = int.Parse(xmlTree.Element(Strings.Resources2.SgpdDPLmIUNA).Value);
				rVal.MaxUsers = int.Parse(xmlTree.Element(Strings.Resources2.cXzXIWptaart).Value);

				rVal.LicenseFormat = int.Parse(xmlTree.Element(Strings.Resources2.HhfXsPwRuoSN).Value);
				
				rVal.LicenseId = xmlTree.Element(Strings.Resources2.EFqGjTyLhJDd).Value;
				rVal.Source = xmlTree.Element(Strings.Resources2.NMQUbhaOVDlK).Value;

			}
			catch (Exception)
			{
				return null;
			}
			return rVal;
		}

        /// <summary>
        /// Malformed XML or a null string makes XElement.Parse throw, and the result is null, the
        /// same as for a missing element in FromXElement.
        /// </summary>
        internal static LicenseInfo FromXmlString(string sXmlString)
        {
            LicenseInfo rVal = null;
            try
            {
                rVal = FromXElement(XElement.Parse(sXmlString));
            }
            catch (Exception)
            { }
            return rVal;
        }
            
		internal static LicenseInfo LoadFromXmlFile(string sFileName)
		{
			LicenseInfo rVal = null;
			try
			{
				rVal = FromXElement(XElement.Load(sFileName));
			}
			catch (Exception)
			{ }
			return rVal;
		}

		/// <summary>
		/// Reads the whole file, decodes it with TextEncoder and parses the result, without
		/// checking any signature. Read, decode and XML errors all give null.
		/// </summary>
		internal static LicenseInfo LoadFromEncodedFile(string sFileName)
		{
			LicenseInfo rVal = null;
			try
			{
				string sEncoded = System.IO.File.ReadAllText(sFileName);
                rVal = FromXmlString( SecurityUtilities.TextEncoder.Decode(sEncoded) );
			}
			catch (Exception)
			{ }
			return rVal;
		}

        /// <summary>
        /// Accepts a file only if three things hold: the decoded text passes VerifyXmlString, it
        /// parses into a record, and that record's LicenseId occurs in the file path. If verified
        /// text still fails to parse, rVal is null, rVal.LicenseId throws, and the catch returns
        /// null.
        /// </summary>
        internal static LicenseInfo LoadVerifiedFile(string sFileName)
        {
            LicenseInfo rVal = null;
            try
            {
                string sEncoded = System.IO.File.ReadAllText(sFileName);
                string s = SecurityUtilities.TextEncoder.Decode(sEncoded);
                if (SecurityUtilities.XmlSignatureChecks.Verifier.VerifyXmlString(s)) //check signature too
                {
                    rVal = FromXmlString(s);
                    if (sFileName.Contains(rVal.LicenseId))//must be contained in filenamepath
                        return rVal;
                }
            }
            catch (Exception)
            { }
            return null;
        }

        /// <summary>
        /// Expects LicensePrefix followed by encoded text that decodes to at least eight fields
        /// separated by ';'. Fields 0 to 3 become format, company, expiry text and issue text;
        /// fields 5 and 6 are cast to kind and edition; field 7 is the dotted version. For example,
        /// "2;Co;exp;iss;x;1;3;4.2" gives format 2, kind value 1, edition value 3 and version
        /// 4.2.0.
        /// </summary>
        internal static LicenseInfo FromLicenseKey(string sEncryptedSparxFloatingLicenseKey)
        {
            if (string.IsNullOrEmpty(sEncryptedSparxFloatingLicenseKey))
                return (null);
            sEncryptedSparxFloatingLicenseKey=sEncryptedSparxFloatingLicenseKey.Trim();
            if (!sEncryptedSparxFloatingLicenseKey.StartsWith (LicensePrefix))
                return (null);
            string sEncodedTokenGUID=sEncryptedSparxFloatingLicenseKey.Substring(LicensePrefix.Length);
            if (string.IsNullOrEmpty(sEncodedTokenGUID))
                return(null);
            string s = SecurityUtilities.TextEncoder.Decode(sEncodedTokenGUID);
            if (string.IsNullOrEmpty (s))
                return(null);
            string[] parts = s.Split (new char[]{';'});
            if (parts.Length <= 7)
                return (null);

            LicenseInfo model = new LicenseInfo();
            try
            {
                model.LicenseFormat = int.Parse(parts[0]);
                model.Company = parts[1];
                model.ExpiresText = parts[2];
                model.IssuedText = parts[3];
                model.ProductEdition = (SoftwareComponent.ComponentKind)int.Parse(parts[5]);
                model.LicenseType = (NorvimexFeatures.ProductEdition.EditionLevel)int.Parse(parts[6]);
                // An empty version field falls back to the current application version. A
                // malformed one throws ValidationException, which the catch turns into null.
                AppVersion vers = new AppVersion(parts[7]);
                model.MajorVersion = vers.Major;
                model.MinorVersion = vers.Minor;
                model.PatchVersion = vers.Patch; 
            }
            catch (Exception)
            { return null; }

            // Fields the key does not carry, such as LicenseNumber, LicenseId, MaxUsers and
            // Status, keep their constructor defaults.
            return (model);
        }

        internal void SaveAsText(string sFileName)
        {
            string sRes = ToLicenseText ();
            File.WriteAllText(sFileName, sRes);//overwrites, unencoded

            return;
        }

        //sRes is multiline
        internal string ToLicenseText()
        {
            // The Contact, Reference, Vendor, AdditionalInfo and Source lines appear only when
            // their value is non-empty, each indented by TripleSpace. The Comments line is always
            // written, even when it holds only the indentation. The Vendor line also includes
            // ProductName, and the company line adds LicenseNumber in parentheses.
            return (SoftwareComponent.GetKindName(ProductEdition)
                + LineBreak + NorvimexFeatures.ProductEdition.GetEditionName(LicenseType) + " " + Strings.Resources2.AbBAprVYMCAn
                + LineBreak + Strings.Resources2.UbxgzuhtawXN + " " + AppVersion.FormatVersion(MajorVersion, MinorVersion, PatchVersion)

                + LineBreak + Strings.Resources2.sJXgiOQReqxP + LineBreak + Strings.Resources2.QOvjcBCLpumj + " " + ExpiresText + " "
                + LineBreak + Strings.Resources2.NUSATQPZPaxq +" " + IssuedText

                + LineBreak + Strings.Resources2.ObOzAPniWxSp +" " + Company+ " (" + LicenseNumber.ToString() + ")"
                + LineBreak

            + (Contact == "" ? "" : TripleSpace + Contact + LineBreak)
                + TripleSpace + Comments + LineBreak
                    + (Reference == "" ? "" : TripleSpace + Reference + LineBreak)
				+ (Vendor == "" ? "" : TripleSpace + Vendor + " " + ProductName + LineBreak)
                    + (AdditionalInfo == "" ? "" : TripleSpace + AdditionalInfo + LineBreak)
                    + (Source == "" ? "" : TripleSpace + Source+ LineBreak)
            );
        }


	}
}
