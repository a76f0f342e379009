/*
 * Gives each test its own temporary folder, which Dispose deletes, plus a control lookup by name,
 * and a localization that returns each string id unchanged.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ClrLib.Localization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh folder for one test, deleted afterwards, and the shared test helpers.
    /// </summary>
    public class TestFolder : IDisposable
    {
        public string Path { get; private set; }

        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "knx-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Combine(params string[] parts)
        {
            string sPath = Path;
            foreach (string sPart in parts)
                sPath = System.IO.Path.Combine(sPath, sPart);
            return sPath;
        }

        public void Dispose()
        {
            // An IOException is swallowed, so a file still in use leaves the folder behind rather
            // than failing the test.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }

        public static T Find<T>(Control root, string sName) where T : Control
        {
            // Searches all descendants, and index 0 throws if no control has that name.
            return (T)root.Controls.Find(sName, true)[0];
        }
    }

    public class IdLocalization : ILocalizationWrapper
    {
        public string Localize(string sStringId)
        {
            return sStringId;
        }
    }
}
