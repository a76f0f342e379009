// Stand-in for the maker's shared library ClrLib (not to be had): the host's open-file dialog.
using System;
using System.Windows.Forms;

namespace ClrLib
{
    /// <summary>
    /// Wraps OpenFileDialog; ShowDialog is virtual so a caller can answer it without a window.
    /// </summary>
    public class WeldavikOpenFileDialog : IDisposable
    {
        private readonly OpenFileDialog m_dialog = new OpenFileDialog();

        public string DefaultExt { get { return m_dialog.DefaultExt; } set { m_dialog.DefaultExt = value; } }
        public string Filter { get { return m_dialog.Filter; } set { m_dialog.Filter = value; } }
        public string InitialDirectory { get { return m_dialog.InitialDirectory; } set { m_dialog.InitialDirectory = value; } }
        public string FileName { get { return m_dialog.FileName; } set { m_dialog.FileName = value; } }

        public virtual DialogResult ShowDialog()
        {
            return m_dialog.ShowDialog();
        }

        public void Dispose()
        {
            m_dialog.Dispose();
        }
    }
}
