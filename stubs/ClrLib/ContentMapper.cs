// Stand-in for the maker's shared library ClrLib (not to be had): the content mapper, a dialog that
// picks one catalogue content from a tree of filters.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ClrLib.Localization;

namespace ClrLib.Util
{
    /// <summary>
    /// Stores a mapper's tree; the mappers here keep none.
    /// </summary>
    public interface ITreeViewSerializer
    {
    }
}

namespace ClrLib.Controls.ContentMapper.Entities
{
    /// <summary>
    /// A file a mapper exports its tree to; the mappers here export none.
    /// </summary>
    public interface IMappingFile
    {
    }
}

namespace ClrLib.ContentMapper
{
    public interface IContent
    {
        string sDescription { get; set; }
        string sId { get; set; }
    }

    public class Content : IContent
    {
        public string sDescription { get; set; }
        public string sId { get; set; }

        public override string ToString()
        {
            return sDescription;
        }
    }

    /// <summary>
    /// What the dialog asks of the mapper behind it.
    /// </summary>
    public interface IContentMapperCtrl
    {
        bool boLastFilterNodeIsTag { get; }
        string[] GetFilter();
        void vSetContentOnTreeNodes(TreeNodeCollection treeNodeCollection, Stream xmlStream);
        string sGetPreviewPath(IContent content);
        void vAccept(IContent content);
    }

    /// <summary>
    /// The tree comes from the mapper's filters, each a path "Group\Sub\type:mainCtrl"; when the
    /// mapper says so, the last part becomes the Tag of the node before it. The mapper then fills
    /// the tags with contents. Picking a node lists its contents, picking one shows its preview,
    /// and OK hands it to the mapper.
    /// </summary>
    public class ContentMapperUI : Form
    {
        private readonly ILocalizationWrapper m_localization;
        private readonly WeldavikUIStore m_uiStore;
        private readonly TreeView m_tvFilters = new TreeView { Name = "m_tvFilters", Dock = DockStyle.Left, Width = 260, HideSelection = false };
        private readonly ListBox m_lbContents = new ListBox { Name = "m_lbContents", Dock = DockStyle.Fill };
        private readonly PictureBox m_pbPreview = new PictureBox { Name = "m_pbPreview", Dock = DockStyle.Right, Width = 160, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Button m_bnOk = new Button { Name = "m_bnOk", DialogResult = DialogResult.OK };
        private readonly Button m_bnCancel = new Button { Name = "m_bnCancel", DialogResult = DialogResult.Cancel };

        public IContentMapperCtrl ContentMapperCtrl { get; set; }

        public ContentMapperUI(ILocalizationWrapper localization, WeldavikUIStore uiStore, string sTitle)
        {
            m_localization = localization;
            m_uiStore = uiStore;
            Name = "ContentMapperUI";
            Text = string.IsNullOrEmpty(sTitle) ? m_localization.Localize("CONTENT_MAPPER") : sTitle;
            Size = new Size(640, 420);
            m_bnOk.Text = m_localization.Localize("OK");
            m_bnCancel.Text = m_localization.Localize("CANCEL");
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(m_bnCancel);
            buttons.Controls.Add(m_bnOk);
            Controls.Add(m_lbContents);
            Controls.Add(m_pbPreview);
            Controls.Add(m_tvFilters);
            Controls.Add(buttons);
            AcceptButton = m_bnOk;
            CancelButton = m_bnCancel;
            m_tvFilters.AfterSelect += vTvFilters_AfterSelect;
            m_lbContents.SelectedIndexChanged += vLbContents_SelectedIndexChanged;
            m_bnOk.Click += vBnOk_Click;
            Load += vContentMapperUI_Load;
            FormClosing += (sender, e) => m_uiStore.SetFormData(this);
        }

        private void vContentMapperUI_Load(object sender, System.EventArgs e)
        {
            m_uiStore.LoadFormData(this);
            foreach (string sFilter in ContentMapperCtrl.GetFilter())
            {
                string[] parts = sFilter.Split('\\');
                int iNodeCount = ContentMapperCtrl.boLastFilterNodeIsTag ? parts.Length - 1 : parts.Length;
                TreeNodeCollection nodes = m_tvFilters.Nodes;
                TreeNode node = null;
                for (int i = 0; i < iNodeCount; i++)
                {
                    node = nodes[parts[i]] ?? nodes.Add(parts[i], parts[i]);
                    nodes = node.Nodes;
                }
                if (node != null && iNodeCount < parts.Length)
                {
                    node.Tag = parts[parts.Length - 1];
                }
            }
            ContentMapperCtrl.vSetContentOnTreeNodes(m_tvFilters.Nodes, null);
            m_tvFilters.ExpandAll();
        }

        private void vTvFilters_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_lbContents.Items.Clear();
            List<IContent> contents = e.Node.Tag as List<IContent>;
            if (contents != null)
            {
                foreach (IContent content in contents)
                    m_lbContents.Items.Add(content);
            }
        }

        private void vLbContents_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            IContent content = m_lbContents.SelectedItem as IContent;
            string sPreview = content == null ? null : ContentMapperCtrl.sGetPreviewPath(content);
            m_pbPreview.Image = null;
            if (sPreview != null && File.Exists(sPreview))
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(sPreview)))
                {
                    m_pbPreview.Image = new Bitmap(Image.FromStream(stream));
                }
            }
        }

        private void vBnOk_Click(object sender, System.EventArgs e)
        {
            if (m_lbContents.SelectedItem is IContent)
            {
                ContentMapperCtrl.vAccept((IContent)m_lbContents.SelectedItem);
            }
        }
    }
}
