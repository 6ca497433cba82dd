/*
 * Wraps System.IO.Compression for four tasks: zipping a file on disk, packing a byte array as a
 * single zip entry in memory, reading back the first entry of an in-memory zip, and gzip
 * compression of byte arrays. ZipBytes and UnzipBytes form a pair: a buffer packed by the first
 * comes back out of the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.IO;

namespace Norvimex.Reporting
{
    class ArchiveUtil
    {
        /// <summary>
        /// Same name as the default entry name in ZipBytes.
        /// </summary>
        internal const string DefaultEntryName = "str.dat";

        internal static string CompressFileToZip(string sourceFile, string sOutPutZipFilePath)
        {
            try
            {
                // FileMode.Create overwrites an existing zip at this path.
                using (System.IO.FileStream zipToOpen = new System.IO.FileStream(sOutPutZipFilePath, System.IO.FileMode.Create))
                {
                    using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
                    {
                        archive.CreateEntryFromFile(sourceFile, Path.GetFileName(sourceFile));
                    }
                }
            }
            catch
            {
                // Any failure yields null instead of an exception; success returns the output
                // path.
                return null;
            }

            return sOutPutZipFilePath;
        }


        internal static byte[] ZipBytes(byte[] zippedBuffer, string sZipEntryName = "str.dat")
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen is true, so ms is still usable after the archive is disposed. That
                // disposal writes the zip central directory, which is why ToArray runs after the
                // inner using block.
                using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    using (var entryStream = archive.CreateEntry(sZipEntryName).Open())
                    {
                        using (var binaryWriter = new BinaryWriter(entryStream, System.Text.Encoding.UTF7))
                        {
                            binaryWriter.Write(zippedBuffer);
                        }
                    }
                }

                return ms.ToArray();
            }
        }
        internal static byte[] UnzipBytes(byte[] zippedBuffer)
        {
            using (var zippedStream = new MemoryStream(zippedBuffer))
            {
                using (var archive = new ZipArchive(zippedStream))
                {
                    // Only the first entry is read; an archive with no entries gives null.
                    var entry = archive.Entries.FirstOrDefault();

                    if (entry != null)
                    {
                        using (var unzippedEntryStream = entry.Open())
                        {
                            using (var ms = new MemoryStream())
                            {
                                unzippedEntryStream.CopyTo(ms);
                                return ms.ToArray();
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }



        internal static byte[] GzipCompress(byte[] data/*uncompressed*/)
        {
            using (var uncompressedDataStream = new MemoryStream())
            {
                using (var compressedDataStream = new GZipStream(uncompressedDataStream, CompressionMode.Compress))
                {
                    compressedDataStream.Write(data, 0, data.Length);
                    // Closing flushes the gzip trailer into the memory stream. ToArray still works
                    // on a closed MemoryStream, so the result is complete.
                    compressedDataStream.Close();

                    return uncompressedDataStream.ToArray();
                }
            }
        }
        internal static byte[] GzipDecompress(byte[] data/*compressed*/)
        {
            using (var compressedDataStream = new MemoryStream(data))
            {
                using (var uncompressedDataStream = new GZipStream(compressedDataStream, CompressionMode.Decompress))
                {
                    using (var outputStream = new MemoryStream())
                    {
                        // Decompresses the whole stream into a new buffer, because the final size
                        // is not known in advance.
                        uncompressedDataStream.CopyTo(outputStream);
                        return outputStream.ToArray();
                    }
                }
            }
        }
    }
}
