using System.Security.Cryptography;
using System.Text;

namespace SecurityUtilities
{
    /// <summary>
    /// Names of licence files: the stored name is a hash of the licence fields followed by the
    /// check digit that the licence store (CheckDigits.CheckDigit) requires on import.
    /// </summary>
    internal static class KeyValidator
    {
        internal static string ComputeHash(string sSource)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(sSource)))
                {
                    hex.Append(b.ToString("X2"));
                }
                return CheckDigits.CheckDigit.AppendCheckDigit(hex.ToString());
            }
        }

        internal static bool IsValidName(string sName)
        {
            return CheckDigits.CheckDigit.HasValidCheckDigit(sName);
        }
    }

    /// <summary>
    /// Licence keys, licence files and the packed resource text are encoded with a scheme the
    /// sources do not hold, so nothing decodes: the result is always null.
    /// </summary>
    internal static class TextEncoder
    {
        internal static string Decode(string sEncoded)
        {
            return null;
        }
    }

    internal static class XmlSignatureChecks
    {
        /// <summary>
        /// Licence XML must carry the vendor's signature; the public key that checks it is not part
        /// of the sources, so no text passes.
        /// </summary>
        internal static class Verifier
        {
            internal static bool VerifyXmlString(string sXml)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Stored SQL statements that are not plain text are encoded with a scheme the sources do not
    /// hold, so nothing decodes: the result is always null.
    /// </summary>
    internal static class BMBYiZmrlNuC
    {
        internal static string EncryptDecrypt(string sText, string sKey)
        {
            return null;
        }
    }
}
