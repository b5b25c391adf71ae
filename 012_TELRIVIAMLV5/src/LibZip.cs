/*
 * Builds and reads zip archives through System.IO.Packaging, with each file stored as one package
 * part. The create methods open or create the archive, replace any part with the same name, and
 * copy file bytes in through CopyStream. CreateZip names parts by file name alone, while
 * CreateZipWithSubdirectories names them by the path relative to the source folder. The extract
 * methods open the archive read-only and copy part contents in 4096-byte chunks. They either
 * flatten names through CreateFilenameFromUri or rebuild the folder tree from the part URI.
 */
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLFileManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;

/// <summary> Namespace: TELRIVIA.MLV5 </summary>
namespace TELRIVIA.MLV5
{

    /// <summary>
    /// Zip archive helpers
    /// </summary>
    public sealed class LibZip
    {
        /// <summary>
        /// Upper bound, in bytes, on the copy buffers; CopyStream uses a smaller buffer for shorter
        /// files.
        /// </summary>
        private const long BUFFER_SIZE = 4096;

        /// <summary>
        /// Create Zip
        /// </summary>
        /// <param name="sZipFilePath">string</param>
        /// <param name="sFolder">string</param>
        /// <param name="bAppend">bool</param>
        public static void CreateZip(string sZipFilePath, string sFolder, bool bAppend = false)
        {
            // Only files directly in sFolder are included; files in subfolders are not added.
            List<string> oFiles = Directory.EnumerateFiles(sFolder, "*.*", SearchOption.TopDirectoryOnly).Select(file => file).ToList();

            using (Package package = Package.Open(sZipFilePath, FileMode.OpenOrCreate))
            {
                // Without append, every existing part is removed first, so the archive holds only
                // this folder's files. ToList snapshots the parts so that deleting does not change
                // the collection being enumerated.
                if (bAppend == false)
                {
                    foreach (PackagePart o in package.GetParts().ToList())
                    {
                        package.DeletePart(o.Uri);
                    }
                }

                foreach (string sPath in oFiles)
                {
                    // The part name is the bare file name, e.g. C:\data\a.txt becomes /a.txt. An
                    // existing part of that name is deleted so the new content replaces it.
                    Uri oUriTarget = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(sPath), UriKind.Relative));
                    if (package.PartExists(oUriTarget))
                    {
                        package.DeletePart(oUriTarget);
                    }
                    // Parts get an empty content type and normal compression.
                    PackagePart packagePart = package.CreatePart(oUriTarget, "", CompressionOption.Normal);

                    using (FileStream fileStream = new FileStream(sPath, FileMode.Open, FileAccess.Read))
                    {
                        using (Stream stream = packagePart.GetStream())
                        {
                            LibZip.CopyStream(fileStream, stream);
                        }
                    }
                }
            }
        }

        public static void CreateZipWithSubdirectories(string sZipFilePath, string sFolder)
        {
            // Files from all nested folders are included.
            List<string> oFiles = Directory.EnumerateFiles(sFolder, "*.*", SearchOption.AllDirectories)
                .Select(file 
                    => file)
                .ToList();

            // Unlike CreateZip, existing parts are kept; only parts whose names match a file being
            // added are replaced.
            using (Package package = Package.Open(sZipFilePath, FileMode.OpenOrCreate))
            {
                foreach (string sPath in oFiles)
                {
                    // The part name comes from the path CommonIO.GetRelativePath returns for the
                    // file and sFolder, so the subfolder layout is kept in the part URI.
                    Uri oUriTarget = PackUriHelper.CreatePartUri(new Uri(CommonIO.GetRelativePath(sPath, sFolder), UriKind.Relative));
                    if (package.PartExists(oUriTarget))
                    {
                        package.DeletePart(oUriTarget);
                    }

                    PackagePart oPackagePart = package.CreatePart(oUriTarget, "", CompressionOption.Normal);
                    using (FileStream fileStream = new FileStream(sPath, FileMode.Open, FileAccess.Read))
                    {
                        using (Stream stream = oPackagePart.GetStream())
                        {
                            LibZip.CopyStream(fileStream, stream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add File To Zip
        /// </summary>
        /// <param name="sZipFilePath">string</param>
        /// <param name="sFilePath">string</param>
        public static void AddFileToZip(string sZipFilePath, string sFilePath)
        {
            using (Package package = Package.Open(sZipFilePath, FileMode.OpenOrCreate))
            {
                // The part name is the file's name alone, so adding a same-named file from another
                // folder replaces the earlier part.
                Uri oPathUri = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(sFilePath), UriKind.Relative));

                // Delete the Part if it already exists
                if (package.PartExists(oPathUri))
                {
                    package.DeletePart(oPathUri);
                }
                PackagePart packagePart = package.CreatePart(oPathUri, "", CompressionOption.Normal);

                using (FileStream fileStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (Stream oStream = packagePart.GetStream())
                    {
                        LibZip.CopyStream(fileStream, oStream);
                    }
                }
            }
        }

        /// <summary>
        /// Extract
        /// </summary>
        /// <param name="sZipFilePath">string</param>
        /// <param name="sFileName">string</param>
        /// <param name="sOutputFolder">string</param>
        public static void Extract(string sZipFilePath, string sFileName, string sOutputFolder)
        {
            // The output folder is created if missing, and DirectoryInfo.Create also creates any
            // missing parent folders.
            if (!Directory.Exists(sOutputFolder))
            {
                DirectoryInfo oDirectoryInfo = new DirectoryInfo(sOutputFolder);
                oDirectoryInfo.Create();
            }

            using (Package package = Package.Open(sZipFilePath, FileMode.Open, FileAccess.Read))
            {
                foreach (PackagePart packagePart in package.GetParts())
                {
                    // A part matches when its sanitized last URI segment equals the file name of
                    // sFileName, as compared by Library.EqualsFilePath. Any folder portion of
                    // sFileName is ignored.
                    if (Library.EqualsFilePath(Path.GetFileName(sFileName), CreateFilenameFromUri(packagePart.Uri)))
                    {
                        // The output file takes the requested name. If several parts match, each
                        // is written in turn and the last one wins.
                        string sFilename = Path.Combine(sOutputFolder, Path.GetFileName(sFileName));

                        // File.Create overwrites an existing file of that name.
                        using (Stream readStream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
                        using (Stream writeStream = System.IO.File.Create(sFilename))
                        {
                            byte[] buff = new byte[BUFFER_SIZE];
                            int bytes;
                            // Read returns 0 only at the end of the part stream, which ends the
                            // copy.
                            while ((bytes = readStream.Read(buff, 0, buff.Length)) > 0)
                            {
                                writeStream.Write(buff, 0, bytes);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extract All
        /// </summary>
        /// <param name="sZipFilePath">string</param>
        /// <param name="sOutputFolder">string</param>
        public static void ExtractAll(string sZipFilePath, string sOutputFolder)
        {
            if (!Directory.Exists(sOutputFolder))
            {
                DirectoryInfo oDirectoryInfo = new DirectoryInfo(sOutputFolder);
                oDirectoryInfo.Create();
            }

            using (Package package = Package.Open(sZipFilePath, FileMode.Open, FileAccess.Read))
            {
                foreach (PackagePart packagePart in package.GetParts())
                {
                    // Folders in part names are dropped, so parts with the same file name in
                    // different folders overwrite one another in sOutputFolder.
                    string sFilename = Path.Combine(sOutputFolder, CreateFilenameFromUri(packagePart.Uri));

                    using (Stream readStream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
                    using (Stream writeStream = System.IO.File.Create(sFilename))
                    {
                        byte[] buff = new byte[BUFFER_SIZE];
                        int bytes;
                        while ((bytes = readStream.Read(buff, 0, buff.Length)) > 0)
                        {
                            writeStream.Write(buff, 0, bytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ExtractAll, folders in part names are recreated under sOutputFolder.
        /// </summary>
        public static void ExtractAllWithSubdirectories(string sZipFilePath, string sOutputFolder)
        {
            if (!Directory.Exists(sOutputFolder))
            {
                DirectoryInfo oDirectoryInfo = new DirectoryInfo(sOutputFolder);
                oDirectoryInfo.Create();
            }

            using (Package package = Package.Open(sZipFilePath, FileMode.Open, FileAccess.Read))
            {
                foreach (PackagePart packagePart in package.GetParts())
                {
                    // The part URI is turned into a path relative to the output folder; escaped
                    // characters are decoded back to their original form.
                    string sFilename = Path.Combine(sOutputFolder, Uri.UnescapeDataString(packagePart.Uri.ToString()).TrimStart('/').Replace('/', '\\'));

                    using (Stream readStream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
                    {
                        // The part's parent folders are created before writing, e.g. part
                        // /sub/a.txt becomes sOutputFolder\sub\a.txt.
                        FileInfo finfo = new FileInfo(sFilename);
                        string strDirectory = finfo.DirectoryName;
                        if(!Directory.Exists(strDirectory))
                        {
                            Directory.CreateDirectory(strDirectory);
                        }
                        using (Stream writeStream = System.IO.File.Create(sFilename))
                        {
                            byte[] buff = new byte[BUFFER_SIZE];
                            int bytes;
                            while ((bytes = readStream.Read(buff, 0, buff.Length)) > 0)
                            {
                                writeStream.Write(buff, 0, bytes);
                            }
                        }
                    }                    
                }
            }
        }
        /// <summary>
        /// Copy Stream
        /// </summary>
        /// <param name="oInputStream">FileStream</param>
        /// <param name="oOutputStream">Stream</param>
        private static void CopyStream(FileStream oInputStream, Stream oOutputStream)
        {
            // The buffer is the smaller of the file length and BUFFER_SIZE, so a 100-byte file
            // uses a 100-byte buffer. An empty file gets a zero-length buffer whose first Read
            // returns 0, which leaves the part empty.
            long fileBufferSize = oInputStream.Length < BUFFER_SIZE ? oInputStream.Length : BUFFER_SIZE;

            int bytesRead = 0;
            byte[] buffer = new byte[fileBufferSize];
            while ((bytesRead = oInputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                oOutputStream.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// Uri Create Filename
        /// </summary>
        /// <param name="oUri">Uri</param>
        /// <returns>string</returns>
        private static string CreateFilenameFromUri(Uri oUri)
        {
            char[] array = Path.GetInvalidFileNameChars();
            string sLastSegment = Path.GetFileName(oUri.OriginalString);
            StringBuilder stringBuilder = new StringBuilder(sLastSegment.Length);
            foreach (char c in sLastSegment)
            {
                // Only the last path segment is kept, and characters that are invalid in file
                // names are then removed from it.
                if (Array.IndexOf<char>(array, c) < 0)
                {
                    stringBuilder.Append(c);
                }
            }
            // The result may be an empty string when every character was removed.
            return Path.GetFileName(stringBuilder.ToString());
        }

        
    }
}
