// Stand-in for the maker's shared library ClrLib (not to be had): the host's folders, read from WeldavikMain.ini.
using System;
using System.Collections.Generic;
using System.IO;

namespace ClrLib
{
    /// <summary>
    /// Reads the [Paths] section of WeldavikMain.ini: Project= (current project folder), User=
    /// (user folder) and System= (system folders separated by ';'). A missing file leaves all empty.
    /// </summary>
    public class WeldavikFileLocations
    {
        private readonly List<string> m_sysFolders = new List<string>();

        public string sCurrentProjectPath { get; private set; }
        public string sUserPath { get; private set; }
        public string sIniPath { get; private set; }

        public WeldavikFileLocations(IFileSystem fileSystem, string sIniFile)
        {
            sIniPath = Path.GetDirectoryName(sIniFile);
            if (!fileSystem.boFileExists(sIniFile))
            {
                return;
            }
            bool boInPaths = false;
            foreach (string sRawLine in fileSystem.ReadAllLines(sIniFile))
            {
                string sLine = sRawLine.Trim();
                if (sLine.StartsWith("["))
                {
                    boInPaths = sLine.Equals("[Paths]", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int iEquals = sLine.IndexOf('=');
                if (!boInPaths || iEquals < 0)
                {
                    continue;
                }
                string sKey = sLine.Substring(0, iEquals).Trim();
                string sValue = sLine.Substring(iEquals + 1).Trim();
                if (sKey.Equals("Project", StringComparison.OrdinalIgnoreCase))
                    sCurrentProjectPath = sValue;
                else if (sKey.Equals("User", StringComparison.OrdinalIgnoreCase))
                    sUserPath = sValue;
                else if (sKey.Equals("System", StringComparison.OrdinalIgnoreCase))
                    m_sysFolders.AddRange(sValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// The first system folder that holds the file, or null.
        /// </summary>
        public string sGetDirectoryInSysFoldersForFile(string sFileName)
        {
            foreach (string sFolder in m_sysFolders)
            {
                if (File.Exists(Path.Combine(sFolder, sFileName)))
                {
                    return sFolder;
                }
            }
            return null;
        }
    }
}
