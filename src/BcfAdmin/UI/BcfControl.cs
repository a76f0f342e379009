/*
 * Shows the BCF topics of a folder in a grid and, for the selected topic, its comments, components
 * and snapshot, and writes them back as topic subfolders. The constructor binds m_topics through
 * m_topicsBindingSource to the topic grid and fills it from the folder; selecting a row rebinds
 * the comment and component sources to that topic's own lists. A capture gives a topic a temporary
 * png path and hides the owner form; the owner then hands the camera and components back through
 * vResumeGetView, and a rejected capture removes a topic made for it. Removed topics wait in
 * m_topicsToDelete until vSaveChanges or vOk deletes their folders and saves the rest with
 * topic_order.dat. Import, export and drag-and-drop go through bcfzip files, and Send mails an
 * exported zip.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.ComponentModel;
using BcfAdmin.Entity;
using BcfAdmin.UI.Interface;
using iwantedue.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using ClrLib.Localization;
using Mail.Handler;

namespace BcfAdmin.UI
{
    public partial class BcfControl : UserControl, IBcfControl
    {
        #region Properties
        /// <summary>
        /// When set together with a non-empty m_sIfcFileName, vOnLoad first writes all topics into
        /// one bcfzip named after that file.
        /// </summary>
        public bool boExportAndExit { get; set; }
        /// <summary>
        /// Exposes the designer's button, which starts hidden; the control itself attaches no
        /// handler to it.
        /// </summary>
        public Button CustomButton
        {
            get
            {
                return m_bnCustom;
            }
        }

        /// <summary>
        /// The live list behind the topic grid, so callers that add or remove items change the grid
        /// directly.
        /// </summary>
        public BindingList<TopicData> Topics
        {
            get { return m_topics; }
        }
        public string sPathToBcfDir
        {
            get { return m_sPathToBcfDir; }
        }
        /// <summary>
        /// Loads topics from the topic folder and from imported or dropped bcfzip files.
        /// </summary>
        private BcfReader m_bcfReader;
        private string m_sIniDir;
        private bool m_boIsWeldavikViewer;
        /// <summary>
        /// The list behind m_topicsBindingSource; several loaders replace it with the reader's
        /// return value.
        /// </summary>
        private BindingList<TopicData> m_topics;
        private string m_sPathToBcfDir;
        private BindingSource m_topicsBindingSource = new BindingSource();
        /// <summary>
        /// Repointed to the selected topic's Comments list, so Current always refers to a comment
        /// of that topic.
        /// </summary>
        private BindingSource m_commentBindingSource = new BindingSource();
        /// <summary>
        /// Repointed to the selected topic's Components list on each selection.
        /// </summary>
        private BindingSource m_componentBindingSource = new BindingSource();
        /// <summary>
        /// Topics removed from the grid; nothing on disk changes until vSaveChanges or vOk deletes
        /// their folders.
        /// </summary>
        private BindingList<TopicData> m_topicsToDelete = new BindingList<TopicData>();
        /// <summary>
        /// Shared placeholder picture; every image swap disposes the old picture only when it is
        /// not this one, so it stays usable for the control's whole lifetime.
        /// </summary>
        private Image m_defaultPicture;
        /// <summary>
        /// Set by vAddTopicAtStartup and consumed once by vOnLoad, which adds a topic with this
        /// title and clears it; while it is non-null, selection changes skip
        /// vSelectComponentsInWELDAVIK.
        /// </summary>
        private string m_sTextOfTopicToAdd;
        private string m_sIfcFileName;
        private string m_sPrjGuid;
        /// <summary>
        /// Handed to vCaptureView for the topic added at startup.
        /// </summary>
        private bool m_boCaptureManually;
        /// <summary>
        /// True when the next capture should create a topic instead of updating the current one:
        /// vCaptureView then appends an untitled topic and vResumeGetView selects it, or removes it
        /// on rejection. Every selection change clears it, and only a user selecting the new row
        /// sets it again.
        /// </summary>
        private bool m_boIsCurrentTopicNew;
        /// <summary>
        /// Set by the mouse and key handlers of the topic and component grids and by deletions, and
        /// reset at the end of each vDgvTopics_SelectionChanged, so that handler can tell a user's
        /// selection from one made in code.
        /// </summary>
        private bool m_boTopicSelectedManully;
        private Form m_ownerForm;
        // boolean to indicate, if components are disabled because entities are added from coll file!!!
        private bool m_boComponentsDisabled;
        private IMailHandler mailHandler;
        /// <summary>
        /// Set when vTopics_ListChanged hides the topic grid's new row and cleared when the binding
        /// source's next notification shows it again; vDgvNewRow_CurrentCellChanged leaves the row
        /// alone while it is set.
        /// </summary>
        private bool m_boNewRowHidden;

        /// <summary>
        /// Written into the Author of each comment added through the comment grid's new row.
        /// </summary>
        public string sDefaultAuthor { get; set;}

        #endregion

        #region Declarations
        /// <summary>
        /// Turns keys into UI text; the designer code reads it for every caption, so it must be
        /// assigned before InitializeComponent runs.
        /// </summary>
        private readonly ILocalizationWrapper m_localization;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Stores its arguments, builds the designer controls, replaces the designer's grid columns
        /// with its own, wires the handlers and loads the topic folder. The folder is
        /// sInitialBcfDir or, when that is null or empty, a BcfFiles folder under the current
        /// directory, created if missing.
        /// </summary>
        public BcfControl(ILocalizationWrapper localization, Form ownerForm, BcfReader bcfReader, IMailHandler mailHandler, string sIniDir, bool boIsWeldavikViewer, bool boCaptureManually, string sInitialBcfDir = null, bool boComponentsDisabled = false, bool boIsCurrentTopicNew = true)
        {

            // Application.ThreadException is static, so this subscription keeps the control
            // reachable until Dispose removes the handler; meanwhile every unhandled UI-thread
            // exception shows its full text.
            Application.ThreadException += vApplication_ThreadException;
            m_localization = localization;
            m_ownerForm = ownerForm;
            m_bcfReader = bcfReader;
            m_sIniDir = sIniDir;
            m_boIsWeldavikViewer = boIsWeldavikViewer;
            m_boCaptureManually = boCaptureManually;
            m_boComponentsDisabled = boComponentsDisabled;
            m_boIsCurrentTopicNew = boIsCurrentTopicNew;
            this.mailHandler = mailHandler;

            // Runs after m_localization is assigned, because the designer code calls Localize for
            // each caption and header.
            InitializeComponent();

            // The placeholder is an embedded resource; when it is missing, m_defaultPicture stays
            // null.
            System.IO.Stream pictureStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BcfAdmin.Resources.bspapp.png");
            if (pictureStream != null)
            {
                m_defaultPicture = Image.FromStream(pictureStream);
            }
            m_topics = new BindingList<TopicData>();
            // The list's handler is attached before the binding source is bound to the list, so on
            // each change it runs first and may hide the new row, and the binding source's own
            // ListChanged, raised afterwards for the same change, shows it again.
            m_topics.ListChanged += vTopics_ListChanged;
            m_topicsBindingSource.ListChanged += vTopicsBindingSource_ListChanged;
            m_topicsBindingSource.DataSource = m_topics;
            // Replaces the designer's binding to the Topic type with the live list, so grid rows
            // carry TopicData items.
            m_dgvTopics.DataSource = m_topicsBindingSource;
            m_dgvComments.DataSource = m_commentBindingSource;
            m_dgvComponents.DataSource = m_componentBindingSource;
            // Builds file locations from WeldavikMain.ini in sIniDir; the instance is not kept.
            new ClrLib.WeldavikFileLocations(new ClrLib.FileSystem(), System.IO.Path.Combine(sIniDir, "WeldavikMain.ini"));
            
            if (!string.IsNullOrEmpty(sInitialBcfDir))
            {
                m_sPathToBcfDir = sInitialBcfDir;
            }
            else
            {
                m_sPathToBcfDir = Path.Combine(Directory.GetCurrentDirectory(), "BcfFiles");
            }
            // Collapses the top strip of splitMain so the topic and detail panes fill the control.
            splitMain.Panel1Collapsed = true;
            splitMain.Panel1.Hide();

            if (m_sPathToBcfDir != null)
            {
                // Initializing DataGridViews
                vInitializeDgvTopics();
                vInitializeDgvComponents();
                vInitializeDgvComments();

                // Delegates
                m_dgvTopics.UserAddedRow += vDgvTopics_UserAddedRow;
                m_dgvTopics.SelectionChanged += vDgvTopics_SelectionChanged;
                // The topic and comment grids share both new-row handlers, which tell the grids
                // apart by sender.
                m_dgvTopics.CellEnter += vDgvNewRow_CellEnter;
                m_dgvTopics.CurrentCellChanged += vDgvNewRow_CurrentCellChanged;
                m_dgvTopics.MouseDown += vDgvTopics_MouseDown;
                m_dgvTopics.KeyDown += vDgvTopics_KeyDown;
                gOTOLINKToolStripMenuItem.Click += gOTOLINKToolStripMenuItem_Click;

                m_dgvComments.DataError += vDgvComments_DataError;
                m_dgvComments.RowEnter += vDgvComments_RowEnter;
                m_dgvComments.UserAddedRow += vDgvComments_UserAddedRow;
                m_dgvComments.CellEnter += vDgvNewRow_CellEnter;
                m_dgvComments.CurrentCellChanged += vDgvNewRow_CurrentCellChanged;

                m_dgvComponents.RowEnter += vDgvComponents_RowEnter;
                m_dgvComponents.MouseDown += m_dgvComponents_MouseDown;
                m_dgvComponents.KeyDown += m_dgvComponents_KeyDown;
                m_pbSnapShot.MouseUp += vPbSnapShot_MouseUp;
                m_tsmiSelectComponents.Click += vTsmiSelectComponents_Click;
                m_cmsTopics.Opening += m_cmsTopics_Opening;
                m_cmsComments.Opening += m_cmsComments_Opening;
                m_cmsComponents.Opening += vCmsComponents_Opening;
                cmsVisualisation.Opening += vCmsVisualisation_Opening;
                m_tsmiDeleteTopic.Click += m_tsmiDeleteTopic_Click;
                m_tsmiDeleteComment.Click += m_tsmiDeleteComment_Click;
                m_tmsiDeleteComponent.Click += vTmsiDeleteComponent_Click;
                tsmiCapture.Click += vTsmiCapture_Click;
                tsmiZoomTo.Click += vTsmiZoomTo_Click;
                m_tsmiZoomToObject.Click += vTsmiZoomToObject_Click;
                m_dgvTopics.KeyUp += vDgvTopics_KeyUp;
                m_dgvComments.KeyUp += vDgvComments_KeyUp;
                m_dgvComponents.KeyUp += vDgvComponents_KeyUp;
                m_linkCapture.LinkClicked += vLinkCapture_LinkClicked;
                // The zoom link reuses the zoom menu handler, so both lead to
                // vZoomToSelectedTopic.
                m_linkClickToZoom.LinkClicked += vTsmiZoomTo_Click;
                m_bnExport.Click += vBnSave_Click;
                m_bnSend.Click += vBnSend_Click;
                m_bnImport.Click += vBnOpen_Click;
                tabControl1.Selected += vTabControl1_Selected;
                // Hooked to Validated rather than TextChanged, so the comment text is written back
                // once the box loses focus with valid input, not on every keystroke.
                tbCommentText.Validated += vTbCommentText_TextChanged;

                // Dropping a bcfzip file or a mail attachment anywhere on the control imports it.
                this.AllowDrop = true;
                this.DragEnter += new DragEventHandler(vBcfUI_DragEnter);
                this.DragDrop += new DragEventHandler(vBcfUI_DragDrop);
            }


            // Starts with the placeholder picture and the detail panes disabled until a topic row
            // is selected.
            vInitialDisableControls();
            try
            {
                if (!Directory.Exists(m_sPathToBcfDir))
                {
                    Directory.CreateDirectory(m_sPathToBcfDir);
                }
                // The reader's return value replaces m_topics; on any exception the list keeps
                // what it held and only a message box is shown.
                m_topics = m_bcfReader.vOpenBcfFolder(m_sPathToBcfDir, m_topics, m_sPathToBcfDir, m_boComponentsDisabled);
            }
            catch (Exception)
            {
                MessageBox.Show(m_localization.Localize("OPENBCFFOLDER_ERROR"), m_localization.Localize("ERROR"));
            }
        }

        /// <summary>
        /// Opens the current topic's reference with the shell's default handler. Only absolute http
        /// or https addresses pass, so a relative path or a file reference does nothing, and any
        /// failure while starting the process is swallowed.
        /// </summary>
        private void gOTOLINKToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_topicsBindingSource.Current is TopicData)
            {
                try
                {
                    Uri referenceUri;
                    if (!Uri.TryCreate((m_topicsBindingSource.Current as TopicData).sReference, UriKind.Absolute, out referenceUri)
                        || (referenceUri.Scheme != Uri.UriSchemeHttp && referenceUri.Scheme != Uri.UriSchemeHttps))
                    {
                        return;
                    }
                    Process process = new Process();
                    process.StartInfo.Verb = "Open";
                    process.StartInfo.FileName = referenceUri.AbsoluteUri;
                    process.StartInfo.CreateNoWindow = false;
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Marks the next topic selection change as made by the user.
        /// </summary>
        private void m_dgvComponents_KeyDown(object sender, KeyEventArgs e)
        {
            m_boTopicSelectedManully = true;
        }

        private void m_dgvComponents_MouseDown(object sender, MouseEventArgs e)
        {
            m_boTopicSelectedManully = true;
        }

        /// <summary>
        /// Asks once for all selected component rows and removes each bound ComponentWrapper from
        /// the current topic's list; with no row selected no question is asked.
        /// </summary>
        private void vDeleteSelectedComponenet()
        {
            if (m_dgvComponents.SelectedRows.Count > 0 && MessageBox.Show(m_localization.Localize("DELETE_COMPONENTS"), "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (DataGridViewRow row in m_dgvComponents.SelectedRows)
                {
                    (m_topicsBindingSource.Current as TopicData).Components.Remove(row.DataBoundItem as ComponentWrapper);
                }
            }
        }

        private void m_tsmiDeleteComment_Click(object sender, EventArgs e)
        {
            vDeleteSelectedComments();
        }

        /// <summary>
        /// Asks once for all selected comment rows and removes each bound Comment from the current
        /// topic's Comments; with none selected nothing happens.
        /// </summary>
        private void vDeleteSelectedComments()
        {
            if (m_dgvComments.SelectedRows.Count > 0 && MessageBox.Show(m_localization.Localize("DELETE_COMMENTS"), "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (DataGridViewRow row in m_dgvComments.SelectedRows)
                {
                    (m_topicsBindingSource.Current as TopicData).Comments.Remove(row.DataBoundItem as Comment);
                }
            }
        }

        private void m_tsmiDeleteTopic_Click(object sender, EventArgs e)
        {
            vDeleteSelectedTopics();
        }

        /// <summary>
        /// Each removed topic is queued in m_topicsToDelete so its folder is deleted at the next
        /// save, then removed through the binding source, which takes it out of m_topics.
        /// </summary>
        private void vDeleteSelectedTopics()
        {
            if (m_dgvTopics.SelectedRows.Count > 0 && MessageBox.Show(m_localization.Localize("DELETE_TOPICS"), "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (DataGridViewRow row in m_dgvTopics.SelectedRows)
                {
                    m_topicsToDelete.Add(row.DataBoundItem as TopicData);
                    // Makes the selection change caused by the removal count as a user selection,
                    // so landing on the new row afterwards marks the next capture as a new topic.
                    m_boTopicSelectedManully = true;
                    // The current cell is cleared before the row goes, so the grid holds no
                    // current cell in the row being removed.
                    m_dgvTopics.CurrentCell = null;
                    m_topicsBindingSource.Remove(row.DataBoundItem);
                }
            }
        }

        private void m_cmsComments_Opening(object sender, CancelEventArgs e)
        {
            // The comment menu opens only when there is a current comment, e.g. not for a topic
            // without comments.
            e.Cancel = m_commentBindingSource.Current == null;
        }

        private void m_cmsTopics_Opening(object sender, CancelEventArgs e)
        {
            // The topic menu opens only when there is a current topic.
            e.Cancel = m_topicsBindingSource.Current == null;
        }

        /// <summary>
        /// Finishes start-up: an optional export of all topics, then either the pending startup
        /// topic with its capture or selection of the first row, and finally marks the next capture
        /// as creating a new topic.
        /// </summary>
        public void vOnLoad()
        {
            if (boExportAndExit && !string.IsNullOrEmpty(m_sIfcFileName))
            {
                // Each topic is written into its own subfolder of a temporary folder and
                // topic_order.dat records their guids in list order.
                ClrLib.FileSystem.TempDir tempDirCurrentTopic = new ClrLib.FileSystem.TempDir();
                List<string> guidList = new List<string>();

                foreach (TopicData topicData in m_topics)
                {
                    vSaveTopic(tempDirCurrentTopic.Path, topicData);
                    if (topicData != null)
                        guidList.Add(topicData.sGuid);
                }

                File.WriteAllLines(Path.Combine(tempDirCurrentTopic.Path, "topic_order.dat"), guidList.ToArray());

                ClrLib.ZipSystem zip = new ClrLib.ZipSystem();
                foreach (string file in Directory.GetFiles(tempDirCurrentTopic.Path))
                {
                    zip.vAddFile(file);
                }

                // The archive name is m_sIfcFileName with its extension changed, e.g.
                // C:\p\model.ifc becomes C:\p\model.bcfzip.
                zip.vCompress(Path.ChangeExtension(m_sIfcFileName, "bcfzip"));

                tempDirCurrentTopic.Dispose();
            }
            if (!string.IsNullOrEmpty(m_sTextOfTopicToAdd))
            {
                TopicData topicData = new TopicData(m_sTextOfTopicToAdd, "");
                m_topics.Add(topicData);
                // The new row is the grid's last row, so the topic just added is second to last:
                // with two older topics the grid has four rows and index 2 is chosen. Even for a
                // first topic the new row is back by now, since the binding source's notification
                // restores it before Add returns.
                DataGridViewRow dgvRow = m_dgvTopics.Rows[m_dgvTopics.Rows.Count - 2];
                m_dgvTopics.ClearSelection();
                dgvRow.Selected = true;
                m_dgvTopics.CurrentCell = dgvRow.Cells[0];
                // Starts a capture for the new topic, then clears the pending title so it is not
                // added again.
                vCaptureView(m_boCaptureManually, topicData);
                m_sTextOfTopicToAdd = null;
            }
            else if (m_dgvTopics.Rows.Count > 0)
            {
                // Without a startup topic, the first existing row is selected.
                m_dgvTopics.ClearSelection();
                m_dgvTopics.Rows[0].Selected = true;
            }
            // Whatever was selected, the next capture without a topic argument creates a new
            // topic.
            m_boIsCurrentTopicNew = true;
        }

        private void vCmsVisualisation_Opening(object sender, CancelEventArgs e)
        {
            // The snapshot menu opens only while a real snapshot is shown, not the placeholder.
            e.Cancel = m_pbSnapShot.Image == m_defaultPicture;
        }
        #endregion

        #region Events
        void vDgvTopics_KeyDown(object sender, KeyEventArgs e)
        {
            m_boTopicSelectedManully = true;
        }

        void vDgvTopics_MouseDown(object sender, MouseEventArgs e)
        {
            m_boTopicSelectedManully = true;
        }

        private void vDgvComponents_RowEnter(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Fills the comment the grid just appended with a fresh guid, the current time and
        /// sDefaultAuthor, and enables the text box for it. The arguments are not read, so
        /// vDgvNewRow_CellEnter can call it with null.
        /// </summary>
        private void vDgvComments_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            tbCommentText.Enabled = true;
            (m_commentBindingSource.Current as Comment).Guid = Guid.NewGuid().ToString();
            (m_commentBindingSource.Current as Comment).Date = DateTime.Now;
            (m_commentBindingSource.Current as Comment).Author = sDefaultAuthor;
        }

        /// <summary>
        /// With a saved row selected, points the comment and component sources at that topic, loads
        /// its snapshot and enables the panes; with no row or only the new row, unbinds and greys
        /// them. Either way the placeholder is shown when the topic has no snapshot file.
        /// </summary>
        private void vDgvTopics_SelectionChanged(object sender, EventArgs e)
        {
            bool boSetBackgroundImage = true;
            // Any selection change ends the new-topic state; only a user selecting the new row
            // sets it again below.
            m_boIsCurrentTopicNew = false;
            tbCommentText.Text = "";
            tbCommentText.Enabled = false;
            // Only the first entry of SelectedRows counts, so with several rows selected the panes
            // show that one.
            if (m_dgvTopics.SelectedRows.Count > 0 && !m_dgvTopics.SelectedRows[0].IsNewRow)
            {
                TopicData topicData = m_dgvTopics.SelectedRows[0].DataBoundItem as TopicData;
                vSetCommentSource(topicData.Comments);
                m_componentBindingSource.DataSource = topicData.Components;
                
                if (topicData.sPngPath != null && File.Exists(topicData.sPngPath))
                {
                    m_linkCapture.Visible = false;
                    m_linkClickToZoom.Visible = true;
                    m_pbSnapShot.Visible = true;
                    // The old picture is disposed before loading, except the shared placeholder,
                    // which later rows still need.
                    if (m_pbSnapShot.Image != null && m_pbSnapShot.Image != m_defaultPicture)
                    {
                        m_pbSnapShot.Image.Dispose();
                        m_pbSnapShot.Image = null;
                    }
                    // The snapshot file is opened read-only with FileShare.Read, so other readers
                    // can keep it open.
                    using (FileStream myStream = new FileStream(topicData.sPngPath,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        m_pbSnapShot.Image = Image.FromStream(myStream);
                    }
                    boSetBackgroundImage = false;
                }
                m_dgvComments.BackgroundColor = SystemColors.HighlightText;
                m_dgvComponents.BackgroundColor = SystemColors.HighlightText;
                m_dgvComments.Enabled = true;
                m_dgvComponents.Enabled = true;
                gbComments.Enabled = true;
                // No component selection is made while a startup topic is pending or when the
                // selection came from code.
                if (m_sTextOfTopicToAdd == null && m_boTopicSelectedManully)
                {
                    vSelectComponentsInWELDAVIK(topicData);
                }
            }
            else
            {
                vSetCommentSource(null);
                m_componentBindingSource.DataSource = null;
                gbComments.Enabled = false;
                m_dgvComments.Enabled = false;
                m_dgvComponents.Enabled = false;
                m_dgvComments.BackgroundColor = Color.LightGray;
                m_dgvComponents.BackgroundColor = Color.LightGray;
                if (m_boTopicSelectedManully)
                {
                    // Selecting the new row by hand makes the next capture create a topic rather
                    // than update one.
                    m_boIsCurrentTopicNew = true;
                }
            }
            // If there is no valid image set, load default image
            if (boSetBackgroundImage)
            {
                m_linkCapture.Visible = true;
                m_linkCapture.Enabled = true;
                m_linkClickToZoom.Visible = false;
                if (m_pbSnapShot.Image != null && m_pbSnapShot.Image != m_defaultPicture)
                {
                    m_pbSnapShot.Image.Dispose();
                    m_pbSnapShot.Image = null;
                }
                m_pbSnapShot.Image = m_defaultPicture;
            }
            // Forces a repaint even when the same Image object was set again.
            m_pbSnapShot.Invalidate();
            // Reset so the next change made from code is not taken as a user selection.
            m_boTopicSelectedManully = false;
        }

        /// <summary>
        /// Mono's DataGridView fails when a first topic reaches the empty list while the grid
        /// shows its new row, so that row is hidden until the grid has taken the topic.
        /// </summary>
        private void vTopics_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only the first item added to an empty list hides the row, and not while a cell is
            // being edited.
            if (e.ListChangedType == ListChangedType.ItemAdded && m_topics.Count == 1 && m_dgvTopics.AllowUserToAddRows && !m_dgvTopics.IsCurrentCellInEditMode)
            {
                m_boNewRowHidden = true;
                m_dgvTopics.AllowUserToAddRows = false;
            }
        }

        private void vTopicsBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_boNewRowHidden)
            {
                // Runs for the same change right after vTopics_ListChanged, because the binding
                // source subscribed to the list later, so the new row is shown again before the
                // add call returns.
                m_boNewRowHidden = false;
                m_dgvTopics.AllowUserToAddRows = true;
            }
        }

        /// <summary>
        /// Mono's DataGridView cannot add to a bound list from its new row: it adds several items
        /// and fails when the edit ends. Under Mono the item is added here when the new row of the
        /// topic or comment grid is entered, and the new row stays hidden while that item is current.
        /// </summary>
        private void vDgvNewRow_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            DataGridViewRow row = dgv.Rows[e.RowIndex];
            // Acts only on Mono, detected by the presence of the Mono.Runtime type, and only for
            // the empty new row that has no item yet.
            if (row.IsNewRow && row.DataBoundItem == null && Type.GetType("Mono.Runtime") != null)
            {
                // The current cell is cleared and the new row hidden before the item is added, so
                // the grid never edits its new row itself.
                dgv.CurrentCell = null;
                dgv.AllowUserToAddRows = false;
                (dgv == m_dgvTopics ? m_topicsBindingSource : m_commentBindingSource).AddNew();
                // With the new row hidden, the added item is the last row; the cursor moves to it
                // in the column the user entered. With three topics, entering column 1 of the new
                // row ends on row index 3, column 1.
                dgv.CurrentCell = dgv.Rows[dgv.RowCount - 1].Cells[e.ColumnIndex];
                // The grid raises no UserAddedRow for an item added this way, so the matching
                // handler is called directly with null arguments.
                if (dgv == m_dgvTopics)
                    vDgvTopics_UserAddedRow(dgv, null);
                else
                    vDgvComments_UserAddedRow(dgv, null);
            }
        }

        /// <summary>
        /// Leaving the item added from the new row shows the new row again; a topic left without
        /// a title or a comment left without a text is dropped.
        /// </summary>
        private void vDgvNewRow_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            // Acts only while the new row was hidden by vDgvNewRow_CellEnter, not by
            // vTopics_ListChanged, and only once the current row has left the last row or the grid
            // has no current row.
            if (!dgv.AllowUserToAddRows && !m_boNewRowHidden && dgv.RowCount > 0 && (dgv.CurrentRow == null || dgv.CurrentRow.Index != dgv.RowCount - 1))
            {
                // The last row holds the item that was added from the new row.
                object item = dgv.Rows[dgv.RowCount - 1].DataBoundItem;
                TopicData topic = item as TopicData;
                // A topic left with an empty title is removed while one with a title stays; for
                // the comment grid the test is an empty Comment1.
                if (topic != null ? String.IsNullOrEmpty(topic.sTitle) : item is Comment && String.IsNullOrEmpty((item as Comment).Comment1))
                    (dgv == m_dgvTopics ? m_topicsBindingSource : m_commentBindingSource).Remove(item);
                dgv.AllowUserToAddRows = true;
            }
        }

        /// <summary>
        /// Mono's DataGridView also fails when the list under its new row is swapped, so the
        /// comment grid is unbound during the swap.
        /// </summary>
        private void vSetCommentSource(object comments)
        {
            // Callers pass a topic's Comments list or null, which leaves the comment grid empty.
            m_dgvComments.DataSource = null;
            m_commentBindingSource.DataSource = comments;
            m_dgvComments.DataSource = m_commentBindingSource;
        }

        private void vDgvComponents_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete is handled on key release and asks for confirmation before removing the
            // selected components.
            if (e.KeyCode == Keys.Delete)
            {
                vDeleteSelectedComponenet();
            }
        }

        private void vDgvComments_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete on key release removes the selected comments after confirmation.
            if (e.KeyCode == Keys.Delete)
            {
                vDeleteSelectedComments();
            }
        }

        private void vDgvTopics_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete on key release removes the selected topics after confirmation.
            if (e.KeyCode == Keys.Delete)
            {
                vDeleteSelectedTopics();
            }
        }

        private void vTmsiDeleteComponent_Click(object sender, EventArgs e)
        {
            vDeleteSelectedComponenet();
        }

        private void vApplication_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Shows the full exception text, including the stack trace.
            MessageBox.Show(e.Exception.ToString());
        }

        public void vPbSnapShot_MouseUp(object sender, MouseEventArgs e)
        {
            // A left click zooms; the right button opens cmsVisualisation through the
            // ContextMenuStrip property.
            if (e.Button == MouseButtons.Left)
            {
                vZoomToSelectedTopic();
            }
        }

        /// <summary>
        /// Prepares the topic the grid appended from its new row: it gets empty comment and
        /// component lists, the detail panes are bound to them and enabled, and the comment box
        /// stays empty and disabled until a comment row is entered.
        /// </summary>
        public void vDgvTopics_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // The appended topic is the last list item, so its row index is m_topics.Count - 1:
            // with two older topics it is row 2.
            TopicData topicData = m_dgvTopics.Rows[m_topics.Count - 1].DataBoundItem as TopicData;
            topicData.Comments = new DataSourceList<Comment>();
            topicData.Components = new DataSourceList<ComponentWrapper>();
            vSetCommentSource(topicData.Comments);
            m_componentBindingSource.DataSource = topicData.Components;
            AttachHeader(topicData);
            splitContent.Panel2.Enabled = true;
            m_dgvComments.BackgroundColor = SystemColors.HighlightText;
            m_dgvComponents.BackgroundColor = SystemColors.HighlightText;
            m_dgvComments.Enabled = true;
            m_dgvComponents.Enabled = true;
            gbComments.Enabled = true;
            tbCommentText.Enabled = false;
            tbCommentText.Text = "";
            m_boIsCurrentTopicNew = false;
        }

        private void AttachHeader(TopicData topicData)
        {
            // Header is not required anymore
        }

        /// <summary>
        /// Imports dropped bcfzip data. Mail attachments, announced by the FileGroupDescriptor
        /// format, arrive as names plus memory streams; each is written to a file under its own
        /// name and opened. A plain file drop is imported only when it holds exactly one file.
        /// </summary>
        public void vBcfUI_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("FileGroupDescriptor"))
            {
                try
                {
                    OutlookDataObject dataObject = new OutlookDataObject(e.Data);
                    string[] filenames = (string[])dataObject.GetData("FileGroupDescriptor");
                    MemoryStream[] filestreams = (MemoryStream[])dataObject.GetData("FileContents");
                    // Names and streams are paired by index, so the i-th name belongs to the i-th
                    // stream.
                    for (int fileIndex = 0; fileIndex < filenames.Length; fileIndex++)
                    {
                        // Only the attachment's own name is used, so the file stays in the current folder.
                        string filename = Path.GetFileName(filenames[fileIndex]);
                        MemoryStream filestream = filestreams[fileIndex];
                        FileStream outputStream = File.Create(filename);
                        filestream.WriteTo(outputStream);
                        // The file is closed before the reader opens it.
                        outputStream.Close();
                        m_bcfReader.vOpenBcfZip(filename, m_topics, m_sPathToBcfDir, new ClrLib.FileSystem.TempDir(), m_boComponentsDisabled);
                    }
                }
                catch
                {
                    // Any failure stops the loop and shows one message; attachments read earlier
                    // stay imported and written files stay on disk.
                    MessageBox.Show(m_localization.Localize("DRAG_N_DROP_ERROR"), m_localization.Localize("ERROR"));
                }
            }
            else
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // A drop of several files is ignored, matching DragEnter, which offers a link only
                // for a single file.
                if (files.Length == 1)
                {
                    m_topics = m_bcfReader.vOpenBcfZip(files[0], m_topics, m_sPathToBcfDir, new ClrLib.FileSystem.TempDir(), m_boComponentsDisabled);
                }
            }
        }

        /// <summary>
        /// Offers a link effect for mail attachments or exactly one dropped file; otherwise the
        /// effect is left unchanged.
        /// </summary>
        public void vBcfUI_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("FileGroupDescriptor"))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (files != null && files.Length == 1)
                {
                    e.Effect = DragDropEffects.Link;
                }
            }
        }

        /// <summary>
        /// Shows the entered comment's text in the box; the new row has no comment yet, so the box
        /// is cleared and disabled there.
        /// </summary>
        private void vDgvComments_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!m_dgvComments.Rows[e.RowIndex].IsNewRow)
            {
                tbCommentText.Enabled = true;
                if (m_commentBindingSource.Current != null)
                    tbCommentText.Text = (m_dgvComments.Rows[e.RowIndex].DataBoundItem as Comment).Comment1;
                else tbCommentText.Text = "";
            }
            else
            {
                tbCommentText.Enabled = false;
                tbCommentText.Text = "";
            }
        }

        // Button Open -> bcfzip file
        private void vBnOpen_Click(object sender, EventArgs e)
        {
            // Imports one chosen bcfzip; the reader's return value replaces m_topics.
            OpenFileDialog fileDialogBCFZip = new OpenFileDialog();
            fileDialogBCFZip.DefaultExt = "bcfzip";
            fileDialogBCFZip.Filter = "BCF zipped file|*.bcfzip";
            // Show Dialog
            if (fileDialogBCFZip.ShowDialog() == DialogResult.OK)
            {
                m_topics = m_bcfReader.vOpenBcfZip(fileDialogBCFZip.FileName, m_topics, m_sPathToBcfDir, new ClrLib.FileSystem.TempDir(), m_boComponentsDisabled);
            }
        }

        // Button Save -> bcfzip file
        private void vBnSave_Click(object sender, EventArgs e)
        {
            // Exports the selected topics into one chosen bcfzip.
            SaveFileDialog sfdBcfZip = new SaveFileDialog();
            sfdBcfZip.DefaultExt = ".bcfzip";
            sfdBcfZip.Filter = m_localization.Localize("BCF_FILES") + " (*.bcfzip)|*.bcfzip";
            if (sfdBcfZip.ShowDialog() == DialogResult.OK)
            {
                // With only the new row selected nothing would be saved, so all rows are selected
                // and every topic is exported; vSaveSelectedTopic skips the new row because it
                // carries no TopicData.
                if (m_dgvTopics.SelectedRows.Count == 1 && m_dgvTopics.SelectedRows[0].IsNewRow)
                {
                    m_dgvTopics.SelectAll();
                }
                vSaveSelectedTopic(sfdBcfZip.FileName);
            }
        }

        /// <summary>
        /// True when any selected cell lies in the grid's last row, the new row while adding is
        /// allowed: with three topics Rows.Count is 4, and a selected cell in row 3 gives true.
        /// </summary>
        private bool boIsLastTopicRowSelected()
        {
            foreach (var cell in m_dgvTopics.SelectedCells)
            {
                if ((cell as DataGridViewCell).RowIndex == m_dgvTopics.Rows.Count - 1)
                    return true;
            }
            return false;
        }

        // Button send -> bcfzip file
        private void vBnSend_Click(object sender, EventArgs e)
        {
            // The zip gets a new-guid name in a fresh temporary folder, so repeated sends never
            // share a file.
            string bcfTempZipFile = Path.Combine(new ClrLib.FileSystem.TempDir().Path, Guid.NewGuid().ToString() + ".bcfzip");


            // Selecting only the new row sends every topic, as in export.
            if (m_dgvTopics.SelectedRows.Count == 1 && m_dgvTopics.SelectedRows[0].IsNewRow)
            {
                m_dgvTopics.SelectAll();
            }
            vSaveSelectedTopic(bcfTempZipFile);
            // The zip path goes into the MailObject handed to the mail handler's popup.
            MailObject objMailObject = new MailObject("", "BCF: ", "", bcfTempZipFile);

            mailHandler.SendMailViaPopup(objMailObject);
        }

        private void vBcfUI_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the box text into the current comment's Comment1; without a current comment
        /// nothing is written.
        /// </summary>
        private void vTbCommentText_TextChanged(object sender, EventArgs e)
        {
            if (m_commentBindingSource.Current != null)
            {
                (m_commentBindingSource.Current as Comment).Comment1 = tbCommentText.Text;
            }
        }

        /// <summary>
        /// Deletes the folders of queued topics, empties the queue, then saves every titled topic
        /// and the order file.
        /// </summary>
        private void vBnSetBcfPath_Click(object sender, EventArgs e)
        {
            // Delete Topics
            foreach (TopicData deletedTopicData in m_topicsToDelete)
            {
                vDeleteTopic(m_sPathToBcfDir, deletedTopicData);
            }
            m_topicsToDelete.Clear();

            vSaveChanges();
            vSetBcfDir();
        }

        private void vLinkCapture_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Called without a topic, so vCaptureView picks a new or the current topic from
            // m_boIsCurrentTopicNew.
            vCaptureView();
        }

        private void vTsmiZoomTo_Click(object sender, EventArgs e)
        {
            vZoomToSelectedTopic();
        }

        private void vTsmiZoomToObject_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switching to any tab but the first restores the topic highlight to the binding source's
        /// current topic, so it matches the panes.
        /// </summary>
        private void vTabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (tabControl1.SelectedIndex != 0)
            {
                m_dgvTopics.ClearSelection();
                foreach (DataGridViewRow row in m_dgvTopics.Rows)
                {
                    if (row.DataBoundItem == m_topicsBindingSource.Current)
                    {
                        row.Selected = true;
                        break;
                    }
                }
            }
        }

        private void vDgvComments_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void vBnHelp_Click(object sender, EventArgs e)
        {
        }

        private void vCmsComponents_Opening(object sender, CancelEventArgs e)
        {
            // Leaves the menu open but disables the zoom item when no component is current.
            m_tsmiZoomToObject.Enabled = m_componentBindingSource.Current != null;
        }

        private void vTsmiSelectComponents_Click(object sender, EventArgs e)
        {
            // Hides the owner form; the capture result comes back through
            // vResumeCaptureComponents.
            m_ownerForm.Hide();
        }

        private void vTsmiCapture_Click(object sender, EventArgs e)
        {
            vCaptureView();
        }
        #endregion

        #region Interface

        public void vSetOwnerForm(Form ownerForm)
        {
            m_ownerForm = ownerForm;
        }

        /// <summary>
        /// Receives the result of a capture started by vCaptureView. When accepted, the current
        /// topic gets a perspective camera from the given point, direction, up vector and field of
        /// view, its components are replaced from componentInfos and its snapshot is loaded; when
        /// rejected, a topic made for this capture is removed again. componentInfos is only read.
        /// </summary>
        public void vResumeGetView(bool boAccept, double dViewX, double dViewY, double dViewZ,
            double dDirX, double dDirY, double dDirZ, double dUpX, double dUpY, double dUpZ,
            double dFieldOfView, string sSpatialStructureElement, ref string[] componentInfos)
        {
            if (boAccept)
            {
                // A new topic sits second to last, just before the new row; it is selected and its
                // title cell put into edit mode.
                if (m_boIsCurrentTopicNew)
                {
                    m_boIsCurrentTopicNew = false;
                    m_dgvTopics.ClearSelection();
                    m_dgvTopics.Rows[m_dgvTopics.RowCount - 2].Selected = true;
                    m_dgvTopics.CurrentCell = m_dgvTopics.Rows[m_dgvTopics.RowCount - 2].Cells[0];
                    m_dgvTopics.BeginEdit(true);
                }
                TopicData topicData = m_topicsBindingSource.Current as TopicData;
                topicData.VisInfo = new VisualizationInfo();
                topicData.VisInfo.PerspectiveCamera = new PerspectiveCamera();
                topicData.VisInfo.PerspectiveCamera.CameraViewPoint = new Point();
                topicData.VisInfo.PerspectiveCamera.CameraViewPoint.X = dViewX;
                topicData.VisInfo.PerspectiveCamera.CameraViewPoint.Y = dViewY;
                topicData.VisInfo.PerspectiveCamera.CameraViewPoint.Z = dViewZ;
                topicData.VisInfo.PerspectiveCamera.CameraDirection = new Direction();
                topicData.VisInfo.PerspectiveCamera.CameraDirection.X = dDirX;
                topicData.VisInfo.PerspectiveCamera.CameraDirection.Y = dDirY;
                topicData.VisInfo.PerspectiveCamera.CameraDirection.Z = dDirZ;
                topicData.VisInfo.PerspectiveCamera.CameraUpVector = new Direction();
                topicData.VisInfo.PerspectiveCamera.CameraUpVector.X = dUpX;
                topicData.VisInfo.PerspectiveCamera.CameraUpVector.Y = dUpY;
                topicData.VisInfo.PerspectiveCamera.CameraUpVector.Z = dUpZ;
                topicData.VisInfo.PerspectiveCamera.FieldOfView = dFieldOfView;
                // Clearing first makes the capture replace the components rather than merge with
                // them.
                topicData.Components.Clear();
                vSetTopicComponents(topicData, componentInfos);
                AttachHeader(topicData);
                // The spatial element goes into the first header only, and only when the topic has
                // a header.
                if (topicData.HeaderFiles.Count > 0 && sSpatialStructureElement != null)
                {
                    topicData.HeaderFiles[0].IfcSpatialStructureElement = sSpatialStructureElement;
                }
                // Load view snapshot in picturebox
                string sBmpPath = Path.ChangeExtension(topicData.sPngPath, "bmp");
                // When the capture left only a bitmap, it is converted to png under the expected
                // name: for C:\Temp\a.png the code reads C:\Temp\a.bmp and saves it as
                // C:\Temp\a.png.
                if (!File.Exists(topicData.sPngPath) && File.Exists(sBmpPath))
                {
                    using (FileStream myStream = new FileStream(sBmpPath,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (Image bmpImage = Image.FromStream(myStream))
                        {
                            bmpImage.Save(topicData.sPngPath, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                }
                // If neither file exists, the picture box keeps its current image.
                if (File.Exists(topicData.sPngPath))
                {
                    if (m_pbSnapShot.Image != null && m_pbSnapShot.Image != m_defaultPicture)
                    {
                        m_pbSnapShot.Image.Dispose();
                        m_pbSnapShot.Image = null;
                    }
                    using (FileStream myStream = new FileStream(topicData.sPngPath,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        m_pbSnapShot.Image = Image.FromStream(myStream);
                    }
                }
            }
            else
            {
                if (m_boIsCurrentTopicNew)
                {
                    // The rejected new topic is the row before the new row; it is queued for
                    // folder deletion and removed from the list.
                    DataGridViewRow dgvRow = m_dgvTopics.Rows[m_dgvTopics.RowCount - 2];
                    m_topicsToDelete.Add(dgvRow.DataBoundItem as TopicData);
                    m_topicsBindingSource.Remove(dgvRow.DataBoundItem);
                }
            }
            // The next selection change counts as made by the user.
            m_boTopicSelectedManully = true;
        }

        public void vResumeCaptureComponents(bool boAccept, string[] componentInfos)
        {
            // Accepted components are added to the current topic's list without clearing it;
            // duplicates are skipped. A rejection changes nothing.
            if (boAccept)
            {
                TopicData topicData = m_topicsBindingSource.Current as TopicData;
                vSetTopicComponents(topicData, componentInfos);
            }
        }

        public void vAddTopicAtStartup(string sTextOfTopicToAdd)
        {
            // Only stores the title; vOnLoad creates the topic and starts its capture, so this
            // must be called before it.
            m_sTextOfTopicToAdd = sTextOfTopicToAdd;
        }

        /// <summary>
        /// Collects the IfcGuid of every component of each topic that has exactly two components,
        /// in topic order.
        /// </summary>
        public string[] GetComponentsAddedFromColl()
        {
            List<string> guidList = new List<string>();
            foreach (TopicData topic in m_topics)
            {
                if (topic.Components.Count == 2)
                {
                    foreach (ComponentWrapper wrapper in topic.Components)
                    {
                        guidList.Add(wrapper.Component.IfcGuid);
                    }
                }
            }

            return guidList.ToArray();
        }

        /// <summary>
        /// Switches to a reduced layout: no import, export or send buttons, no comment pane, no
        /// components tab, and topics labelled as viewpoints. It removes tab index 1, so a second
        /// call finds one tab and throws. Columns 0 and 1 are the title and reference columns from
        /// vInitializeDgvTopics.
        /// </summary>
        public void vSetAsSimpleLayout()
        {
            m_bnImport.Visible = false;
            m_bnExport.Visible = false;
            m_bnSend.Visible = false;
            splitRight.Panel2Collapsed = true;
            tabControl1.TabPages.RemoveAt(1);
            m_gbTopic.Text = m_localization.Localize("CAMERAS");
            m_dgvTopics.Columns[0].HeaderText = m_localization.Localize("VIEWPOINT");
            m_dgvTopics.Columns[1].HeaderText = m_localization.Localize("COMMENT");
        }

        /// <summary>
        /// Writes the topic folder: queued deletions run first, then every topic with a title is
        /// saved into a folder named by its guid, and topic_order.dat lists the guids of all topics
        /// in list order, titled or not. With topic A titled and B untitled, only A's folder is
        /// written but both guids are listed.
        /// </summary>
        public void vSaveChanges()
        {
            if (m_topicsToDelete != null)
            {
                foreach (TopicData deletedTopicData in m_topicsToDelete)
                {
                    vDeleteTopic(m_sPathToBcfDir, deletedTopicData);
                }
            }

            if (m_topics.Count == 1 && m_dgvTopics.Rows.Count == 1 && m_dgvTopics.Rows[0].IsNewRow)
            {
                //if no BCF files have been saved or are open, don't save order
                return;
            }


            List<string> guidList = new List<string>();
            foreach (TopicData topicData in m_topics)
            {
                if (!String.IsNullOrEmpty(topicData.sTitle))
                {
                    vSaveTopic(m_sPathToBcfDir, topicData);
                }

                if (topicData != null)
                    guidList.Add(topicData.sGuid);
            }

            File.WriteAllLines(Path.Combine(m_sPathToBcfDir, "topic_order.dat"), guidList.ToArray());
        }

        /// <summary>
        /// Called when the owner closes: deletes the removed topics and saves the others.
        /// </summary>
        public void vOk()
        {
            // Goes through the path-button handler, which deletes queued folders, clears the queue
            // and saves.
            vBnSetBcfPath_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches to another topic folder, creating it, and shows its topics; the caller saves
        /// the old folder first.
        /// </summary>
        public void vLoadNewBcfFolder(string sPathToBcfDir)
        {
            // Removals still queued are dropped, not applied to any folder.
            m_topicsToDelete.Clear();
            m_sPathToBcfDir = sPathToBcfDir;
            Directory.CreateDirectory(m_sPathToBcfDir);
            // The list is cleared and refilled in place and the reader's return value is ignored,
            // so the grid stays bound to the same m_topics.
            m_topics.Clear();
            m_bcfReader.vOpenBcfFolder(m_sPathToBcfDir, m_topics, m_sPathToBcfDir, m_boComponentsDisabled);
            vRefreshView();
        }

        public void vAddTopics(BindingList<TopicData> topics)
        {
            // Appends one topic at a time, so the list raises one ListChanged per topic.
            for (int i = 0; i < topics.Count; i++)
            {
                m_topics.Add(topics[i]);
            }
        }

        public void vClearTopics()
        {
            m_topics.Clear();
        }

        // Refresh BCF View
        public void vRefreshView()
        {
            // Re-runs the selection handler so the panes reload from the selected row; with no
            // rows nothing happens.
            if (m_dgvTopics.RowCount > 0)
            {
                vDgvTopics_SelectionChanged(null, null); // = selection of topic 
            }
        }

        public Control AsControl()
        {
            // Returns this control for hosts that only hold the IBcfControl interface.
            return this;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Resets the picture to the placeholder, disposing any other image, and disables the
        /// comment and component panes and the capture link until a topic is selected.
        /// </summary>
        private void vInitialDisableControls()
        {
            if (m_pbSnapShot.Image != null && m_pbSnapShot.Image != m_defaultPicture)
            {
                m_pbSnapShot.Image.Dispose();
                m_pbSnapShot.Image = null;
            }
            m_pbSnapShot.Image = m_defaultPicture;
            gbComments.Enabled = false;
            m_linkCapture.Enabled = false;
            m_dgvComments.Enabled = false;
            m_dgvComponents.Enabled = false;
            m_dgvComments.BackgroundColor = Color.LightGray;
            m_dgvComponents.BackgroundColor = Color.LightGray;
            tbCommentText.Text = "";
        }

        /// <summary>
        /// Replaces the designer columns with title and reference columns bound to TopicData's
        /// sTitle and sReference; vSetAsSimpleLayout relabels them by this order.
        /// </summary>
        private void vInitializeDgvTopics()
        {
            m_dgvTopics.AutoGenerateColumns = false;
            m_dgvTopics.Columns.Clear();
            DataGridViewColumn titleColumn = new DataGridViewTextBoxColumn();
            titleColumn.DataPropertyName = "sTitle";
            titleColumn.Name = "Title";
            titleColumn.HeaderText = "TITLE";
            m_dgvTopics.Columns.Add(titleColumn);

            m_dgvTopics.AutoGenerateColumns = false;
            DataGridViewColumn referenceColumn = new DataGridViewTextBoxColumn();
            referenceColumn.DataPropertyName = "sReference";
            referenceColumn.Name = "Reference";
            referenceColumn.HeaderText = "REFERENCE";
            m_dgvTopics.Columns.Add(referenceColumn);
        }

        /// <summary>
        /// Replaces the designer columns with read-only name and IfcGuid columns, so components
        /// cannot be edited in the grid.
        /// </summary>
        private void vInitializeDgvComponents()
        {
            m_dgvComponents.AutoGenerateColumns = false;
            m_dgvComponents.Columns.Clear();
            DataGridViewColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.DataPropertyName = "Name";
            nameColumn.Name = "Name";
            nameColumn.HeaderText = "NAME";
            nameColumn.ReadOnly = true;
            m_dgvComponents.Columns.Add(nameColumn);

            DataGridViewColumn ifcGuidColumn = new DataGridViewTextBoxColumn();
            ifcGuidColumn.DataPropertyName = "IfcGuid";
            ifcGuidColumn.Name = "IfcGuid";
            ifcGuidColumn.HeaderText = "IfcGuid";
            ifcGuidColumn.ReadOnly = true;
            m_dgvComponents.Columns.Add(ifcGuidColumn);

            m_dgvComponents.AutoGenerateColumns = false;
            m_dgvComponents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

        }

        /// <summary>
        /// Builds Author and VerbalStatus text columns and a Status combo box listing every
        /// CommentStatus value; a null status shows as Unknown.
        /// </summary>
        private void vInitializeDgvComments()
        {
            m_dgvComments.AutoGenerateColumns = false;
            m_dgvComments.Columns.Clear();
            DataGridViewColumn authorColumn = new DataGridViewTextBoxColumn();
            authorColumn.DataPropertyName = "Author";
            authorColumn.Name = "Author";
            authorColumn.HeaderText = "AUTHOR";
            m_dgvComments.Columns.Add(authorColumn);
            DataGridViewColumn statusColumn = new DataGridViewTextBoxColumn();
            statusColumn.DataPropertyName = "VerbalStatus";
            statusColumn.Name = "Verbal Status";
            statusColumn.HeaderText = "VERBAL_STATUS";
            m_dgvComments.Columns.Add(statusColumn);
            DataGridViewComboBoxColumn statusCombobox = new DataGridViewComboBoxColumn();
            statusCombobox.DataSource = Enum.GetValues(typeof(CommentStatus));
            statusCombobox.DefaultCellStyle.NullValue = CommentStatus.Unknown;
            statusCombobox.ValueType = typeof(CommentStatus);
            statusCombobox.DataPropertyName = "Status";
            statusCombobox.Name = "Status";
            statusCombobox.HeaderText = "STATUS";
            m_dgvComments.Columns.Add(statusCombobox);
        }

        private void vSetBcfDir()
        {
        }

        private void vSelectComponentsInWELDAVIK(TopicData topicData)
        {
        }

        /// <summary>
        /// Without a topic, appends a new untitled topic when m_boIsCurrentTopicNew is set,
        /// otherwise uses the current topic. The topic's sPngPath becomes a new-guid png name in
        /// the TEMP folder and the owner form is hidden; vResumeGetView later reads the image from
        /// that path. With no current topic nothing happens.
        /// </summary>
        private void vCaptureView(bool boManually = true, TopicData topic = null)
        {
            if (topic == null)
            {
                if (m_boIsCurrentTopicNew)
                {
                    topic = new TopicData(m_localization.Localize("UNTITLED"), "");
                    m_topics.Add(topic);
                    m_boIsCurrentTopicNew = true;
                }
                else
                {
                    topic = m_topicsBindingSource.Current as TopicData;
                }
            }
            if (topic != null)
            {
                topic.sPngPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Guid.NewGuid().ToString() + ".png");
                m_ownerForm.Hide();
            }
        }

        /// <summary>
        /// Deletes the first subfolder whose markup.bcf has a Topic Guid attribute that,
        /// lowercased, equals the topic's sGuid; only the file side is lowercased, so a match needs
        /// sGuid in lowercase. Folders without markup.bcf are skipped.
        /// </summary>
        private void vDeleteTopic(string sPathToBcfDir, TopicData topic)
        {
            if (topic == null)
                return;
            if (!Directory.Exists(sPathToBcfDir))
            {
                Directory.CreateDirectory(sPathToBcfDir);
            }
            string[] topicDirs = Directory.GetDirectories(sPathToBcfDir);
            foreach (string topicDir in topicDirs)
            {
                string sMarkupFilePath = Path.Combine(topicDir, "markup.bcf");
                if (File.Exists(sMarkupFilePath))
                {
                    // Reading XML
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external resources named in the markup are not fetched
                    // during loading.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(sMarkupFilePath);
                    // Search for attribute Guid
                    if (xmlDoc["Markup"]["Topic"].Attributes["Guid"].Value.ToLower() == topic.sGuid)
                    {
                        // Deletes the folder with all its content and stops at the first match.
                        Directory.Delete(topicDir, true);
                        break;
                    }
                }
            }
        }

        private void vZoomToSelectedTopic()
        {
        }

        /// <summary>
        /// True when any header's Filename compares equal to the name under string.CompareTo, a
        /// culture-sensitive comparison; a null name throws.
        /// </summary>
        private bool headerAlreadyInTopic(List<HeaderFile> headerFiles, string newHeaderFileName)
        {
            for (int i = 0; i < headerFiles.Count; i++)
            {
                if (newHeaderFileName.CompareTo(headerFiles[i].Filename) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each entry is "guid;name": braces around the guid are trimmed, so "{ABC};Wall" gives
        /// IfcGuid "ABC" and name "Wall". An entry without a semicolon throws. A guid already in
        /// the topic is skipped, so repeated captures do not duplicate components.
        /// </summary>
        private void vSetTopicComponents(TopicData topic, string[] componentInfos)
        {
            for (int i = 0; i < componentInfos.Length; i++)
            {
                ComponentWrapper newWrapper = new ComponentWrapper();
                newWrapper.Component.OriginatingSystem = "DDScad";
                string[] parts = componentInfos[i].Split(';');
                string sGuid = parts[0].Trim(new char[] { '{', '}' });
                newWrapper.Component.IfcGuid = sGuid;
                newWrapper.Name = parts[1];
                newWrapper.Component.AuthoringToolId = "";
                bool boAlreadyExists = false;
                foreach (ComponentWrapper wrapper in topic.Components)
                {
                    if (wrapper.IfcGuid == newWrapper.IfcGuid)
                    {
                        boAlreadyExists = true;
                        break;
                    }
                }
                if (!boAlreadyExists && newWrapper.IfcGuid != "0000000000000000000000")
                    topic.Components.Add(newWrapper);
            }
        }
        #endregion

        #region Methods

        // Save topic on Harddrive
        private void vSaveSelectedTopic(string sFilename)
        {
            // Saves each selected topic into its own guid folder inside a temporary folder and
            // compresses that folder into sFilename; rows without a TopicData, such as the new
            // row, are skipped.
            ClrLib.FileSystem.TempDir tempDir = new ClrLib.FileSystem.TempDir();
            foreach (DataGridViewRow row in m_dgvTopics.SelectedRows)
            {
                TopicData topicData = row.DataBoundItem as TopicData;
                if (topicData != null)
                {
                    vSaveTopic(tempDir.Path, topicData);
                }
            }

            ClrLib.ZipSystem zs = new ClrLib.ZipSystem();
            zs.CompressDirectory(tempDir.Path, sFilename, false);
        }

        /// <summary>
        /// Writes one topic as a folder named by its guid, holding markup.bcf with headers, topic
        /// fields and comments and viewpoint.bcfv with camera and components, then copies the
        /// snapshot and any 3ds view next to them. A topic without VisInfo gets an empty one, so
        /// the viewpoint file is always written.
        /// </summary>
        private void vSaveTopic(string sSaveDirectory, TopicData topic)
        {
            // 1st: Initialize elements
            // Create Markup element
            Markup newMarkup = new Markup();
            // Add all headers
            newMarkup.Header = topic.HeaderFiles.ToArray();
            // Add topic element
            newMarkup.Topic = new Topic();
            newMarkup.Topic.Guid = topic.sGuid;
            newMarkup.Topic.ReferenceLink = topic.sReference;
            newMarkup.Topic.Title = topic.sTitle;
            // Add comment elements
            newMarkup.Comment = topic.Comments.ToArray();
            if (topic.VisInfo == null)
            {
                topic.VisInfo = new VisualizationInfo();
            }
            // Add all components
            List<Component> componentData = new List<Component>();
            foreach (ComponentWrapper wrapper in topic.Components)
            {
                componentData.Add(wrapper.Component);
            }
            topic.VisInfo.Components = componentData.ToArray();

            // Guid ab12 saved into C:\bcf gives C:\bcf\ab12; an existing folder is reused and its
            // files are overwritten.
            string sSaveDir = Path.Combine(sSaveDirectory, newMarkup.Topic.Guid);
            Directory.CreateDirectory(sSaveDir);
            // 2nd: Serialize relevant information and store in file
            // Markup
            XmlSerializer markupSerializer = XmlSerializer.FromTypes(new[] { typeof(Markup) })[0];
            TextWriter markupWriter = new StreamWriter(Path.Combine(sSaveDir, "markup.bcf"));
            markupSerializer.Serialize(markupWriter, newMarkup);
            markupWriter.Close();
            // Viewpoint
            topic.VisInfo.Components = componentData.ToArray();
            XmlSerializer viewpointSerializer = XmlSerializer.FromTypes(new[] { typeof(VisualizationInfo) })[0];
            TextWriter viewpointWriter = new StreamWriter(Path.Combine(sSaveDir, "viewpoint.bcfv"));
            viewpointSerializer.Serialize(viewpointWriter, topic.VisInfo);
            viewpointWriter.Close();
            // 3rd: File operations
            if (topic.sPngPath != null)
            {
                string sDestPngSnapshotPath = Path.Combine(sSaveDir, "snapshot.png");
                string sDest3dsViewPath = Path.Combine(sSaveDir, "view.3ds");
                // The 3ds view is looked up beside the current snapshot, e.g. C:\Temp\x.png gives
                // C:\Temp\x.3ds, before sPngPath is changed below.
                string sSource3DsViewPath = Path.ChangeExtension(topic.sPngPath, "3ds");
                // Copy view to BCF (Snapshot.png and View.3ds)
                if (File.Exists(topic.sPngPath) && topic.sPngPath != sDestPngSnapshotPath)
                {
                    File.Copy(topic.sPngPath, sDestPngSnapshotPath, true);
                    // Necessary to avoid exceptions because the picturebox accesses the record file
                    if (m_pbSnapShot.Image != null && m_pbSnapShot.Image != m_defaultPicture)
                    {
                        m_pbSnapShot.Image.Dispose();
                        m_pbSnapShot.Image = null;
                    }
                    // sPngPath now points into the saved folder, so saving into the same folder
                    // again skips the copy.
                    topic.sPngPath = sDestPngSnapshotPath;
                    // Update Picturebox
                    using (FileStream myStream = new FileStream(topic.sPngPath,
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        m_pbSnapShot.Image = Image.FromStream(myStream);
                    }

                }
                if (File.Exists(sSource3DsViewPath) && sSource3DsViewPath != sDest3dsViewPath)
                {
                    // Copied only when the source exists and is not already the destination.
                    File.Copy(sSource3DsViewPath, sDest3dsViewPath, true); // last param is to overwrite
                }
            }
        }

        #endregion
    }
}
