// Stand-in for the maker's shared library ClrLib (not to be had): file system access and temp folders.
using System;
using System.IO;

namespace ClrLib
{
    /// <summary>
    /// The file operations that the settings readers need.
    /// </summary>
    public interface IFileSystem
    {
        bool boFileExists(string sPath);
        string[] ReadAllLines(string sPath);
    }

    /// <summary>
    /// IFileSystem on the local disk.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        public bool boFileExists(string sPath)
        {
            return File.Exists(sPath);
        }

        public string[] ReadAllLines(string sPath)
        {
            return File.ReadAllLines(sPath);
        }

        /// <summary>
        /// A new empty folder under the temp path; Dispose deletes it with its contents.
        /// </summary>
        public class TempDir : IDisposable
        {
            public string Path { get; private set; }

            public TempDir()
            {
                Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path);
            }

            public void Dispose()
            {
                if (Directory.Exists(Path))
                {
                    Directory.Delete(Path, true);
                }
            }
        }
    }
}
