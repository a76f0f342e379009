using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ETS;
using ETS.UI;

namespace Tests.Ets
{
    /// <summary>
    /// The placement window opened as the host opens it: a project folder with WeldavikMain.ini,
    /// the host's main window, PlaceModule.Init; the tree, menu and grid of the window it shows.
    /// </summary>
    public class PlaceWindow : IDisposable
    {
        public readonly TestFolder Folder = new TestFolder();
        public readonly FakeHost Host;
        public readonly PlaceModule Module = new PlaceModule();
        public readonly Form MainWindow = new Form { Text = "host" };
        public PlaceUI Window;
        public TreeView Tree;

        public PlaceWindow(bool boWithProject = true, bool boImported = false)
        {
            Host = Sample.Host(Folder.Path);
            Directory.CreateDirectory(Folder.Combine("KNX"));
            File.WriteAllLines(Folder.Combine("WeldavikMain.ini"), new[] { "[Paths]", "Project=" + Folder.Path, "User=" + Folder.Path, "System=" + Folder.Combine("none") + ";" + AppDomain.CurrentDomain.BaseDirectory });
            if (boWithProject)
            {
                string sExport = Sample.Export(Host, Sample.Devices());
                if (boImported)
                    Sample.Import(Host, Sample.EtsReturn(Host, sExport));
            }
            MainWindow.Show();
        }

        public void Open(int iTab = 0, string sStorey = Sample.sGround + ";short-ground")
        {
            Module.Init(Host, Folder.Path, Folder.Path, sStorey, iTab);
            foreach (Form form in Application.OpenForms)
            {
                if (form is PlaceUI)
                    Window = (PlaceUI)form;
            }
            Tree = TestFolder.Find<TreeView>(Window, "m_tvItems");
        }

        /// <summary>
        /// The first node with this text, or of the device with this Id.
        /// </summary>
        public TreeNode Node(string sText)
        {
            return Find(Tree.Nodes, sText);
        }

        private static TreeNode Find(TreeNodeCollection nodes, string sText)
        {
            foreach (TreeNode node in nodes)
            {
                DeviceInstance_t device = node.Tag as DeviceInstance_t;
                if (node.Text == sText || (device != null && device.Id == sText))
                    return node;
                TreeNode found = Find(node.Nodes, sText);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Selects the node and opens the context menu's rules on it; returns the item.
        /// </summary>
        public ToolStripItem Menu(string sNodeText, string sItemName)
        {
            Tree.SelectedNode = Node(sNodeText);
            Window.vContextMenu_Opening(null, new CancelEventArgs());
            return Tree.ContextMenuStrip.Items[sItemName];
        }

        /// <summary>
        /// Answers the next modal window (a message box or a dialog) once it shows.
        /// </summary>
        public static void AnswerNextDialog(Action<Form> answer)
        {
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
                if (dialog.Modal)
                {
                    Application.Idle -= handler;
                    answer(dialog);
                }
            };
            Application.Idle += handler;
        }

        public static void ClickButton(Form dialog, DialogResult result)
        {
            foreach (Control control in dialog.Controls)
            {
                Button button = control as Button;
                if (button != null && button.DialogResult == result)
                {
                    button.PerformClick();
                    return;
                }
            }
            dialog.DialogResult = result;
        }

        public void Dispose()
        {
            if (Window != null && !Window.IsDisposed)
            {
                Window.Dispose();
            }
            MainWindow.Dispose();
            Folder.Dispose();
        }
    }
}
