// Stand-in for the maker's shared library ClrLib (not to be had): zip files, handed on to System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ClrLib
{
    /// <summary>
    /// Reads a zip into a folder, or collects files and writes them into a new zip.
    /// </summary>
    public class ZipSystem
    {
        private string m_sZipPath;
        private readonly List<string> m_files = new List<string>();

        public void vLoad(string sZipPath)
        {
            if (!File.Exists(sZipPath))
            {
                throw new FileNotFoundException(sZipPath);
            }
            m_sZipPath = sZipPath;
        }

        /// <summary>
        /// Extracts the loaded zip into sDirectory, overwriting files already there.
        /// </summary>
        public void vExtract(string sDirectory)
        {
            using (ZipArchive archive = ZipFile.OpenRead(m_sZipPath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string sTarget = Path.Combine(sDirectory, entry.FullName.Replace('\\', '/'));
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(sTarget);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
                    entry.ExtractToFile(sTarget, true);
                }
            }
        }

        /// <summary>
        /// Adds a file to the root of the zip that vCompress writes.
        /// </summary>
        public void vAddFile(string sFile)
        {
            m_files.Add(sFile);
        }

        public void vCompress(string sZipPath)
        {
            File.Delete(sZipPath);
            using (ZipArchive archive = ZipFile.Open(sZipPath, ZipArchiveMode.Create))
            {
                foreach (string sFile in m_files)
                {
                    archive.CreateEntryFromFile(sFile, Path.GetFileName(sFile));
                }
            }
        }

        public void CompressDirectory(string sDirectory, string sZipPath, bool boIncludeBaseDirectory)
        {
            File.Delete(sZipPath);
            ZipFile.CreateFromDirectory(sDirectory, sZipPath, CompressionLevel.Optimal, boIncludeBaseDirectory);
        }
    }
}
