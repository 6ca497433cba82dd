/*
 * Byte-array helpers that find a delimiter pattern in a buffer and copy out a fixed number of
 * bytes after it, or the bytes between two delimiters. They also convert between text and
 * windows-1252 bytes. IndexOfBytes is the search that both extraction methods rely on, and both
 * return null rather than throwing when a delimiter is absent.
 */
using System;


namespace Helpers
{
    internal class ByteArrays
    {
        // ### MANAGED HEXADUMP USEFUL INTERNAL METHODS

        internal static bool BytesEqual(byte[] ba1, byte[] ba2)
        {
            // Arrays of different lengths are unequal without any comparison. Otherwise the loop
            // stops at the first mismatch, and the arrays are equal only if it reached the end.
            if (ba1.Length == ba2.Length)
            {
                int i = 0;
                while (i < ba1.Length && (ba1[i] == ba2[i]))
                    i++;
                if (i == ba1.Length)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// A plain search that backs up after a partial match. For source 1 1 2 and pattern 1 2, it
        /// matches at 0, fails at 1, restarts at 1 and returns 1. The pattern must be non-empty.
        /// </summary>
        internal static int IndexOfBytes(byte[] abSource, byte[] abPattern, int iStartIndex)
        {
            int i = 0;
            for (int j = iStartIndex; j < abSource.Length; j++)
            {
                if (abSource[j] == abPattern[i]) i++;
                else
                {
                    j -= i;
                    i = 0;
                }
                if (abPattern.Length == i)
                {
                    return j - abPattern.Length + 1;
                }
            }
            return -1;
        }
        internal static byte[] SubarrayAfterDelimiter(byte[] abSource, byte[] abDelimiter, int iByteCount)
        {
            byte[] resultBytes = null;
            int iIndexFrom = IndexOfBytes(abSource, abDelimiter, 0);
            if (iIndexFrom < 0)
                return resultBytes;
            iIndexFrom += abDelimiter.Length;
            // The result is null when iByteCount is zero or negative. If fewer than iByteCount
            // bytes follow the delimiter, BlockCopy throws.
            int iIndexTo = iIndexFrom + iByteCount - 1;
            if (iIndexFrom >= 0 && iIndexTo >= 0 && iIndexTo >= iIndexFrom)
            {
                resultBytes = new byte[iIndexTo - iIndexFrom + 1];
                Buffer.BlockCopy(abSource, iIndexFrom, resultBytes, 0, iByteCount);
            }
            return resultBytes;
        }
        internal static byte[] BytesBetweenDelimiters(byte[] abSource, byte[] abStartDelimiter, byte[] abdEndDelimiter)
        {
            byte[] resultBytes = null;
            int iIndexFrom = IndexOfBytes(abSource, abStartDelimiter, 0);
            if (iIndexFrom < 0)
                return resultBytes;
            iIndexFrom += abStartDelimiter.Length;
            // A null end delimiter reuses the start delimiter. A missing end and an empty span
            // both give null. Example: source 9 1 2 9 with start delimiter 9 yields 1 2.
            int iIndexTo = IndexOfBytes(abSource, abdEndDelimiter ?? abStartDelimiter, iIndexFrom) - 1;
            int iBytesToCopyCount = iIndexTo - iIndexFrom + 1;
            if (iIndexFrom >= 0 && iIndexTo >= 0 && iIndexTo >= iIndexFrom)
            {
                resultBytes = new byte[iIndexTo - iIndexFrom + 1];
                Buffer.BlockCopy(abSource, iIndexFrom, resultBytes, 0, iBytesToCopyCount);
            }
            return resultBytes;
        }
        internal static string DecodeBytesAsText(byte[] bytes)
        {
            return System.Text.Encoding.GetEncoding("windows-1252").GetString(bytes);
        }

        internal static byte[] EncodeTextAsBytes(string str)
        {
            return System.Text.Encoding.GetEncoding("windows-1252").GetBytes(str);
        }

    }
}
