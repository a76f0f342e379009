// Stand-in for the maker's shared library ClrLib (not to be had): the store of window layouts.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ClrLib
{
    /// <summary>
    /// Keeps each form's location and size by its name in uistore.dat in the user folder: one
    /// line "name;x;y;width;height" per form.
    /// </summary>
    public class WeldavikUIStore
    {
        private readonly string m_sStorePath;
        private readonly Dictionary<string, Rectangle> m_bounds = new Dictionary<string, Rectangle>();

        public WeldavikUIStore(string sUserPath)
        {
            m_sStorePath = Path.Combine(sUserPath ?? Path.GetTempPath(), "uistore.dat");
            if (File.Exists(m_sStorePath))
            {
                foreach (string sLine in File.ReadAllLines(m_sStorePath))
                {
                    string[] parts = sLine.Split(';');
                    m_bounds[parts[0]] = new Rectangle(int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]));
                }
            }
        }

        /// <summary>
        /// Gives the form the stored bounds, if there are any.
        /// </summary>
        public void LoadFormData(Form form)
        {
            Rectangle bounds;
            if (m_bounds.TryGetValue(form.Name, out bounds))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }

        public void SetFormData(Form form)
        {
            m_bounds[form.Name] = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, Rectangle> entry in m_bounds)
            {
                lines.Add(entry.Key + ";" + entry.Value.X + ";" + entry.Value.Y + ";" + entry.Value.Width + ";" + entry.Value.Height);
            }
            File.WriteAllLines(m_sStorePath, lines.ToArray());
        }
    }
}
