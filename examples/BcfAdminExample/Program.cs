using System;
using System.IO;
using System.Windows.Forms;
using BcfAdmin;
using BcfAdmin.UI;
using ClrLib.Localization;
using Mail.Handler;

namespace BcfAdminExample
{
    /// <summary>
    /// Shows the BCF control in its full layout on the topic folder named on the command line
    /// (default: BcfFiles in the current folder) and saves the topics when the window closes.
    /// </summary>
    public static class Program
    {
        private class IdLocalization : ILocalizationWrapper
        {
            public string Localize(string sStringId)
            {
                return sStringId;
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            ILocalizationWrapper localization = new IdLocalization();
            Form form = new Form { Text = "BcfAdmin", Width = 800, Height = 520 };
            string sBcfDir = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
            BcfControl bcfControl = new BcfControl(localization, form, new BcfReader(localization), new MailHandler(), AppDomain.CurrentDomain.BaseDirectory, false, true, sBcfDir);
            bcfControl.Dock = DockStyle.Fill;
            bcfControl.sDefaultAuthor = Environment.UserName;
            form.Controls.Add(bcfControl);
            form.Load += (sender, e) => bcfControl.vOnLoad();
            form.FormClosing += (sender, e) => bcfControl.vOk();
            Application.Run(form);
        }
    }
}
