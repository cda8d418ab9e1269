/*
 * GZip-compresses or decompresses files one at a time, writing each result beside its source.
 * CompressFiles hands each file matching the mask to Compress, which appends the extension of
 * outputPath to the file's full name. DecompressFiles hands each match to Decompress, which
 * removes the last extension.
 */
using System.Collections.Generic;
using System.IO;


namespace C_UsLibPublic
{
    public class C_Zip
    {
        /// <summary>
        /// Only the extension of outputPath is used, so "x.gz" turns a.txt into a.txt.gz in
        /// dirpath; no single archive is made.
        /// </summary>
        public static void CompressFiles(string dirpath, string fileMask, string outputPath)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(dirpath);
            foreach (FileInfo fi in dirInfo.GetFiles(fileMask))
            {
                Compress(fi, Path.GetExtension(outputPath));
            }
        }

        public static void DecompressFiles(string dirpath, string fileMask)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(dirpath);
            foreach (FileInfo fi in dirInfo.GetFiles(fileMask))
            {
                Decompress(fi);
            }
        }

        /// <summary>
        /// Hidden files, and files whose extension exactly and case-sensitively equals
        /// fileExtension, are skipped, though they are opened for reading first. An existing target
        /// file is overwritten.
        /// </summary>
        public static void Compress(FileInfo fi, string fileExtension)
        {
            using (FileStream sourceFile = fi.OpenRead())
            {
                if (((File.GetAttributes(fi.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                & (fi.Extension != fileExtension))
                {
                    using (FileStream destinationFile = File.Create(fi.FullName + fileExtension))
                    {
                        using (System.IO.Compression.GZipStream compressionStream = new System.IO.Compression.GZipStream(destinationFile, System.IO.Compression.CompressionMode.Compress))
                        {
                            // Copies in 4096-byte chunks; the GZipStream is closed before its
                            // file, so the compressed data is complete when the file closes.
                            byte[] readBytes = new byte[4096];
                            int numRead;
                            while ((numRead = sourceFile.Read(readBytes, 0, readBytes.Length)) != 0)
                            {
                                compressionStream.Write(readBytes, 0, numRead);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every file is read as GZip data, so a file in another format makes Read throw
        /// InvalidDataException. The output name drops only the last extension and overwrites any
        /// file with that name.
        /// </summary>
        public static void Decompress(FileInfo fi)
        {
            using (FileStream sourceFile = fi.OpenRead())
            {
                string fileName = fi.FullName;
                string newFileName = fileName.Remove(fileName.Length - fi.Extension.Length);

                using (FileStream destinationFile = File.Create(newFileName))
                {
                    using (System.IO.Compression.GZipStream decompressionStream = new System.IO.Compression.GZipStream(sourceFile, System.IO.Compression.CompressionMode.Decompress))
                    {
                        byte[] readBytes = new byte[4096];
                        int numRead;
                        while ((numRead = decompressionStream.Read(readBytes, 0, readBytes.Length)) != 0)
                        {
                            destinationFile.Write(readBytes, 0, numRead);
                        }
                    }
                }
            }
        }


    }
}
