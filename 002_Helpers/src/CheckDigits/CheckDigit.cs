/*
 * Builds and checks a one-character suffix for names. ComputeCheckDigit derives that character
 * from the digits of a name, and AppendCheckDigit attaches it. BuildCheckedPath applies the suffix
 * to the file-name part of a path and keeps the directory and extension. HasValidCheckDigit splits
 * off the last character of the file name, recomputes it from the rest and compares the two.
 */
using System.Linq;

namespace CheckDigits
{
    internal class CheckDigit
    {
        internal static string AppendCheckDigit(string sName)
        {
            if (sName == "")
                return "";

            return sName + ComputeCheckDigit(sName);
        }

        /// <summary>
        /// Example: "C:\x\12.lic" becomes "C:\x\12p.lic". With no directory part, the result starts
        /// with a backslash.
        /// </summary>
        internal static string BuildCheckedPath(string sName)
        {
            string sDirectory = Helpers.PathParts.GetDirectory(sName);
            string sFolderName = Helpers.PathParts.GetNameWithoutExtension(sName);
            string sExtension = Helpers.PathParts.GetExtension(sName);

            if (sFolderName == "")
                return "";

            string sFolderNameLic = AppendCheckDigit(sFolderName);

            return sDirectory + @"\" + sFolderNameLic + sExtension;
        }

        internal static bool HasValidCheckDigit(string sName)
        {
            string sFolder = Helpers.PathParts.GetNameWithoutExtension(sName);

            if (sFolder == "")
                return false;

            // A one-character name leaves an empty rest, whose computed digit is "", so it never
            // matches.
            string sReversed = sFolder.Substring(0, sFolder.Length - 1);
            string sControlChar = sFolder.Substring(sFolder.Length - 1);
            string sMaskReversed = ComputeCheckDigit(sReversed);

            return sControlChar == sMaskReversed;
        }

        internal static string ComputeCheckDigit(string sName)
        {
            if (sName == "")
                return "";

            long lMask = 0;
            // Digits are weighted from the right: even positions are multiplied by 7 and odd
            // positions are divided by 3 as integers. For "12", the reversed "21" gives 2*7 + 1/3
            // = 14, and 14 % 22 + 98 = 112, which is 'p'.
            var aReversed = sName.Reverse().ToArray(); // original string reversed
            for (int i = 0; i < aReversed.Length; i++)
            {
                // -- all reversed numbers are multiplied by opposite number and added
                int iItern = (int)char.GetNumericValue(aReversed[i]);
                lMask += i % 2 == 0 ? iItern * 7 : iItern / 3;
            }
            // -- taking the remainder from the division by 22 and adding 98 -> so the returning result is in the range of ASCII characters [98-119]
            char cResult = (char)(lMask % 22 + 98);
            return cResult.ToString();
        }
    }
}
