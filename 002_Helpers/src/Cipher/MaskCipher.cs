/*
 * Encrypts a string by adding a per-byte shift taken from a repeating mask, and puts a checksum
 * character of the plaintext in front. Decryption strips that character, reverses the shift and
 * returns the plaintext only when its recomputed checksum equals the stripped character. Text
 * passes through windows-1252 in both directions, so each character is one byte. Shifted values of
 * 92 or 34 are swapped for 31 or 30, and swapped back before the shift is undone.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Cipher
{
    internal class MaskCipher
    {

        /// <summary>
        /// A checksum mismatch yields "". Decryption needs a non-empty input, because
        /// StripFirstChar calls Substring(1).
        /// </summary>
        internal static string ProcessWithChecksum(string sToBeEncrypted, string sMask, bool bEncrypt)
        {
            string sResult = "";

            if (bEncrypt)
            {
                string sEncrypted = XorWithMask(sToBeEncrypted, sMask, bEncrypt);
                sResult = ComputeChecksumChar(sToBeEncrypted) + sEncrypted;
            }
            else
            {
                string sDecrypted = XorWithMask(StripFirstChar(sToBeEncrypted), sMask, bEncrypt);
                string sCheckSum = TakeFirstChar(sToBeEncrypted);

                if (ComputeChecksumChar(sDecrypted) == sCheckSum)
                    sResult = sDecrypted;
            }
            return sResult;
        }

        internal static string XorWithMask(string sToBeEncrypted, string sMask, bool bEncrypt)
        {
            byte[] abToBeEncrypted = CipherTextToBytes(sToBeEncrypted);
            byte[] abMask = ResizeBytes(System.Text.Encoding.ASCII.GetBytes(sMask), abToBeEncrypted.Length);
            Int32 iLength = abToBeEncrypted.Length;
            byte[] abEncrypted = new byte[iLength];

            for (int i = 0; i < iLength; i++)
            {
                abEncrypted[i] = ShiftByte(abToBeEncrypted[i], abMask[i], bEncrypt);
            }
            return BytesToCipherText(abEncrypted);
        }

        /// <summary>
        /// The shift is the character code of the last decimal digit of the mask byte, so it lies
        /// between 48 and 57. For example, mask 'a' (97) ends in '7', code 55, and plaintext 'A'
        /// (65) becomes 120. Because every shift is at least 48, an unsubstituted encrypted byte is
        /// never 30 or 31, so decryption can restore 92 and 34 without ambiguity.
        /// </summary>
        internal static byte ShiftByte(byte byteToBeEncrypted, byte byteMask, bool bEncrypt)
        {
            string sByteMask = byteMask.ToString();
            int iByteMask = Convert.ToInt32(Convert.ToByte(sByteMask[sByteMask.Length - 1]));

            int iByteToBeEncrypted = Convert.ToInt32(byteToBeEncrypted);
            int iEncodedByte;

            if (bEncrypt)
            {
                iEncodedByte = iByteToBeEncrypted + iByteMask;
                if (iEncodedByte == 92)     //  backslash character -> substitute it by a control char
                    iEncodedByte = 31;       //  let's use a char, which has a small chance to appear in a key
                else if (iEncodedByte == 34)    //  undesirable character
                    iEncodedByte = 30;
            }
            else
            {
                if (iByteToBeEncrypted == 31)       //  backslash character was substituted by that one
                    iByteToBeEncrypted = 92;
                else if (iByteToBeEncrypted == 30)     //  undesired character was substituted by that one
                    iByteToBeEncrypted = 34;

                iEncodedByte = iByteToBeEncrypted - iByteMask;
            }

            // A sum above 255 or a difference below 0 makes Convert.ToByte throw
            // OverflowException.
            return Convert.ToByte(iEncodedByte);
        }

        /// <summary>
        /// Repeats the source cyclically: "ab" stretched to length 5 gives a b a b a. The source
        /// must be non-empty whenever the desired length is positive.
        /// </summary>
        private static byte[] ResizeBytes(byte[] bytesToBeResized, int desiredLength)
        {
            Int32 iResizeLength = bytesToBeResized.Length;
            byte[] abResized = new byte[desiredLength];
            int iNewIndex = 0;
            int iOldindex = 0;

            while (iNewIndex < desiredLength)
            {
                if (iOldindex >= iResizeLength)
                    iOldindex = 0;
                abResized[iNewIndex] = bytesToBeResized[iOldindex];
                iNewIndex++;
                iOldindex++;
            }
            return abResized;
        }
        internal static string BytesToCipherText(byte[] bytes)
        {
            return Encoding.GetEncoding("windows-1252").GetString(bytes);
        }
        internal static byte[] CipherTextToBytes(string str)
        {
            return Encoding.GetEncoding("windows-1252").GetBytes(str);
        }
        internal static string ComputeChecksumChar(string s)
        {
            byte[] ab = CipherTextToBytes(s);
            int iLength = ab.Length;
            int iCode = 0;
            byte[] abReturn = new byte[1];
            int iByteReturn;

            for (int i = 0; i < iLength; i++)
            {
                // The sum may wrap on int overflow, and a negative value has its sign flipped.
                // Then % 81 + 32 maps it into 32 to 112, before the same substitutions that
                // ShiftByte uses.
                iCode += 999671 * ab[i];
            }
            if (iCode < 0)
                iCode *= -1;

            iByteReturn = iCode % 81 + 32;

            if (iByteReturn == 92)      // backslash char is substituted by a control char
                iByteReturn = 31;      //  let's use a char, which has a small chance to appear in a key
            else if (iByteReturn == 34)    //  undesirable character
                iByteReturn = 30;

            try
            {
                abReturn[0] = Convert.ToByte(iByteReturn);
            }
            catch (Exception)
            {
            }

            return BytesToCipherText(abReturn);
        }

        internal static string StripFirstChar(string s)
        {
            return s.Substring(1);
        }    //  mds24 -> ds24

        internal static string TakeFirstChar(string s)
        {
            return s.Remove(1);
        }       //  mds24 -> m
    }
}
