// Stand-in for the CAD host's bridge assembly (weldavik.bridge): the host's string table and folders.
using System.Collections.Generic;

namespace weldavik.bridge
{
    public interface ILocalization
    {
        string localize(string sSection, string sId);
    }

    /// <summary>
    /// The host's string table; this stand-in has no texts and returns the id.
    /// </summary>
    public class Localization : ILocalization
    {
        public string localize(string sSection, string sId)
        {
            return sId;
        }
    }

    /// <summary>
    /// The folders the host hands to a plug-in.
    /// </summary>
    public interface IDirectories
    {
        string projectDirectory();
        IEnumerable<string> iniDirectories();
        /// <summary>
        /// The full path of the file in the project, user or system folders, or null.
        /// </summary>
        string findFileLocation(string sFileName, bool boProject, bool boUser, bool boSystem);
    }
}
