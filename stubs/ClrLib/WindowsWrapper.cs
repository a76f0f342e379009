// Stand-in for the maker's shared library ClrLib (not to be had): a window handle as a form owner.
using System;
using System.Windows.Forms;

namespace ClrLib
{
    /// <summary>
    /// IWin32Window for the host's main window. Mono always reports a zero main window handle for
    /// the process, so a zero handle answers with the handle of the application's first open form.
    /// </summary>
    public class WindowsWrapper : IWin32Window
    {
        private readonly IntPtr m_handle;

        public WindowsWrapper(IntPtr handle)
        {
            m_handle = handle == IntPtr.Zero && Application.OpenForms.Count > 0 ? Application.OpenForms[0].Handle : handle;
        }

        public IntPtr Handle
        {
            get { return m_handle; }
        }
    }
}
