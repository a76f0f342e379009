namespace BcfAdmin.UI
{
    partial class BcfControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                System.Windows.Forms.Application.ThreadException -= vApplication_ThreadException;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.splitContent = new System.Windows.Forms.SplitContainer();
            this.m_gbTopic = new System.Windows.Forms.GroupBox();
            this.m_dgvTopics = new System.Windows.Forms.DataGridView();
            this.referenceLinkDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.titleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.guidDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cmsTopics = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_tsmiDeleteTopic = new System.Windows.Forms.ToolStripMenuItem();
            this.gOTOLINKToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topicBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_bnExport = new System.Windows.Forms.Button();
            this.m_bnSend = new System.Windows.Forms.Button();
            this.m_bnImport = new System.Windows.Forms.Button();
            this.m_bnCustom = new System.Windows.Forms.Button();
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.gbElements = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpVisualisation = new System.Windows.Forms.TabPage();
            this.m_linkClickToZoom = new System.Windows.Forms.LinkLabel();
            this.m_linkCapture = new System.Windows.Forms.LinkLabel();
            this.m_pbSnapShot = new System.Windows.Forms.PictureBox();
            this.cmsVisualisation = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCapture = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiZoomTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tpComponents = new System.Windows.Forms.TabPage();
            this.m_dgvComponents = new System.Windows.Forms.DataGridView();
            this.m_cmsComponents = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_tsmiZoomToObject = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tsmiSelectComponents = new System.Windows.Forms.ToolStripMenuItem();
            this.m_tmsiDeleteComponent = new System.Windows.Forms.ToolStripMenuItem();
            this.gbComments = new System.Windows.Forms.GroupBox();
            this.lCommentText = new System.Windows.Forms.Label();
            this.tbCommentText = new System.Windows.Forms.TextBox();
            this.m_dgvComments = new System.Windows.Forms.DataGridView();
            this.authorDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.verbalStatusDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comment1DataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.topicDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.guidDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cmsComments = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_tsmiDeleteComment = new System.Windows.Forms.ToolStripMenuItem();
            this.commentBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContent)).BeginInit();
            this.splitContent.Panel1.SuspendLayout();
            this.splitContent.Panel2.SuspendLayout();
            this.splitContent.SuspendLayout();
            this.m_gbTopic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvTopics)).BeginInit();
            this.m_cmsTopics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topicBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitRight)).BeginInit();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            this.gbElements.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpVisualisation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbSnapShot)).BeginInit();
            this.cmsVisualisation.SuspendLayout();
            this.tpComponents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvComponents)).BeginInit();
            this.m_cmsComponents.SuspendLayout();
            this.gbComments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvComments)).BeginInit();
            this.m_cmsComments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commentBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitMain.IsSplitterFixed = true;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.splitContent);
            this.splitMain.Size = new System.Drawing.Size(770, 465);
            this.splitMain.SplitterDistance = 36;
            this.splitMain.TabIndex = 13;
            // 
            // splitContent
            // 
            this.splitContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContent.Location = new System.Drawing.Point(0, 0);
            this.splitContent.Name = "splitContent";
            // 
            // splitContent.Panel1
            // 
            this.splitContent.Panel1.Controls.Add(this.m_gbTopic);
            // 
            // splitContent.Panel2
            // 
            this.splitContent.Panel2.Controls.Add(this.splitRight);
            this.splitContent.Size = new System.Drawing.Size(770, 425);
            this.splitContent.SplitterDistance = 356;
            this.splitContent.TabIndex = 6;
            // 
            // m_gbTopic
            // 
            this.m_gbTopic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gbTopic.Controls.Add(this.m_dgvTopics);
            this.m_gbTopic.Controls.Add(this.m_bnExport);
            this.m_gbTopic.Controls.Add(this.m_bnSend);
            this.m_gbTopic.Controls.Add(this.m_bnImport);
            this.m_gbTopic.Controls.Add(this.m_bnCustom);
            this.m_gbTopic.Location = new System.Drawing.Point(3, 3);
            this.m_gbTopic.Name = "m_gbTopic";
            this.m_gbTopic.Size = new System.Drawing.Size(345, 416);
            this.m_gbTopic.TabIndex = 0;
            this.m_gbTopic.TabStop = false;
            this.m_gbTopic.Text = m_localization.Localize("TOPIC");
            // 
            // m_dgvTopics
            // 
            this.m_dgvTopics.AllowUserToDeleteRows = false;
            this.m_dgvTopics.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_dgvTopics.AutoGenerateColumns = false;
            this.m_dgvTopics.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_dgvTopics.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.m_dgvTopics.BackgroundColor = System.Drawing.SystemColors.ButtonHighlight;
            this.m_dgvTopics.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvTopics.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.referenceLinkDataGridViewTextBoxColumn,
            this.titleDataGridViewTextBoxColumn,
            this.guidDataGridViewTextBoxColumn});
            this.m_dgvTopics.ContextMenuStrip = this.m_cmsTopics;
            this.m_dgvTopics.DataSource = this.topicBindingSource;
            this.m_dgvTopics.Location = new System.Drawing.Point(6, 18);
            this.m_dgvTopics.Name = "m_dgvTopics";
            this.m_dgvTopics.RowHeadersVisible = false;
            this.m_dgvTopics.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.m_dgvTopics.RowTemplate.Height = 28;
            this.m_dgvTopics.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvTopics.Size = new System.Drawing.Size(332, 363);
            this.m_dgvTopics.TabIndex = 0;
            // 
            // referenceLinkDataGridViewTextBoxColumn
            // 
            this.referenceLinkDataGridViewTextBoxColumn.DataPropertyName = "ReferenceLink";
            this.referenceLinkDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("ReferenceLink");
            this.referenceLinkDataGridViewTextBoxColumn.Name = "referenceLinkDataGridViewTextBoxColumn";
            this.referenceLinkDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.referenceLinkDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // titleDataGridViewTextBoxColumn
            // 
            this.titleDataGridViewTextBoxColumn.DataPropertyName = "Title";
            this.titleDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Title");
            this.titleDataGridViewTextBoxColumn.Name = "titleDataGridViewTextBoxColumn";
            // 
            // guidDataGridViewTextBoxColumn
            // 
            this.guidDataGridViewTextBoxColumn.DataPropertyName = "Guid";
            this.guidDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Guid");
            this.guidDataGridViewTextBoxColumn.Name = "guidDataGridViewTextBoxColumn";
            // 
            // m_cmsTopics
            // 
            this.m_cmsTopics.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsmiDeleteTopic,
            this.gOTOLINKToolStripMenuItem});
            this.m_cmsTopics.Name = "cmsMenu";
            this.m_cmsTopics.Size = new System.Drawing.Size(138, 48);
            // 
            // m_tsmiDeleteTopic
            // 
            this.m_tsmiDeleteTopic.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_tsmiDeleteTopic.Name = "m_tsmiDeleteTopic";
            this.m_tsmiDeleteTopic.Size = new System.Drawing.Size(137, 22);
            this.m_tsmiDeleteTopic.Text = m_localization.Localize("DELETE");
            // 
            // gOTOLINKToolStripMenuItem
            // 
            this.gOTOLINKToolStripMenuItem.Name = "gOTOLINKToolStripMenuItem";
            this.gOTOLINKToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.gOTOLINKToolStripMenuItem.Text = m_localization.Localize("GOTO_LINK");
            // 
            // topicBindingSource
            // 
            this.topicBindingSource.DataSource = typeof(Topic);
            // 
            // m_bnExport
            // 
            this.m_bnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_bnExport.Location = new System.Drawing.Point(74, 387);
            this.m_bnExport.Name = "m_bnExport";
            this.m_bnExport.Size = new System.Drawing.Size(70, 22);
            this.m_bnExport.TabIndex = 4;
            this.m_bnExport.Text = m_localization.Localize("EXPORT");
            this.m_bnExport.UseVisualStyleBackColor = true;
            // 
            // m_bnSend
            // 
            this.m_bnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_bnSend.Location = new System.Drawing.Point(150, 387);
            this.m_bnSend.Name = "m_bnSend";
            this.m_bnSend.Size = new System.Drawing.Size(67, 22);
            this.m_bnSend.TabIndex = 2;
            this.m_bnSend.Text = m_localization.Localize("SEND");
            this.m_bnSend.UseVisualStyleBackColor = true;
            // 
            // m_bnImport
            // 
            this.m_bnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_bnImport.Location = new System.Drawing.Point(6, 387);
            this.m_bnImport.Name = "m_bnImport";
            this.m_bnImport.Size = new System.Drawing.Size(62, 22);
            this.m_bnImport.TabIndex = 1;
            this.m_bnImport.Text = m_localization.Localize("IMPORT");
            this.m_bnImport.UseVisualStyleBackColor = true;
            // 
            // m_bnCustom
            // 
            this.m_bnCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_bnCustom.Location = new System.Drawing.Point(6, 387);
            this.m_bnCustom.Name = "m_bnCustom";
            this.m_bnCustom.Size = new System.Drawing.Size(134, 22);
            this.m_bnCustom.TabIndex = 15;
            this.m_bnCustom.Text = m_localization.Localize("custom");
            this.m_bnCustom.UseVisualStyleBackColor = true;
            this.m_bnCustom.Visible = false;
            // 
            // splitRight
            // 
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.IsSplitterFixed = true;
            this.splitRight.Location = new System.Drawing.Point(0, 0);
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitRight.Panel1
            // 
            this.splitRight.Panel1.Controls.Add(this.gbElements);
            // 
            // splitRight.Panel2
            // 
            this.splitRight.Panel2.Controls.Add(this.gbComments);
            this.splitRight.Size = new System.Drawing.Size(410, 425);
            this.splitRight.SplitterDistance = 182;
            this.splitRight.TabIndex = 14;
            // 
            // gbElements
            // 
            this.gbElements.Controls.Add(this.tabControl1);
            this.gbElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbElements.Location = new System.Drawing.Point(0, 0);
            this.gbElements.Name = "gbElements";
            this.gbElements.Size = new System.Drawing.Size(410, 182);
            this.gbElements.TabIndex = 11;
            this.gbElements.TabStop = false;
            this.gbElements.Text = m_localization.Localize("ELEMENTS");
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpVisualisation);
            this.tabControl1.Controls.Add(this.tpComponents);
            this.tabControl1.Location = new System.Drawing.Point(6, 18);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(397, 157);
            this.tabControl1.TabIndex = 0;
            // 
            // tpVisualisation
            // 
            this.tpVisualisation.Controls.Add(this.m_linkClickToZoom);
            this.tpVisualisation.Controls.Add(this.m_linkCapture);
            this.tpVisualisation.Controls.Add(this.m_pbSnapShot);
            this.tpVisualisation.Location = new System.Drawing.Point(4, 22);
            this.tpVisualisation.Name = "tpVisualisation";
            this.tpVisualisation.Padding = new System.Windows.Forms.Padding(3);
            this.tpVisualisation.Size = new System.Drawing.Size(389, 131);
            this.tpVisualisation.TabIndex = 0;
            this.tpVisualisation.Text = m_localization.Localize("VISUALISATION");
            this.tpVisualisation.UseVisualStyleBackColor = true;
            // 
            // m_linkClickToZoom
            // 
            this.m_linkClickToZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_linkClickToZoom.Enabled = false;
            this.m_linkClickToZoom.Location = new System.Drawing.Point(3, 106);
            this.m_linkClickToZoom.Name = "m_linkClickToZoom";
            this.m_linkClickToZoom.Size = new System.Drawing.Size(379, 20);
            this.m_linkClickToZoom.TabIndex = 16;
            this.m_linkClickToZoom.TabStop = true;
            this.m_linkClickToZoom.Text = m_localization.Localize("CLICK_IMAGE_TO_ZOOM");
            this.m_linkClickToZoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_linkClickToZoom.Visible = false;
            // 
            // m_linkCapture
            // 
            this.m_linkCapture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_linkCapture.Location = new System.Drawing.Point(3, 106);
            this.m_linkCapture.Name = "m_linkCapture";
            this.m_linkCapture.Size = new System.Drawing.Size(379, 20);
            this.m_linkCapture.TabIndex = 15;
            this.m_linkCapture.TabStop = true;
            this.m_linkCapture.Text = m_localization.Localize("CLICK_HERE_TO_CAPTURE");
            this.m_linkCapture.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_pbSnapShot
            // 
            this.m_pbSnapShot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pbSnapShot.ContextMenuStrip = this.cmsVisualisation;
            this.m_pbSnapShot.InitialImage = null;
            this.m_pbSnapShot.Location = new System.Drawing.Point(3, 3);
            this.m_pbSnapShot.Name = "m_pbSnapShot";
            this.m_pbSnapShot.Size = new System.Drawing.Size(382, 100);
            this.m_pbSnapShot.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_pbSnapShot.TabIndex = 14;
            this.m_pbSnapShot.TabStop = false;
            // 
            // cmsVisualisation
            // 
            this.cmsVisualisation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCapture,
            this.tsmiZoomTo});
            this.cmsVisualisation.Name = "cmsVisualisation";
            this.cmsVisualisation.Size = new System.Drawing.Size(132, 48);
            // 
            // tsmiCapture
            // 
            this.tsmiCapture.Name = "tsmiCapture";
            this.tsmiCapture.Size = new System.Drawing.Size(131, 22);
            this.tsmiCapture.Text = m_localization.Localize("CAPTURE");
            // 
            // tsmiZoomTo
            // 
            this.tsmiZoomTo.Name = "tsmiZoomTo";
            this.tsmiZoomTo.Size = new System.Drawing.Size(131, 22);
            this.tsmiZoomTo.Text = m_localization.Localize("ZOOM_TO");
            // 
            // tpComponents
            // 
            this.tpComponents.Controls.Add(this.m_dgvComponents);
            this.tpComponents.Location = new System.Drawing.Point(4, 22);
            this.tpComponents.Name = "tpComponents";
            this.tpComponents.Padding = new System.Windows.Forms.Padding(3);
            this.tpComponents.Size = new System.Drawing.Size(389, 131);
            this.tpComponents.TabIndex = 1;
            this.tpComponents.Text = m_localization.Localize("COMPONENTS");
            this.tpComponents.UseVisualStyleBackColor = true;
            // 
            // m_dgvComponents
            // 
            this.m_dgvComponents.AllowUserToAddRows = false;
            this.m_dgvComponents.AllowUserToDeleteRows = false;
            this.m_dgvComponents.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_dgvComponents.BackgroundColor = System.Drawing.SystemColors.HighlightText;
            this.m_dgvComponents.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvComponents.ContextMenuStrip = this.m_cmsComponents;
            this.m_dgvComponents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dgvComponents.Location = new System.Drawing.Point(3, 3);
            this.m_dgvComponents.Name = "m_dgvComponents";
            this.m_dgvComponents.RowHeadersVisible = false;
            this.m_dgvComponents.RowTemplate.Height = 28;
            this.m_dgvComponents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvComponents.Size = new System.Drawing.Size(383, 125);
            this.m_dgvComponents.TabIndex = 17;
            // 
            // m_cmsComponents
            // 
            this.m_cmsComponents.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsmiZoomToObject,
            this.m_tsmiSelectComponents,
            this.m_tmsiDeleteComponent});
            this.m_cmsComponents.Name = "cmsCompoent";
            this.m_cmsComponents.Size = new System.Drawing.Size(212, 70);
            // 
            // m_tsmiZoomToObject
            // 
            this.m_tsmiZoomToObject.Name = "m_tsmiZoomToObject";
            this.m_tsmiZoomToObject.Size = new System.Drawing.Size(211, 22);
            this.m_tsmiZoomToObject.Text = m_localization.Localize("ZOOM_TO_OBJECT");
            // 
            // m_tsmiSelectComponents
            // 
            this.m_tsmiSelectComponents.Name = "m_tsmiSelectComponents";
            this.m_tsmiSelectComponents.Size = new System.Drawing.Size(211, 22);
            this.m_tsmiSelectComponents.Text = m_localization.Localize("CAPTURE_COMPONENTS");
            // 
            // m_tmsiDeleteComponent
            // 
            this.m_tmsiDeleteComponent.Name = "m_tmsiDeleteComponent";
            this.m_tmsiDeleteComponent.Size = new System.Drawing.Size(211, 22);
            this.m_tmsiDeleteComponent.Text = m_localization.Localize("DELETE");
            // 
            // gbComments
            // 
            this.gbComments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbComments.Controls.Add(this.lCommentText);
            this.gbComments.Controls.Add(this.tbCommentText);
            this.gbComments.Controls.Add(this.m_dgvComments);
            this.gbComments.Location = new System.Drawing.Point(3, 3);
            this.gbComments.Name = "gbComments";
            this.gbComments.Size = new System.Drawing.Size(403, 230);
            this.gbComments.TabIndex = 0;
            this.gbComments.TabStop = false;
            this.gbComments.Text = m_localization.Localize("COMMENT");
            // 
            // lCommentText
            // 
            this.lCommentText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lCommentText.AutoSize = true;
            this.lCommentText.Location = new System.Drawing.Point(6, 142);
            this.lCommentText.Name = "lCommentText";
            this.lCommentText.Size = new System.Drawing.Size(96, 13);
            this.lCommentText.TabIndex = 16;
            this.lCommentText.Text = m_localization.Localize("COMMENT_TEXT");
            // 
            // tbCommentText
            // 
            this.tbCommentText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCommentText.Location = new System.Drawing.Point(6, 159);
            this.tbCommentText.Multiline = true;
            this.tbCommentText.Name = "tbCommentText";
            this.tbCommentText.Size = new System.Drawing.Size(391, 64);
            this.tbCommentText.TabIndex = 1;
            // 
            // m_dgvComments
            // 
            this.m_dgvComments.AllowUserToDeleteRows = false;
            this.m_dgvComments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_dgvComments.AutoGenerateColumns = false;
            this.m_dgvComments.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_dgvComments.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.m_dgvComments.BackgroundColor = System.Drawing.SystemColors.HighlightText;
            this.m_dgvComments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvComments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.authorDataGridViewTextBoxColumn,
            this.verbalStatusDataGridViewTextBoxColumn,
            this.statusDataGridViewTextBoxColumn,
            this.dateDataGridViewTextBoxColumn,
            this.comment1DataGridViewTextBoxColumn,
            this.topicDataGridViewTextBoxColumn,
            this.guidDataGridViewTextBoxColumn1});
            this.m_dgvComments.ContextMenuStrip = this.m_cmsComments;
            this.m_dgvComments.DataSource = this.commentBindingSource;
            this.m_dgvComments.Location = new System.Drawing.Point(6, 18);
            this.m_dgvComments.Name = "m_dgvComments";
            this.m_dgvComments.RowHeadersVisible = false;
            this.m_dgvComments.RowTemplate.Height = 28;
            this.m_dgvComments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvComments.Size = new System.Drawing.Size(390, 111);
            this.m_dgvComments.TabIndex = 0;
            // 
            // authorDataGridViewTextBoxColumn
            // 
            this.authorDataGridViewTextBoxColumn.DataPropertyName = "Author";
            this.authorDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Author");
            this.authorDataGridViewTextBoxColumn.Name = "authorDataGridViewTextBoxColumn";
            // 
            // verbalStatusDataGridViewTextBoxColumn
            // 
            this.verbalStatusDataGridViewTextBoxColumn.DataPropertyName = "VerbalStatus";
            this.verbalStatusDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("VerbalStatus");
            this.verbalStatusDataGridViewTextBoxColumn.Name = "verbalStatusDataGridViewTextBoxColumn";
            // 
            // statusDataGridViewTextBoxColumn
            // 
            this.statusDataGridViewTextBoxColumn.DataPropertyName = "Status";
            this.statusDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Status");
            this.statusDataGridViewTextBoxColumn.Name = "statusDataGridViewTextBoxColumn";
            // 
            // dateDataGridViewTextBoxColumn
            // 
            this.dateDataGridViewTextBoxColumn.DataPropertyName = "Date";
            this.dateDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Date");
            this.dateDataGridViewTextBoxColumn.Name = "dateDataGridViewTextBoxColumn";
            // 
            // comment1DataGridViewTextBoxColumn
            // 
            this.comment1DataGridViewTextBoxColumn.DataPropertyName = "Comment1";
            this.comment1DataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Comment1");
            this.comment1DataGridViewTextBoxColumn.Name = "comment1DataGridViewTextBoxColumn";
            // 
            // topicDataGridViewTextBoxColumn
            // 
            this.topicDataGridViewTextBoxColumn.DataPropertyName = "Topic";
            this.topicDataGridViewTextBoxColumn.HeaderText = m_localization.Localize("Topic");
            this.topicDataGridViewTextBoxColumn.Name = "topicDataGridViewTextBoxColumn";
            // 
            // guidDataGridViewTextBoxColumn1
            // 
            this.guidDataGridViewTextBoxColumn1.DataPropertyName = "Guid";
            this.guidDataGridViewTextBoxColumn1.HeaderText = m_localization.Localize("Guid");
            this.guidDataGridViewTextBoxColumn1.Name = "guidDataGridViewTextBoxColumn1";
            // 
            // m_cmsComments
            // 
            this.m_cmsComments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsmiDeleteComment});
            this.m_cmsComments.Name = "m_cmsComments";
            this.m_cmsComments.Size = new System.Drawing.Size(114, 26);
            // 
            // m_tsmiDeleteComment
            // 
            this.m_tsmiDeleteComment.Name = "m_tsmiDeleteComment";
            this.m_tsmiDeleteComment.Size = new System.Drawing.Size(113, 22);
            this.m_tsmiDeleteComment.Text = m_localization.Localize("DELETE");
            // 
            // commentBindingSource
            // 
            this.commentBindingSource.DataSource = typeof(Comment);
            // 
            // BcfControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitMain);
            this.Name = "BcfControl";
            this.Size = new System.Drawing.Size(770, 465);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.splitContent.Panel1.ResumeLayout(false);
            this.splitContent.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContent)).EndInit();
            this.splitContent.ResumeLayout(false);
            this.m_gbTopic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvTopics)).EndInit();
            this.m_cmsTopics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.topicBindingSource)).EndInit();
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitRight)).EndInit();
            this.splitRight.ResumeLayout(false);
            this.gbElements.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpVisualisation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pbSnapShot)).EndInit();
            this.cmsVisualisation.ResumeLayout(false);
            this.tpComponents.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvComponents)).EndInit();
            this.m_cmsComponents.ResumeLayout(false);
            this.gbComments.ResumeLayout(false);
            this.gbComments.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvComments)).EndInit();
            this.m_cmsComments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.commentBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.SplitContainer splitContent;
        private System.Windows.Forms.GroupBox m_gbTopic;
        private System.Windows.Forms.DataGridView m_dgvTopics;
        private System.Windows.Forms.Button m_bnExport;
        private System.Windows.Forms.Button m_bnSend;
        private System.Windows.Forms.Button m_bnImport;
        private System.Windows.Forms.SplitContainer splitRight;
        private System.Windows.Forms.GroupBox gbElements;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpVisualisation;
        private System.Windows.Forms.LinkLabel m_linkClickToZoom;
        private System.Windows.Forms.LinkLabel m_linkCapture;
        private System.Windows.Forms.PictureBox m_pbSnapShot;
        private System.Windows.Forms.TabPage tpComponents;
        private System.Windows.Forms.DataGridView m_dgvComponents;
        private System.Windows.Forms.GroupBox gbComments;
        private System.Windows.Forms.Label lCommentText;
        private System.Windows.Forms.TextBox tbCommentText;
        private System.Windows.Forms.DataGridView m_dgvComments;
        private System.Windows.Forms.ContextMenuStrip m_cmsComments;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiDeleteComment;
        private System.Windows.Forms.ContextMenuStrip m_cmsComponents;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiZoomToObject;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiSelectComponents;
        private System.Windows.Forms.ToolStripMenuItem m_tmsiDeleteComponent;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.BindingSource commentBindingSource;
        private System.Windows.Forms.ContextMenuStrip cmsVisualisation;
        private System.Windows.Forms.ToolStripMenuItem tsmiCapture;
        private System.Windows.Forms.ToolStripMenuItem tsmiZoomTo;
        private System.Windows.Forms.BindingSource topicBindingSource;
        private System.Windows.Forms.ContextMenuStrip m_cmsTopics;
        private System.Windows.Forms.ToolStripMenuItem m_tsmiDeleteTopic;
        private System.Windows.Forms.DataGridViewTextBoxColumn authorDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn verbalStatusDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn comment1DataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn topicDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn guidDataGridViewTextBoxColumn1;
        private System.Windows.Forms.Button m_bnCustom;
        private System.Windows.Forms.DataGridViewLinkColumn referenceLinkDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn titleDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn guidDataGridViewTextBoxColumn;
        private System.Windows.Forms.ToolStripMenuItem gOTOLINKToolStripMenuItem;
    }
}
