/*
 * Shows a project's installations, topology lines, building parts and devices as a tree, with a
 * detail grid beside it and a BCF views tab. From the tree the user can link devices to Weldavik
 * types, place devices, draw rooms, define areas and switch storeys through m_netInterface. The
 * constructor builds the helpers and the BCF control. Load opens the project file if it exists,
 * fills the device cache and builds the tree, and most actions that change the project rebuild the
 * tree with vUpdateTree. Actions handed to the host hide the form, and the host's resume callbacks
 * show it again. Closing saves the project, stores the device mapping, saves window data and tells
 * the host the UI has stopped.
 */
using BcfAdmin;
using BcfAdmin.UI;
using ClrLib;
using ClrLib.Localization;
using weldavik.ets.bridge.net;
using ETS.Controllers;
using ETS.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace ETS.UI
{
    /// <summary>
    /// Most handlers read the tree's SelectedNode and branch on its Tag. The tag can be a
    /// DeviceInstance_t, a BuildingPart_t, a Topology_tAreaLine, a ProjectInstallation or a storey
    /// guid string. The string tag appears only on placeholder storey nodes, which are built when
    /// no project is loaded.
    /// </summary>
    public class PlaceUI : Form
    {
        #region

        /// <summary>
        /// Used for all user-visible texts on this form. The mapper dialog gets its own
        /// ClrLibLocalizationWrapper instead.
        /// </summary>
        private ILocalizationWrapper m_localization;
        private WeldavikFileLocations m_weldavikFileLocations;
        private ETSPluginNetInterface m_netInterface;
        /// <summary>
        /// Stays null when the project file is missing at load. Every project-dependent path either
        /// checks for null or is reached only through menu items that need a loaded tree.
        /// </summary>
        private ProjectWrapper m_project;
        private EtsMap m_etsMap;
        /// <summary>
        /// Filled once in the Load handler from the type list of m_etsMap.
        /// </summary>
        private List<string> m_weldavikTypesLinked;
        /// <summary>
        /// Maps a device Id (a braced guid string) to its instance, so building-part references can
        /// be resolved in the context menu. Entries are only added or replaced by Id.
        /// </summary>
        private Dictionary<string, DeviceInstance_t> m_deviceFromRefIDMap = new Dictionary<string, DeviceInstance_t>();
        private WeldavikUIStore m_weldavikUIStore;
        /// <summary>
        /// The arrow polygon last drawn next to a drop target during a drag. It is kept so it can
        /// be painted over in white before a new arrow is drawn or the drop completes.
        /// </summary>
        private Point[] m_rightTriangle;
        /// <summary>
        /// The storey that is currently active. When it is null, the BCF folder falls back to
        /// "schema", the tree is built without a floor filter, and the activate-storey item stays
        /// hidden.
        /// </summary>
        private GuidPair m_currentFloorGuidPair;
        private BcfControl m_bcfCtrl;
        private FillDeviceHelper m_fillDeviceHelper;
        /// <summary>
        /// The device handed to the host by the place-device item. ResumePlaceDevice releases it if
        /// it is a COM object.
        /// </summary>
        private LogicalDeviceNet m_CurrentDevice;
        /// <summary>
        /// Toggled by clicking the label. Decides whether the advanced rows of a device's grid are
        /// shown.
        /// </summary>
        private Boolean m_showingAdvanced;
        /// <summary>
        /// True when the tree shows only the host's model list because no project file was found.
        /// It adds a suffix to the window title on the placement tab.
        /// </summary>
        private Boolean m_noBcfExported;
        private TreeStructure m_treeStructure;
        private ManufacturerInfo m_manufacturerInfo;

        /// <summary>
        /// Passed to GetFilters to get the filter strings handed to the mapper control.
        /// </summary>
        private const int m_bldControlDeviceTypeLcid = 201982002;

        private readonly int m_etsVersion;

        #endregion

        #region Designer fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button bnClose;
        private System.Windows.Forms.BindingSource placeItemBindingSource;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_drawRoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_linkDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_placeBoldDevsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_placeDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_defineAreaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_activateStoreyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_zoomToDeviceToolStripMenuItem;
        private System.Windows.Forms.ImageList m_icons;
        private System.Windows.Forms.ToolStripMenuItem m_confirmDeleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_confirmMoveToolStripMenuItem;
        private System.Windows.Forms.TabPage m_tabPlacement;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView m_tvItems;
        private System.Windows.Forms.Label m_lbShowHideAdvanced;
        private System.Windows.Forms.DataGridView m_dgvContent;
        private System.Windows.Forms.TabControl m_tcMain;

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here. The controls must exist (InitializeComponent) before LocalizeForm
        /// sets their texts, before the views tab is added to m_tcMain, and before TreeStructure
        /// gets m_tvItems. Events are wired last, once all controls are built.
        /// </summary>
        public PlaceUI(ILocalizationWrapper localization
                      , WeldavikFileLocations weldavikFileLocations
                      , ETSPluginNetInterface netInterface
                      , GuidPair currentFloorGuidPair
                      , Int32 iEtsVersion)
        {
            // Process-wide handler for unhandled UI-thread exceptions. It shows the exception text
            // in a message box, and Dispose unsubscribes it.
            Application.ThreadException += Application_ThreadException;
            m_localization = localization;
            m_weldavikFileLocations = weldavikFileLocations;
            m_netInterface = netInterface;
            m_etsMap = new EtsMap(netInterface, m_weldavikFileLocations.sCurrentProjectPath);
            m_weldavikUIStore = new WeldavikUIStore(m_weldavikFileLocations.sUserPath);
            m_currentFloorGuidPair = currentFloorGuidPair;
            m_fillDeviceHelper = new FillDeviceHelper();
            m_etsVersion = iEtsVersion;
            // The manufacturer list is read from "Manufactures.xml" in the system folder that
            // sGetDirectoryInSysFoldersForFile returns for that file name.
            m_manufacturerInfo = new ManufacturerInfo(new XmlHelper().Deserialize<Classification>(Path.Combine(weldavikFileLocations.sGetDirectoryInSysFoldersForFile("Manufactures.xml"), "Manufactures.xml"), true));
            InitializeComponent();
            LocalizeForm();

            // With no floor, views are stored under "<project>\KNX\Views\schema". Otherwise they
            // go under the floor's short guid, and vSetCurrentStorey later switches this folder.
            var shortOrLongGuid = (currentFloorGuidPair != null) ? currentFloorGuidPair.ShortGuid : "schema";
            var storageCurrentFolder = Path.Combine(m_weldavikFileLocations.sCurrentProjectPath, @"KNX\Views\" + shortOrLongGuid);
            m_bcfCtrl = new BcfControl(localization, this, new BcfReader(localization), new Mail.Handler.MailHandler(), weldavikFileLocations.sIniPath, false, false, storageCurrentFolder, true, true);
            // The BCF control fills the whole new "VIEWS" tab. That tab is appended after the
            // placement tab, so ShowTab(1) selects it.
            m_bcfCtrl.vSetAsSimpleLayout();
            m_bcfCtrl.Dock = DockStyle.Fill;
            TabPage viewsTab = new TabPage(m_localization.Localize("VIEWS"));
            viewsTab.Controls.Add(m_bcfCtrl);
            m_tcMain.TabPages.Add(viewsTab);
            m_tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // TreeStructure keeps the tree's state across rebuilds. vUpdateTree saves and restores
            // it, and it is closed when the form closes.
            m_treeStructure = new TreeStructure(m_weldavikFileLocations.sCurrentProjectPath, m_tvItems);

            vInitEvents();
        }

        #endregion

        #region Localization

        /// <summary>
        /// Replaces the designer's placeholder texts with localized ones. The zoom item's text is
        /// set again each time the context menu opens.
        /// </summary>
        private void LocalizeForm()
        {
            this.bnClose.Text = m_localization.Localize("CLOSE");

            this.m_activateStoreyToolStripMenuItem.Text = m_localization.Localize("ACTIVATE_STOREY");
            this.m_defineAreaToolStripMenuItem.Text = m_localization.Localize("DEFINE_AREA");
            this.m_drawRoomToolStripMenuItem.Text = m_localization.Localize("DRAW_ROOM");
            this.m_linkDeviceToolStripMenuItem.Text = m_localization.Localize("LINK_DEVICE");
            this.m_placeBoldDevsToolStripMenuItem.Text = m_localization.Localize("PLACE_BOLD_DEVS");
            this.m_placeDeviceToolStripMenuItem.Text = m_localization.Localize("PLACE_DEVICE");
            this.m_zoomToDeviceToolStripMenuItem.Text = m_localization.Localize("ZOOM_TO_DEVICE");
            this.m_confirmDeleteToolStripMenuItem.Text = m_localization.Localize("CONFIRM_DELETE");
            this.m_confirmMoveToolStripMenuItem.Text = m_localization.Localize("CONFIRM_MOVE");
            this.m_deleteToolStripMenuItem.Text = m_localization.Localize("DELETE");

            this.m_tabPlacement.Text = m_localization.Localize("PLACEMENT");
            this.Text = m_localization.Localize("PLACE_TITLE");
        }

        #endregion

        #region Error handling

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Shows the full exception text, including the stack trace, instead of ending the
            // application.
            MessageBox.Show(e.Exception.ToString());
        }

        #endregion

        /// <summary>
        /// Subscribes the handlers that the designer does not wire. AfterSelect, the label click,
        /// the close button and Load are wired in InitializeComponent. Calling this twice would run
        /// each handler twice.
        /// </summary>
        private void vInitEvents()
        {
            this.m_tvItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.vTvItems_MouseDown);
            this.m_tvItems.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.vTvItems_ItemDrag);
            this.m_tvItems.DragEnter += new System.Windows.Forms.DragEventHandler(this.vTvItems_DragEnter);
            this.m_tvItems.DragOver += new System.Windows.Forms.DragEventHandler(this.vTvItems_DragOver);
            this.m_tvItems.DragDrop += new System.Windows.Forms.DragEventHandler(this.vTvItems_DragDrop);
            this.m_contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.vContextMenu_Opening);
            this.m_linkDeviceToolStripMenuItem.Click += new System.EventHandler(this.vLinkDeviceToolStripMenuItem_Click);
            this.m_drawRoomToolStripMenuItem.Click += new System.EventHandler(this.vDrawRoomToolStripMenuItem_Click);
            this.m_placeBoldDevsToolStripMenuItem.Click += new System.EventHandler(this.vPlaceBoldDevsToolStripMenuItem_Click);
            this.m_placeDeviceToolStripMenuItem.Click += new System.EventHandler(this.vPlaceDeviceToolStripMenuItem_Click);
            this.m_deleteToolStripMenuItem.Click += new System.EventHandler(this.vDeleteToolStripMenuItem_Click);
            this.m_defineAreaToolStripMenuItem.Click += new System.EventHandler(this.vDefineAreaToolStripMenuItem_Click);
            this.m_activateStoreyToolStripMenuItem.Click += new System.EventHandler(this.vActivateStoreyToolStripMenuItem_Click);
            this.m_zoomToDeviceToolStripMenuItem.Click += new System.EventHandler(this.vZoomToDeviceToolStripMenuItem_Click);
            this.m_confirmDeleteToolStripMenuItem.Click += new System.EventHandler(this.vConfirmDeleteToolStripMenuItem_Click);
            this.m_confirmMoveToolStripMenuItem.Click += new System.EventHandler(this.vConfirmMoveToolStripMenuItem_Click);
            this.m_tvItems.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.vTvItems_AfterCollapse);
            this.m_tvItems.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.vTvItems_AfterExpand);
            this.m_tcMain.Selected += new System.Windows.Forms.TabControlEventHandler(this.vTcMain_Selected);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PlaceUI_FormClosing);
            this.Resize += new System.EventHandler(this.vPlaceUI_Resize);
            this.m_lbShowHideAdvanced.MouseHover += new System.EventHandler(this.vLbShowHideAdvanced_MouseHover);
            this.m_lbShowHideAdvanced.MouseLeave += new System.EventHandler(this.vLbShowHideAdvanced_MouseLeave);
        }

        /// <summary>
        /// Restores the saved form data (through m_weldavikUIStore) before the tree is built.
        /// </summary>
        private void vPlaceUI_Load(object sender, EventArgs e)
        {
            m_weldavikUIStore.LoadFormData(this);

            // The project exists only if this fixed file is in the current project folder. Without
            // it, m_project stays null and the tree falls back to the host's model list.
            var projectFile = Path.Combine(m_weldavikFileLocations.sCurrentProjectPath, "oblalor.ddsint");
            if (File.Exists(projectFile))
            {
                m_project = new ProjectWrapper(m_localization, m_netInterface, m_etsVersion, projectFile, m_manufacturerInfo);
                // The cache can be built only after the project is loaded. The context menu needs
                // it to resolve device references.
                CreateDeviceCache();
            }

            vUpdateTree();
            m_weldavikTypesLinked = m_etsMap.GetWeldavikTypeList();
        }

        #region Device cache

        /// <summary>
        /// Walks installation → topology areas → lines → device instances and indexes each device
        /// by Id. Null area, line or device arrays are skipped. If two devices share an Id, the one
        /// met last wins. It runs after load and after a failed placement reloads the project.
        /// </summary>
        private void CreateDeviceCache()
        {
            if (m_project != null)
            {
                foreach (var installation in m_project.Installation)
                {
                    if (installation.Topology.Area != null)
                    {
                        foreach (var area in installation.Topology.Area)
                        {
                            if (area.Line != null)
                            {
                                foreach (var line in area.Line)
                                {
                                    if (line.DeviceInstance != null)
                                    {
                                        foreach (var device in line.DeviceInstance)
                                        {
                                            m_deviceFromRefIDMap[device.Id] = device;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Form closing

        /// <summary>
        /// If the project has unconfirmed import changes, the user is asked whether to ignore them;
        /// the default button is No. Yes discards them and closing continues. No sets e.Cancel and
        /// skips all saving. When closing goes ahead, import flags are cleared and the project is
        /// saved before the device mapping is stored. Window data, BCF changes and the host stop
        /// call follow in that order.
        /// </summary>
        public void PlaceUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_project != null)
            {
                if (m_project.boHasUnconfirmedChanges)
                {
                    if (MessageBox.Show(m_localization.Localize("IGNORE_UNCONFIRMED_CHANGES"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // Discards the pending import changes before the save below, so they are
                        // not written.
                        m_project.vIgnoreImportChanges();
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }

                if (!e.Cancel)
                {
                    foreach (var installation in m_project.Installation)
                    {
                        if (installation.Topology.Area != null)
                        {
                            foreach (var area in installation.Topology.Area)
                            {
                                if (area.Line != null)
                                {
                                    foreach (var line in area.Line)
                                    {
                                        if (line.DeviceInstance != null)
                                        {
                                            foreach (var device in line.DeviceInstance)
                                            {
                                                // Clears every device's import marker before saving,
                                                // so the next session starts without it.
                                                device.ModifiedByImport = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The project is saved first, and then the wrappers built from it are written
                    // to the map.
                    m_project.vSaveProject();
                    List<DeviceWrapper> wrappers = m_project.GetAllDeviceWrappers();
                    m_etsMap.vStore(wrappers);
                }
            }

            if (!e.Cancel)
            {
                // Closes the tree structure helper.
                m_treeStructure.vClose();
                // Each device the host reports as refreshed is replaced in the list, at the same
                // index, by a new FillDevice result built from its Guid.
                var refreshedDevices = m_netInterface.GetRefreshedDevices();
                for (int i = 0; i < refreshedDevices.Count; i++)
                {
                    var dev = refreshedDevices[i];
                    refreshedDevices[i] = m_fillDeviceHelper.FillDevice(m_localization, m_weldavikFileLocations.sCurrentProjectPath, dev.Guid, m_netInterface, m_manufacturerInfo);
                }
                m_weldavikUIStore.SetFormData(this);
                m_weldavikUIStore.Save();
                m_bcfCtrl.vOk();
                // The last step, which tells the host this UI has stopped.
                m_netInterface.UiPostStop(true);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Only device nodes not yet placed in Weldavik can be dragged. Other nodes start no drag.
        /// </summary>
        private void vTvItems_ItemDrag(Object sender, ItemDragEventArgs e)
        {
            if ((e.Item as TreeNode).Tag is DeviceInstance_t && !((e.Item as TreeNode).Tag as DeviceInstance_t).PlacedInWeldavik)
            {
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        private void vTvItems_DragEnter(Object sender, DragEventArgs e)
        {
            // Always accepts the drag as a move. Whether the drop does anything is decided in
            // DragDrop.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Gives feedback only; it changes nothing in the project. Building-part and line nodes are
        /// drop folders, and a device node stands for its parent folder. Over any other position,
        /// the last arrow is erased.
        /// </summary>
        private void vTvItems_DragOver(object sender, DragEventArgs e)
        {
            // Retrieve the client coordinates of the mouse position.
            Point targetPoint =
                m_tvItems.PointToClient(Cursor.Position);

            // Select the node at the mouse position.
            TreeNode nodeOver = m_tvItems.GetNodeAt(targetPoint);

            if (nodeOver != null && (nodeOver.Tag is BuildingPart_t ||nodeOver.Tag is Topology_tAreaLine))
            {
                vDrawAddToFolderPlaceholder(nodeOver);
                return;
            }

            // A device node's parent is the folder the device would be moved into. So the arrow is
            // drawn next to that parent, matching the target DragDrop picks.
            if (nodeOver != null && nodeOver.Tag is DeviceInstance_t) 
            {                 
                if (nodeOver.Parent.Tag is BuildingPart_t || nodeOver.Parent.Tag is Topology_tAreaLine)
                {

                    vDrawAddToFolderPlaceholder(nodeOver.Parent);
                    return;
                }
            }

            // Not over a valid folder, so the previous arrow is painted over in the tree's
            // background color.
            if (m_rightTriangle != null)
            {
                using (Graphics g = m_tvItems.CreateGraphics())
                    g.FillPolygon(Brushes.White, this.m_rightTriangle);
            }
        }

        /// <summary>
        /// Erases the arrow and then finds the node under the drop point. Dropping on a device uses
        /// that device's parent. A line target moves the device to that line, and a building part
        /// moves it into that part; both rebuild the tree. Drops elsewhere are ignored.
        /// </summary>
        private void vTvItems_DragDrop(object sender, DragEventArgs e)
        {
            if (m_rightTriangle != null)
            {
                using (Graphics g = m_tvItems.CreateGraphics())
                    g.FillPolygon(Brushes.White, this.m_rightTriangle);
            }
            // DragEventArgs gives screen coordinates, so they are converted to tree-client
            // coordinates before the hit test.
            Point targetPoint = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
            TreeNode targetNode = ((TreeView)sender).GetNodeAt(targetPoint);
            if (targetNode == null)
            {
                return;
            }
            // The dragged item is the TreeNode passed to DoDragDrop in ItemDrag, and its Tag is
            // the device.
            DeviceInstance_t movedDevice = ((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag as DeviceInstance_t;
            
            object targetNodeObject = null;
            if (targetNode.Tag is DeviceInstance_t)
            {
                targetNodeObject = targetNode.Parent.Tag;
            }
            else
            {
                targetNodeObject = targetNode.Tag;
            }

            if (targetNodeObject is Topology_tAreaLine)
            {
                m_project.MoveDeviceToLine(movedDevice, targetNodeObject as Topology_tAreaLine);
                vUpdateTree();
            }
            else if (targetNodeObject is BuildingPart_t)
            {
                m_project.MoveDeviceToBuildingPart(movedDevice, targetNodeObject as BuildingPart_t);
                vUpdateTree();
            }
        }

        #region Context menu

        /// <summary>
        /// Builds the menu for the node that MouseDown selected. It is cancelled when there is no
        /// node, or when the tag is not a building part, a device or a storey string. Visible
        /// decides which items apply to the kind of node. Enabled then checks placement, storey and
        /// import state for each item.
        /// </summary>
        public void vContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (m_tvItems.SelectedNode != null)
            {
                BuildingPart_t selectedPart = m_tvItems.SelectedNode.Tag as BuildingPart_t;
                DeviceInstance_t selectedDevice = m_tvItems.SelectedNode.Tag as DeviceInstance_t;
                if (selectedPart == null && selectedDevice == null && !(m_tvItems.SelectedNode.Tag is string))
                {
                    e.Cancel = true;
                    return;
                }

                m_drawRoomToolStripMenuItem.Visible = selectedPart != null;
                m_linkDeviceToolStripMenuItem.Visible = selectedDevice != null;
                m_placeBoldDevsToolStripMenuItem.Visible = selectedPart != null;
                m_placeDeviceToolStripMenuItem.Visible = selectedDevice != null;
                m_deleteToolStripMenuItem.Visible = selectedPart != null || selectedDevice != null;
                m_defineAreaToolStripMenuItem.Visible = selectedPart != null && selectedPart.Type == BuildingPartType_t.Building;
                m_zoomToDeviceToolStripMenuItem.Visible = selectedDevice != null;

                // A room can be drawn only once (not yet placed) and only when it belongs to the
                // current storey.
                m_drawRoomToolStripMenuItem.Enabled = selectedPart != null && !selectedPart.PlacedInWeldavik && selectedPart.Type == BuildingPartType_t.Room && m_project.boIsRoomInCurrentStorey(selectedPart);
                m_linkDeviceToolStripMenuItem.Enabled = selectedDevice != null && selectedDevice.TemplateDevice != null && !selectedDevice.PlacedInWeldavik;
                // A device can be placed when it has a linked Weldavik type, is not placed, is not
                // waiting for move confirmation, and has a building part to place it in.
                m_placeDeviceToolStripMenuItem.Enabled = selectedDevice != null && !String.IsNullOrEmpty(selectedDevice.WeldavikType) && !selectedDevice.PlacedInWeldavik && String.IsNullOrEmpty(selectedDevice.MovedFromBuildingPart) && m_project.GetBuildingPartFromDevice(selectedDevice) != null;

                m_placeBoldDevsToolStripMenuItem.Enabled = false;
                m_deleteToolStripMenuItem.Enabled = false;
                // Bulk placement is enabled when a placed part references at least one device that
                // is unplaced, typed and not moved.
                if (selectedPart != null && selectedPart.PlacedInWeldavik && selectedPart.DeviceInstanceRef != null)
                {
                    foreach (var r in selectedPart.DeviceInstanceRef)
                    {
                        DeviceInstance_t deviceRef = null;
                        // References carry a three-character prefix before the guid. Dropping it
                        // and adding braces gives the cache key; for example, "XX-1234" becomes
                        // "{1234}".
                        String deviceId = "{" + r.RefId.Substring(3) + "}";
                        if (m_deviceFromRefIDMap.ContainsKey(deviceId))
                        {
                            deviceRef = m_deviceFromRefIDMap[deviceId];
                        }

                        if (deviceRef != null && !deviceRef.PlacedInWeldavik && !String.IsNullOrEmpty(deviceRef.WeldavikType) && String.IsNullOrEmpty(deviceRef.MovedFromBuildingPart))
                        {
                            m_placeBoldDevsToolStripMenuItem.Enabled = true;
                        }
                    }
                }

                // Only items not yet placed in Weldavik can be deleted from the tree.
                if (selectedPart != null && !selectedPart.PlacedInWeldavik)
                {
                    m_deleteToolStripMenuItem.Enabled = true;
                }

                if (selectedDevice != null && !selectedDevice.PlacedInWeldavik)
                {
                    m_deleteToolStripMenuItem.Enabled = true;
                }

                // Defining an area is only possible for an unplaced building.
                m_defineAreaToolStripMenuItem.Enabled = false;
                if (selectedPart != null && selectedPart.Type == BuildingPartType_t.Building && !selectedPart.PlacedInWeldavik)
                {
                    // This flag stays true only when no sibling other than the selected node is a
                    // building. Together with the grandparent being a ProjectInstallation, that is
                    // the condition for enabling the item.
                    Boolean otherBuildingsExist = true;
                    foreach (TreeNode siblingNode in m_tvItems.SelectedNode.Parent.Nodes)
                    {
                        if (siblingNode != m_tvItems.SelectedNode && (siblingNode.Tag as BuildingPart_t).Type == BuildingPartType_t.Building)
                        {
                            otherBuildingsExist = false;
                        }
                    }
                    m_defineAreaToolStripMenuItem.Enabled = otherBuildingsExist && (m_tvItems.SelectedNode.Parent.Parent.Tag is ProjectInstallation);
                }

                if (m_currentFloorGuidPair != null)
                {
                    // && binds tighter than ||. So the item shows either for a non-room part
                    // directly under a building, or for any storey-string node.
                    if (m_tvItems.SelectedNode.Parent.Tag is BuildingPart_t && (m_tvItems.SelectedNode.Parent.Tag as BuildingPart_t).Type == BuildingPartType_t.Building && m_tvItems.SelectedNode.Tag is BuildingPart_t && (m_tvItems.SelectedNode.Tag as BuildingPart_t).Type != BuildingPartType_t.Room || m_tvItems.SelectedNode.Tag is string)
                    {
                        m_activateStoreyToolStripMenuItem.Visible = true;
                        if (m_tvItems.SelectedNode.Tag is string)
                        {
                            // A storey node is enabled unless its guid equals the current floor's
                            // long guid, compared without regard to case.
                            m_activateStoreyToolStripMenuItem.Enabled = (m_tvItems.SelectedNode.Tag as string).ToUpper() != m_currentFloorGuidPair.LongGuid.ToUpper();
                        }
                        else
                        {
                            // The part's Id is turned into a braced guid and compared with the
                            // upper-cased current long guid. The item is enabled only for a placed
                            // storey that is not already active.
                            m_activateStoreyToolStripMenuItem.Enabled = selectedPart.PlacedInWeldavik && ("{" + (m_tvItems.SelectedNode.Tag as BuildingPart_t).Id.Substring(3) + "}") != m_currentFloorGuidPair.LongGuid.ToUpper();
                        }
                    }
                    else
                    {
                        m_activateStoreyToolStripMenuItem.Visible = false;
                    }
                }
                else
                {
                    m_activateStoreyToolStripMenuItem.Visible = false;
                }

                m_zoomToDeviceToolStripMenuItem.Enabled = false;
                Boolean inStorey = false;
                if (m_project != null)
                {
                    inStorey = m_project.boIsDeviceInCurrentStorey(selectedDevice);
                }
                // For a moved device, the zoom item is renamed and always enabled; the click then
                // first switches to the storey of the original room.
                if (selectedDevice != null && !String.IsNullOrEmpty(selectedDevice.MovedFromBuildingPart))
                {
                    m_zoomToDeviceToolStripMenuItem.Text = m_localization.Localize("ZOOM_TO_ORIGINAL_LOCATION");
                    m_zoomToDeviceToolStripMenuItem.Enabled = true;
                }
                else
                {
                    m_zoomToDeviceToolStripMenuItem.Text = m_localization.Localize("ZOOM_TO_DEVICE");
                    // Otherwise zooming needs the device to be placed and to lie on the current
                    // storey.
                    if (selectedDevice != null && selectedDevice.PlacedInWeldavik && inStorey)
                    {
                        m_zoomToDeviceToolStripMenuItem.Enabled = true;
                    }
                }

                // Both Visible and Enabled get the same value, so each confirm item shows only
                // when it applies. Confirm-delete needs an import deletion on the current storey,
                // and confirm-move needs a pending move.
                m_confirmDeleteToolStripMenuItem.Visible = m_confirmDeleteToolStripMenuItem.Enabled = selectedDevice != null && inStorey && selectedDevice.DeletedByImport;
                m_confirmMoveToolStripMenuItem.Visible = m_confirmMoveToolStripMenuItem.Enabled = selectedDevice != null && inStorey && !String.IsNullOrEmpty(selectedDevice.MovedFromBuildingPart);
            }
            else
            {
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Opens the content mapper for the selected device and passes it whether the device sits
        /// in a cabinet or a distribution board. On OK with a selected DeviceContent, it stores a
        /// type string and description on the device. It then saves the project, stores the map and
        /// rebuilds the tree.
        /// </summary>
        public void vLinkDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceInstance_t selectedInstance = m_tvItems.SelectedNode.Tag as DeviceInstance_t;

            string[] cDevLcids = m_netInterface.GetFilters(m_bldControlDeviceTypeLcid).ToArray();

            BuildingPart_t roomOrCabinet = m_project.GetBuildingPartFromDevice(selectedInstance);
            Boolean isCabinetOrDistributionBoard = false;
            if (roomOrCabinet != null)
            {
                isCabinetOrDistributionBoard = (roomOrCabinet.Type == BuildingPartType_t.DistributionBoard || roomOrCabinet.Type == BuildingPartType_t.Cabinet);
            }

            ETSMapperCtrl etsMapperCtrl = new ETSMapperCtrl(m_netInterface, cDevLcids, Path.Combine(m_weldavikFileLocations.sCurrentProjectPath, "KNX"), isCabinetOrDistributionBoard);
            ClrLib.ContentMapper.ContentMapperUI mapperUI = new ClrLib.ContentMapper.ContentMapperUI(
                new ClrLibLocalizationWrapper()
                , m_weldavikUIStore
                , "")
            {
                ContentMapperCtrl = etsMapperCtrl
            };

            if (mapperUI.ShowDialog() == DialogResult.OK)
            {
                // Checked again after the dialog. If the device has no template, an error is shown
                // and nothing is stored.
                if (selectedInstance.TemplateDevice == null)
                {
                    MessageBox.Show(m_localization.Localize("DEVICE_TYPE_HAS_NO_TEMPLATE"), m_localization.Localize("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                ETS.Entities.DeviceContent mappedContent = etsMapperCtrl.SelectedContent as ETS.Entities.DeviceContent;
                if (mappedContent != null)
                {
                    // The type string is "MainCtrl;Type;Id"; for example, 3, 12 and "A1" give
                    // "3;12;A1". The place actions split this string back on ';'.
                    m_project.vSetDeviceWeldavikInfo(selectedInstance, mappedContent.iMainCtrl + ";" + mappedContent.iType + ";" + mappedContent.sId, mappedContent.sDescription);
                    m_project.vSaveProject();
                    List<DeviceWrapper> wrappers = m_project.GetAllDeviceWrappers();
                    m_etsMap.vStore(wrappers);

                    vUpdateTree();
                }
            }
        }

        private void vDrawRoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildingPart_t selectedRoom = m_tvItems.SelectedNode.Tag as BuildingPart_t;
            // Hands the room to the host as a braced guid, with its name and number, and hides the
            // form. The host later calls vResumeDrawRoom, which relies on this room still being
            // the selected node.
            m_netInterface.PostDrawRoom("{" + selectedRoom.Id.Substring(3) + "}", selectedRoom.Name, selectedRoom.Number);
            this.Hide();
        }

        /// <summary>
        /// Builds a LogicalDeviceNet from the device and its type string. The string must have at
        /// least three ';'-separated parts, the first two numeric, or this throws. The object is
        /// then linked to a room or a distribution part and sent to the host. The form hides only
        /// when the host accepts; ResumePlaceDevice then finishes the placement.
        /// </summary>
        private void vPlaceDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceInstance_t selectedDevice = m_tvItems.SelectedNode.Tag as DeviceInstance_t;
            m_CurrentDevice = new LogicalDeviceNet();
            m_CurrentDevice.Guid = selectedDevice.Id;
            m_CurrentDevice.Name = selectedDevice.Name;
            string[] split = selectedDevice.WeldavikType.Split(';');
            m_CurrentDevice.MainCtrl = Convert.ToInt32(split[0]);
            m_CurrentDevice.SymbolType = Convert.ToInt32(split[1]);
            m_CurrentDevice.Article = split[2];
            // From here on, the object returned by FillDevice is used. Only the Guid of the object
            // built above is passed to it.
            m_CurrentDevice = m_fillDeviceHelper.FillDevice(m_localization, m_weldavikFileLocations.sCurrentProjectPath, m_CurrentDevice.Guid, m_netInterface, m_manufacturerInfo);
            BuildingPart_t roomOrCabinet = m_project.GetBuildingPartFromDevice(selectedDevice);
            if (roomOrCabinet != null)
            {
                // A room sets RoomGuid. A cabinet or distribution board sets DistributerGuid.
                // Other part types set neither.
                if (roomOrCabinet.Type == BuildingPartType_t.Room)
                {
                    m_CurrentDevice.RoomGuid = "{" + roomOrCabinet.Id.Substring(3) + "}";
                }
                else if (roomOrCabinet.Type == BuildingPartType_t.Cabinet || roomOrCabinet.Type == BuildingPartType_t.DistributionBoard)
                {
                    m_CurrentDevice.DistributerGuid = "{" + roomOrCabinet.Id.Substring(3) + "}";
                }
            }

            bool isInCabinet = false;
            if (roomOrCabinet != null)
            {
                isInCabinet = (roomOrCabinet.Type == BuildingPartType_t.Cabinet || roomOrCabinet.Type == BuildingPartType_t.DistributionBoard);
            }

            if (m_netInterface.PostPlaceDevice(m_CurrentDevice, isInCabinet))
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Asks for confirmation, then removes the selected building part or device from the
        /// project and rebuilds the tree. The save happens later, when the form closes or after
        /// another action.
        /// </summary>
        private void vDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(m_localization.Localize("ARE_YOU_SURE"), m_localization.Localize("DELETE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (m_tvItems.SelectedNode.Tag is BuildingPart_t)
                {
                    m_project.vRemoveBuildingPart(m_tvItems.SelectedNode.Tag as BuildingPart_t);
                }
                else if (m_tvItems.SelectedNode.Tag is DeviceInstance_t)
                {
                    m_project.vRemoveDevice(m_tvItems.SelectedNode.Tag as DeviceInstance_t);
                }
                vUpdateTree();
            }
        }

        /// <summary>
        /// Places every eligible device referenced by the selected placed part in a single host
        /// call. The project is saved first. Devices are marked placed in memory before the call.
        /// On success the project is saved again. On failure the project is reloaded and the cache
        /// rebuilt, so the in-memory flags are not kept.
        /// </summary>
        private void vPlaceBoldDevsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_project.vSaveProject();
            BuildingPart_t selectedPart = m_tvItems.SelectedNode.Tag as BuildingPart_t;
            // Every unplaced, typed device in the project, keyed by Id. Filtering to the selected
            // part's references happens in the next loop.
            Dictionary<string, DeviceInstance_t> devicesToBePlaced = new Dictionary<string, DeviceInstance_t>();
            foreach (var installation in m_project.Installation)
            {
                // The null-coalescing empty arrays let a topology without areas, or an area
                // without lines, be skipped without extra checks.
                foreach (var area in installation.Topology.Area ?? new Topology_tArea[0])
                {
                    foreach (var line in area.Line ?? new Topology_tAreaLine[0])
                    {
                        if (line.DeviceInstance != null)
                        {
                            foreach (var device in line.DeviceInstance)
                            {
                                if (!device.PlacedInWeldavik && !String.IsNullOrEmpty(device.WeldavikType))
                                {
                                    devicesToBePlaced[device.Id] = device;
                                }
                            }
                        }
                    }
                }
            }

            List<LogicalDeviceNet> devicesInRoom = new List<LogicalDeviceNet>();

            // This item is enabled only when the part has references, so DeviceInstanceRef is not
            // null here.
            foreach (var r in selectedPart.DeviceInstanceRef)
            {
                DeviceInstance_t deviceRef;
                if (devicesToBePlaced.TryGetValue("{" + r.RefId.Substring(3) + "}", out deviceRef))
                {
                    // Devices waiting for a move confirmation or deleted by import are left out of
                    // bulk placement.
                    if (String.IsNullOrEmpty(deviceRef.MovedFromBuildingPart) && !deviceRef.DeletedByImport)
                    {
                        LogicalDeviceNet placeDevice = new LogicalDeviceNet();
                        string[] split = deviceRef.WeldavikType.Split(';');
                        placeDevice.MainCtrl = Convert.ToInt32(split[0]);
                        placeDevice.SymbolType = Convert.ToInt32(split[1]);
                        placeDevice.Article = split[2];
                        placeDevice.Guid = deviceRef.Id;
                        placeDevice.Name = deviceRef.Name;
                        // The room number, name and braced guid come from the selected part,
                        // because every device here belongs to it.
                        placeDevice.RoomNo = selectedPart.Number;
                        placeDevice.RoomName = selectedPart.Name;
                        placeDevice.RoomGuid = "{" + selectedPart.Id.Substring(3) + "}";

                        deviceRef.PlacedInWeldavik = true;
                        placeDevice = m_fillDeviceHelper.FillDevice(m_localization, m_weldavikFileLocations.sCurrentProjectPath, placeDevice.Guid, m_netInterface, m_manufacturerInfo);
                        devicesInRoom.Add(placeDevice);
                    }
                }
            }

            if (m_netInterface.PlaceDevices(devicesInRoom, false))
            {
                m_project.vSaveProject();
                vUpdateTree();
            }
            else
            {
                // Reloading replaces the device objects, so the cache and the tree must be rebuilt
                // or later lookups would return the old instances.
                m_project.vReload();
                CreateDeviceCache();
                vUpdateTree();
            }
        }

        /// <summary>
        /// Any mouse button selects the node under the pointer, so the context menu acts on the
        /// node that was right-clicked. On empty space the selection becomes null and the menu is
        /// cancelled.
        /// </summary>
        public void vTvItems_MouseDown(object sender, MouseEventArgs e)
        {
            Point targetPoint = new Point(e.X, e.Y);
            m_tvItems.SelectedNode = m_tvItems.GetNodeAt(targetPoint);
        }

        private void vBnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fills the grid with the node's data table and then applies the current advanced toggle
        /// to the new rows.
        /// </summary>
        private void vTvItems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_project != null)
            {
                m_dgvContent.DataSource = m_project.GetEtsDataTable(e.Node);
                vHandleShowHideAdvanced();
            }
        }

        private void vDefineAreaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildingPart_t selectedPart = m_tvItems.SelectedNode.Tag as BuildingPart_t;
            // Converts the part's Number with Convert.ToInt32, which throws if the number is not
            // numeric. The form hides until the host calls vResumeDefineArea.
            m_netInterface.PostDefineArea("{" + selectedPart.Id.Substring(3) + "}", selectedPart.Name, Convert.ToInt32(selectedPart.Number));
            this.Hide();
        }

        /// <summary>
        /// Part nodes yield an upper-cased braced guid built from the Id, and storey-string nodes
        /// pass their tag as is. After switching storey, the device mapping is stored again when a
        /// project is loaded.
        /// </summary>
        private void vActivateStoreyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sGuid;
            if (m_tvItems.SelectedNode.Tag is BuildingPart_t)
            {
                sGuid = "{" + (m_tvItems.SelectedNode.Tag as BuildingPart_t).Id.Substring(3).ToUpper() + "}";
            }
            else
            {
                sGuid = m_tvItems.SelectedNode.Tag as String;
            }
            m_netInterface.SetStorey(sGuid);
            if (m_project != null)
            {
                List<DeviceWrapper> wrappers = m_project.GetAllDeviceWrappers();
                m_etsMap.vStore(wrappers);
            }
        }

        /// <summary>
        /// A device waiting for move confirmation still sits at its old position. So the host first
        /// switches to the storey of the original room, and then zooms to the device by Id.
        /// </summary>
        private void vZoomToDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceInstance_t selectedDevice = m_tvItems.SelectedNode.Tag as DeviceInstance_t;
            if (selectedDevice != null)
            {
                if (!String.IsNullOrEmpty(selectedDevice.MovedFromBuildingPart))
                {
                    m_netInterface.SetStorey("{" + m_project.sGetStoreyIdFromRoomId(selectedDevice.MovedFromBuildingPart).Substring(3) + "}");
                }
                m_netInterface.ZoomToDevice(selectedDevice.Id);
            }
        }

        #endregion

        #region showhide advanced

        private void vPlaceUI_Resize(object sender, EventArgs e)
        {
            CalcShowHideAdvancedLabelPosition();
        }

        private void vLbShowHideAdvanced_Click(object sender, EventArgs e)
        {
            m_showingAdvanced = !m_showingAdvanced;
            vHandleShowHideAdvanced();
        }

        private void vLbShowHideAdvanced_MouseLeave(object sender, EventArgs e)
        {
            m_lbShowHideAdvanced.ForeColor = System.Drawing.SystemColors.HotTrack;
        }

        private void vLbShowHideAdvanced_MouseHover(object sender, EventArgs e)
        {
            m_lbShowHideAdvanced.ForeColor = System.Drawing.SystemColors.Highlight;
        }

        #endregion

        /// <summary>
        /// Confirms an import deletion. The device is removed from the project and from the host on
        /// the current floor, and then the project is saved and the tree rebuilt. The menu shows
        /// this item only when a floor is set.
        /// </summary>
        private void vConfirmDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceInstance_t selectedInstance = m_tvItems.SelectedNode.Tag as DeviceInstance_t;

            if (selectedInstance != null)
            {
                m_project.vRemoveDevice(selectedInstance);
                m_netInterface.DeleteDevice(selectedInstance.Id, m_currentFloorGuidPair.LongGuid);
                m_project.vSaveProject();
                vUpdateTree();
            }
        }

        /// <summary>
        /// Confirms a pending move. It clears the move marker, deletes the device from the storey
        /// of its former room, switches back to the current floor, and places it in its current
        /// part. If placement fails, the project is reloaded and the cache rebuilt. If nothing is
        /// selected, PlaceDevices gets an empty list.
        /// </summary>
        private void vConfirmMoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceInstance_t selectedInstance = m_tvItems.SelectedNode.Tag as DeviceInstance_t;
            List<LogicalDeviceNet> devicesToBePlaced = new List<LogicalDeviceNet>();
            LogicalDeviceNet placeDevice = new LogicalDeviceNet();

            if (selectedInstance != null)
            {
                // The former room must be read before the marker is cleared, because the delete
                // call below needs its storey.
                string sFormerRoomId = selectedInstance.MovedFromBuildingPart;
                selectedInstance.MovedFromBuildingPart = null;
                string[] split = selectedInstance.WeldavikType.Split(';');
                BuildingPart_t selectedPart = m_project.GetBuildingPartFromDevice(selectedInstance);

                placeDevice.MainCtrl = Convert.ToInt32(split[0]);
                placeDevice.SymbolType = Convert.ToInt32(split[1]);
                placeDevice.Article = split[2];
                placeDevice.Guid = selectedInstance.Id;
                placeDevice.Name = selectedInstance.Name;
                placeDevice.RoomNo = selectedPart.Number;
                placeDevice.RoomName = selectedPart.Name;
                placeDevice.RoomGuid = "{" + selectedPart.Id.Substring(3) + "}";

                selectedInstance.PlacedInWeldavik = true;
                placeDevice = m_fillDeviceHelper.FillDevice(m_localization, m_weldavikFileLocations.sCurrentProjectPath, placeDevice.Guid, m_netInterface, m_manufacturerInfo);
                devicesToBePlaced.Add(placeDevice);
                m_netInterface.DeleteDevice(selectedInstance.Id, "{" + m_project.sGetStoreyIdFromRoomId(sFormerRoomId).Substring(3) + "}");
                m_netInterface.SetStorey(m_currentFloorGuidPair.LongGuid);
            }

            if (m_netInterface.PlaceDevices(devicesToBePlaced, false))
            {
                m_project.vSaveProject();
                vUpdateTree();
            }
            else
            {
                m_project.vReload();
                CreateDeviceCache();
            }
            vUpdateTree();
        }

        private void vTvItems_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // An expanded node always shows image 0 ("normal.png"). Its children show their own
            // state instead.
            e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
        }

        private void vTcMain_Selected(object sender, TabControlEventArgs e)
        {
            // The title suffix depends on the selected tab, so switching tabs updates it.
            vUpdateTitle();
        }
        #endregion

        #region implement interface

        /// <summary>
        /// Host callback after drawing a room. It expects the room to still be the selected node.
        /// On accept, the room is marked placed and the tree rebuilt. The form is shown again
        /// either way.
        /// </summary>
        public void vResumeDrawRoom(Boolean boAccept)
        {
            if (boAccept)
            {
                (m_tvItems.SelectedNode.Tag as BuildingPart_t).PlacedInWeldavik = true;
                vUpdateTree();
            }
            Show();
        }

        public void ResumePlaceDevice(Boolean boAccept, String sRoomGuid)
        {
            // Releases the COM object for the placed device, if it is one, before the outcome is
            // handled.
            if (m_CurrentDevice != null && Marshal.IsComObject(m_CurrentDevice))
            {
                Marshal.ReleaseComObject(m_CurrentDevice);
            }

            if (boAccept)
            {
                DeviceInstance_t deviceInstance = m_tvItems.SelectedNode.Tag as DeviceInstance_t;
                deviceInstance.PlacedInWeldavik = true;
                if (sRoomGuid != null)
                {
                    // Converts the host's braced room guid into a building-part Id; for example,
                    // "{ab12}" becomes "PP-AB12".
                    BuildingPart_t room = m_project.GetBuildingPartFromId("PP-" + sRoomGuid.ToUpper().Replace("{", "").Replace("}", ""));
                    m_project.MoveDeviceToBuildingPart(deviceInstance, room);
                }
                vUpdateTree();
            }

            Show();
        }

        /// <summary>
        /// Host callback after a view capture. It shows the form and forwards every argument,
        /// including the ref guid array, to the BCF control.
        /// </summary>
        public void vResumeGetView(Boolean boAccept, Double viewX, Double viewY, Double viewZ
                                  , Double dirX, Double dirY, Double dirZ
                                  , Double upX, Double upY, Double upZ
                                  , Double fieldOfView
                                  , String spatialStructureElement, ref String[] pComponentGuids)
        {
            Opacity = 100;
            Show();
            m_bcfCtrl.vResumeGetView(boAccept, viewX, viewY, viewZ
                                     , dirX, dirY, dirZ
                                     , upX, upY, upZ
                                     , fieldOfView
                                     , spatialStructureElement, ref pComponentGuids);
        }

        /// <summary>
        /// Host callback after defining an area. On accept, the building is marked placed and only
        /// the selected node is restyled, without a full tree rebuild.
        /// </summary>
        public void vResumeDefineArea(Boolean boAccept)
        {
            if (boAccept)
            {
                (m_tvItems.SelectedNode.Tag as BuildingPart_t).PlacedInWeldavik = true;
                m_project.vSetTreeNodeNormal(m_tvItems.SelectedNode);
            }
            Show();
        }

        /// <summary>
        /// The pending BCF changes are saved before the views folder changes to the new storey's
        /// short guid; in the other order they would go into the wrong folder. guidPair must not be
        /// null here.
        /// </summary>
        public void vSetCurrentStorey(GuidPair guidPair)
        {
            m_currentFloorGuidPair = guidPair;
            m_bcfCtrl.vSaveChanges();
            m_bcfCtrl.vLoadNewBcfFolder(Path.Combine(m_weldavikFileLocations.sCurrentProjectPath, @"KNX\Views\" + guidPair.ShortGuid));
            vUpdateTree();
        }

        /// <summary>
        /// Index 0 is the placement tab, and 1 is the views tab added in the constructor.
        /// </summary>
        public void ShowTab(Int32 iTabIndexToShow)
        {
            m_tcMain.SelectTab(iTabIndexToShow);
        }

        #endregion

        #region Update tree

        /// <summary>
        /// Rebuilds the whole tree. The TreeStructure state is saved before the nodes are cleared
        /// and restored afterwards when any nodes exist. With a project, nodes come from the
        /// project, filtered by the upper-cased current floor id (empty when no floor is set).
        /// Without one, a placeholder Project → Installation → Building chain holds one node per
        /// model the host reports.
        /// </summary>
        private void vUpdateTree()
        {
            m_treeStructure.vSaveState();
            m_tvItems.Nodes.Clear();

            if (m_project != null)
            {
                m_tvItems.Font = new Font("Tahoma", 8, FontStyle.Bold);                
                // Weldavik types are refreshed from the map before the nodes are built, so linked
                // types appear in the new tree.
                m_project.PopulateWeldavikTypes(m_etsMap);
                String currentActiveFloorId = "";
                if (m_currentFloorGuidPair != null)
                {
                    currentActiveFloorId = m_currentFloorGuidPair.LongGuid.ToUpper();
                }
                var projectNodes = m_project.GetEtsNodes(m_netInterface, currentActiveFloorId);
				foreach(var node in projectNodes)
                {
					m_tvItems.Nodes.Add(node);
                }
                m_noBcfExported = false;
                vUpdateTitle();
            }
            else
            {
                m_tvItems.Font = new Font("Tahoma", 8, FontStyle.Regular);
                m_tvItems.Nodes.Add(new TreeNode(m_localization.Localize("PROJECT")));
                m_tvItems.Nodes[0].Nodes.Add(new TreeNode(m_localization.Localize("INSTALLATION")));
                m_tvItems.Nodes[0].Nodes[0].Nodes.Add(new TreeNode(m_localization.Localize("BUILDING")));

                String[] modelsArr = m_netInterface.GetAvailableModels();
                foreach (String modelStr in modelsArr)
                {
                    // Each model string is "name;guid". For example, "Ground;{G}" gives a node
                    // "Ground (Storey)" whose Tag is "{G}". The activate-storey item uses that
                    // tag.
                    String[] split = modelStr.Split(';');
                    m_tvItems.Nodes[0].Nodes[0].Nodes[0].Nodes.Add(new TreeNode(split[0] + " (" + m_localization.Localize("STOREY") + ")"));
                    m_tvItems.Nodes[0].Nodes[0].Nodes[0].LastNode.Tag = split[1];
                }
                m_noBcfExported = true;
                vUpdateTitle();
            }

            if (m_tvItems.Nodes.Count > 0)
            {
                m_treeStructure.vRestoreState();
            }
        }

        /// <summary>
        /// Erases the previous arrow, then draws a small left-pointing arrow 6 px right of the
        /// node's label, centered on its row. For example, Right 100, Y 40 and Height 16 give x 106
        /// and middle 48, so the points are (106,52), (102,48), (102,47) and (106,43).
        /// </summary>
        private void vDrawAddToFolderPlaceholder(TreeNode nodeOver)
        {
            Graphics g = m_tvItems.CreateGraphics();
            int x = nodeOver.Bounds.Right + 6;
            if (m_rightTriangle != null)
            {
                g.FillPolygon(Brushes.White, this.m_rightTriangle);
            }
            // The points are stored so the next call, DragOver or DragDrop can paint exactly this
            // shape over in white.
            this.m_rightTriangle = new Point[]{
                                    new Point(x,nodeOver.Bounds.Y + nodeOver.Bounds.Height / 2 + 4),
                                                new Point(x,nodeOver.Bounds.Y + nodeOver.Bounds.Height / 2 + 4),
                                                new Point(x - 4,nodeOver.Bounds.Y + nodeOver.Bounds.Height / 2),
                                                new Point(x - 4,nodeOver.Bounds.Y + nodeOver.Bounds.Height / 2 - 1),
                                                new Point(x,nodeOver.Bounds.Y + nodeOver.Bounds.Height / 2 - 5)
                                };
            g.FillPolygon(Brushes.Black, this.m_rightTriangle);
            g.Dispose();
        }

        #endregion

        /// <summary>
        /// Puts the show/hide label 25 px from the left, 10 px below the last visible grid row.
        /// Nothing changes when the grid is empty.
        /// </summary>
        private void CalcShowHideAdvancedLabelPosition()
        {
            if (m_dgvContent.Rows.Count > 0)
            {
                m_lbShowHideAdvanced.Left = 25;

                int width = m_dgvContent.Width - 100;
                m_lbShowHideAdvanced.Width = width;
                // The width is assigned before AutoSize is switched on, and AutoSize then sizes
                // the label to its text.
                m_lbShowHideAdvanced.AutoSize = true;
                var lastVisibile = m_dgvContent.Rows.Cast<DataGridViewRow>().Last(r => r.Visible == true);

                if (lastVisibile == null)
                {
                    return;
                }

                m_lbShowHideAdvanced.Top = m_dgvContent.GetRowDisplayRectangle(lastVisibile.Index, false).Bottom + 10;
            }
        }

        /// <summary>
        /// For device nodes only, hides or shows a fixed set of advanced grid rows and then
        /// repositions and shows the label. Rows 0, 1, 4 and 10 always stay visible. Row 16 is
        /// handled only when present, and row 17 is always hidden when present. Any exception, such
        /// as a shorter table or no selection, is caught and ignored, so the grid may be left
        /// partly updated.
        /// </summary>
        private void vHandleShowHideAdvanced()
        {
            try
            {
                if (m_tvItems.SelectedNode.Tag is DeviceInstance_t)
                {
                    if (m_showingAdvanced == false)
                    {
                        m_lbShowHideAdvanced.Text = m_localization.Localize("SHOW_ADV_INFO");

                        // The current cell is cleared first, because a DataGridView cannot hide
                        // the row that holds the current cell.
                        m_dgvContent.CurrentCell = null;
                        m_dgvContent.Rows[2].Visible = false;
                        m_dgvContent.Rows[3].Visible = false;
                        m_dgvContent.Rows[5].Visible = false;
                        m_dgvContent.Rows[6].Visible = false;
                        m_dgvContent.Rows[7].Visible = false;
                        m_dgvContent.Rows[8].Visible = false;
                        m_dgvContent.Rows[9].Visible = false;
                        m_dgvContent.Rows[11].Visible = false;
                        m_dgvContent.Rows[12].Visible = false;
                        m_dgvContent.Rows[13].Visible = false;
                        m_dgvContent.Rows[14].Visible = false;
                        m_dgvContent.Rows[15].Visible = false;

                        if (m_dgvContent.RowCount >= 17)
                        {
                            m_dgvContent.Rows[16].Visible = false;
                        }
                    }
                    else
                    {
                        m_lbShowHideAdvanced.Text = m_localization.Localize("HIDE_ADV_INFO");

                        m_dgvContent.Rows[2].Visible = true;
                        m_dgvContent.Rows[3].Visible = true;
                        m_dgvContent.Rows[5].Visible = true;
                        m_dgvContent.Rows[6].Visible = true;
                        m_dgvContent.Rows[7].Visible = true;
                        m_dgvContent.Rows[8].Visible = true;
                        m_dgvContent.Rows[9].Visible = true;
                        m_dgvContent.Rows[11].Visible = true;
                        m_dgvContent.Rows[12].Visible = true;
                        m_dgvContent.Rows[13].Visible = true;
                        m_dgvContent.Rows[14].Visible = true;
                        m_dgvContent.Rows[15].Visible = true;

                        if (m_dgvContent.RowCount >= 17)
                        {
                            m_dgvContent.Rows[16].Visible = true;
                        }
                    }

                    // In order to support the extended devices
                    if (m_dgvContent.RowCount >= 18)
                    {
                        m_dgvContent.Rows[17].Visible = false; 
                    }

                    CalcShowHideAdvancedLabelPosition();

                    m_lbShowHideAdvanced.Show();
                }
                else
                {
                    m_lbShowHideAdvanced.Hide();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// A collapsed node shows image 3 ("changed.png") when any device below it was deleted by
        /// import or is waiting for a move. Otherwise it shows image 0.
        /// </summary>
        private void vTvItems_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (boDoesNodeContainChangedDevices(e.Node))
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 3;
            }
            else
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
            }
        }

        /// <summary>
        /// Depth-first search over all descendants. It returns true at the first device that was
        /// deleted by import or has a MovedFromBuildingPart, and false for null or leaf nodes.
        /// </summary>
        private Boolean boDoesNodeContainChangedDevices(TreeNode treeNode)
        {
            if (treeNode != null && treeNode.Nodes != null)
            {
                foreach (TreeNode node in treeNode.Nodes)
                {
                    DeviceInstance_t deviceInstance = node.Tag as DeviceInstance_t;

                    if (deviceInstance != null)
                    {
                        if (deviceInstance.DeletedByImport || !String.IsNullOrEmpty(deviceInstance.MovedFromBuildingPart))
                        {
                            return true;
                        }
                    }

                    if (boDoesNodeContainChangedDevices(node))
                    {
                        return true;
                    }
                }
            }    
            return false;
        }

        /// <summary>
        /// Adds the "no BCF exported" suffix only while the placeholder model tree is shown and the
        /// placement tab is selected. Otherwise the title is the plain localized one.
        /// </summary>
        private void vUpdateTitle()
        {
            if (m_noBcfExported && m_tcMain.SelectedTab == m_tabPlacement)
            {
                Text = m_localization.Localize("PLACE_TITLE") + " (" + m_localization.Localize("NO_BCF_EXPORTED") + ")";
            }
            else
            {
                Text = m_localization.Localize("PLACE_TITLE");
            }
        }

        #region Designer

        /// <summary>
        /// The project wrapper is owned by this form and disposed with it; the application-wide
        /// exception handler is removed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_project != null)
                {
                    // Disposed only when disposing is true, together with the designer components.
                    m_project.Dispose();
                }
                Application.ThreadException -= Application_ThreadException;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The image list keys at indexes 0 to 3 are the ones the expand and
        /// collapse handlers use. Load, AfterSelect, the label click and the close button are wired
        /// here; the other events are wired in vInitEvents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaceUI));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.bnClose = new System.Windows.Forms.Button();
            this.placeItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_activateStoreyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_defineAreaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_drawRoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_linkDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_placeBoldDevsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_placeDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_zoomToDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_confirmDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_confirmMoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_icons = new System.Windows.Forms.ImageList(this.components);
            this.m_tabPlacement = new System.Windows.Forms.TabPage();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_dgvContent = new System.Windows.Forms.DataGridView();
            this.m_lbShowHideAdvanced = new System.Windows.Forms.Label();
            this.m_tvItems = new System.Windows.Forms.TreeView();
            this.m_tcMain = new System.Windows.Forms.TabControl();
            ((System.ComponentModel.ISupportInitialize)(this.placeItemBindingSource)).BeginInit();
            this.m_contextMenu.SuspendLayout();
            this.m_tabPlacement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvContent)).BeginInit();
            this.m_tcMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // bnClose
            // 
            this.bnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bnClose.Location = new System.Drawing.Point(981, 663);
            this.bnClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.bnClose.Name = "bnClose";
            this.bnClose.Size = new System.Drawing.Size(112, 35);
            this.bnClose.TabIndex = 2;
            this.bnClose.UseVisualStyleBackColor = true;
            this.bnClose.Click += new System.EventHandler(this.vBnClose_Click);
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_activateStoreyToolStripMenuItem,
            this.m_defineAreaToolStripMenuItem,
            this.m_drawRoomToolStripMenuItem,
            this.m_linkDeviceToolStripMenuItem,
            this.m_placeBoldDevsToolStripMenuItem,
            this.m_placeDeviceToolStripMenuItem,
            this.m_zoomToDeviceToolStripMenuItem,
            this.m_confirmDeleteToolStripMenuItem,
            this.m_confirmMoveToolStripMenuItem,
            this.m_deleteToolStripMenuItem});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.Size = new System.Drawing.Size(238, 324);
            // 
            // m_activateStoreyToolStripMenuItem
            // 
            this.m_activateStoreyToolStripMenuItem.Name = "m_activateStoreyToolStripMenuItem";
            this.m_activateStoreyToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_activateStoreyToolStripMenuItem.Text = "ACTIVATE_STOREY";
            // 
            // m_defineAreaToolStripMenuItem
            // 
            this.m_defineAreaToolStripMenuItem.Name = "m_defineAreaToolStripMenuItem";
            this.m_defineAreaToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_defineAreaToolStripMenuItem.Text = "DEFINE_AREA";
            // 
            // m_drawRoomToolStripMenuItem
            // 
            this.m_drawRoomToolStripMenuItem.Name = "m_drawRoomToolStripMenuItem";
            this.m_drawRoomToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_drawRoomToolStripMenuItem.Text = "DRAW_ROOM";
            // 
            // m_linkDeviceToolStripMenuItem
            // 
            this.m_linkDeviceToolStripMenuItem.Name = "m_linkDeviceToolStripMenuItem";
            this.m_linkDeviceToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_linkDeviceToolStripMenuItem.Text = "LINK_DEVICE";
            // 
            // m_placeBoldDevsToolStripMenuItem
            // 
            this.m_placeBoldDevsToolStripMenuItem.Name = "m_placeBoldDevsToolStripMenuItem";
            this.m_placeBoldDevsToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_placeBoldDevsToolStripMenuItem.Text = "PLACE_BOLD_DEVS";
            // 
            // m_placeDeviceToolStripMenuItem
            // 
            this.m_placeDeviceToolStripMenuItem.Name = "m_placeDeviceToolStripMenuItem";
            this.m_placeDeviceToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_placeDeviceToolStripMenuItem.Text = "PLACE_DEVICE";
            // 
            // m_zoomToDeviceToolStripMenuItem
            // 
            this.m_zoomToDeviceToolStripMenuItem.Name = "m_zoomToDeviceToolStripMenuItem";
            this.m_zoomToDeviceToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_zoomToDeviceToolStripMenuItem.Text = "ZOOM_TO_DEVICE";
            // 
            // m_confirmDeleteToolStripMenuItem
            // 
            this.m_confirmDeleteToolStripMenuItem.Name = "m_confirmDeleteToolStripMenuItem";
            this.m_confirmDeleteToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_confirmDeleteToolStripMenuItem.Text = "CONFIRM_DELETE";
            // 
            // m_confirmMoveToolStripMenuItem
            // 
            this.m_confirmMoveToolStripMenuItem.Name = "m_confirmMoveToolStripMenuItem";
            this.m_confirmMoveToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_confirmMoveToolStripMenuItem.Text = "CONFIRM_MOVE";
            // 
            // m_deleteToolStripMenuItem
            // 
            this.m_deleteToolStripMenuItem.Name = "m_deleteToolStripMenuItem";
            this.m_deleteToolStripMenuItem.Size = new System.Drawing.Size(237, 32);
            this.m_deleteToolStripMenuItem.Text = "DELETE";
            // 
            // m_icons
            // 
            this.m_icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_icons.ImageStream")));
            this.m_icons.TransparentColor = System.Drawing.Color.Transparent;
            this.m_icons.Images.SetKeyName(0, "normal.png");
            this.m_icons.Images.SetKeyName(1, "deleted.png");
            this.m_icons.Images.SetKeyName(2, "moved.png");
            this.m_icons.Images.SetKeyName(3, "changed.png");
            // 
            // m_tabPlacement
            // 
            this.m_tabPlacement.Controls.Add(this.splitContainer);
            this.m_tabPlacement.Location = new System.Drawing.Point(4, 29);
            this.m_tabPlacement.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_tabPlacement.Name = "m_tabPlacement";
            this.m_tabPlacement.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_tabPlacement.Size = new System.Drawing.Size(1068, 602);
            this.m_tabPlacement.TabIndex = 0;
            this.m_tabPlacement.Text = "PLACEMENT";
            this.m_tabPlacement.UseVisualStyleBackColor = true;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(4, 5);
            this.splitContainer.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.m_tvItems);
            this.splitContainer.Panel2.Controls.Add(this.m_lbShowHideAdvanced);
            this.splitContainer.Panel2.Controls.Add(this.m_dgvContent);
            this.splitContainer.Size = new System.Drawing.Size(1060, 592);
            this.splitContainer.SplitterDistance = 554;
            this.splitContainer.SplitterWidth = 6;
            this.splitContainer.TabIndex = 5;
            // 
            // m_dgvContent
            // 
            this.m_dgvContent.AllowUserToAddRows = false;
            this.m_dgvContent.AllowUserToDeleteRows = false;
            this.m_dgvContent.AllowUserToOrderColumns = true;
            this.m_dgvContent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.m_dgvContent.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.m_dgvContent.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgvContent.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dgvContent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dgvContent.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_dgvContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dgvContent.Location = new System.Drawing.Point(0, 0);
            this.m_dgvContent.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_dgvContent.MultiSelect = false;
            this.m_dgvContent.Name = "m_dgvContent";
            this.m_dgvContent.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dgvContent.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dgvContent.RowHeadersWidth = 62;
            this.m_dgvContent.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvContent.Size = new System.Drawing.Size(500, 592);
            this.m_dgvContent.TabIndex = 4;
            // 
            // m_lbShowHideAdvanced
            // 
            this.m_lbShowHideAdvanced.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_lbShowHideAdvanced.BackColor = System.Drawing.SystemColors.Window;
            this.m_lbShowHideAdvanced.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lbShowHideAdvanced.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.m_lbShowHideAdvanced.Location = new System.Drawing.Point(28, 560);
            this.m_lbShowHideAdvanced.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_lbShowHideAdvanced.Name = "m_lbShowHideAdvanced";
            this.m_lbShowHideAdvanced.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.m_lbShowHideAdvanced.Size = new System.Drawing.Size(178, 28);
            this.m_lbShowHideAdvanced.TabIndex = 8;
            this.m_lbShowHideAdvanced.Text = "testing";
            this.m_lbShowHideAdvanced.Visible = false;
            this.m_lbShowHideAdvanced.Click += new System.EventHandler(this.vLbShowHideAdvanced_Click);
            // 
            // m_tvItems
            // 
            this.m_tvItems.AllowDrop = true;
            this.m_tvItems.ContextMenuStrip = this.m_contextMenu;
            this.m_tvItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tvItems.HideSelection = false;
            this.m_tvItems.ImageIndex = 0;
            this.m_tvItems.ImageList = this.m_icons;
            this.m_tvItems.Location = new System.Drawing.Point(0, 0);
            this.m_tvItems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_tvItems.Name = "m_tvItems";
            this.m_tvItems.SelectedImageIndex = 0;
            this.m_tvItems.Size = new System.Drawing.Size(554, 592);
            this.m_tvItems.TabIndex = 3;
            this.m_tvItems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.vTvItems_AfterSelect);
            // 
            // m_tcMain
            // 
            this.m_tcMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_tcMain.Controls.Add(this.m_tabPlacement);
            this.m_tcMain.Location = new System.Drawing.Point(18, 18);
            this.m_tcMain.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_tcMain.Name = "m_tcMain";
            this.m_tcMain.SelectedIndex = 0;
            this.m_tcMain.Size = new System.Drawing.Size(1076, 635);
            this.m_tcMain.TabIndex = 7;
            // 
            // PlaceUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1112, 717);
            this.Controls.Add(this.m_tcMain);
            this.Controls.Add(this.bnClose);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.Name = "PlaceUI";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PLACE_TITLE";
            this.Load += new System.EventHandler(this.vPlaceUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.placeItemBindingSource)).EndInit();
            this.m_contextMenu.ResumeLayout(false);
            this.m_tabPlacement.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvContent)).EndInit();
            this.m_tcMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region ILocalizationWrapper

        /// <remark>
        /// Sits between ILocalizationWrapper and the weldavik.bridge.ILocalization package.
        /// Here, the wrapper fills in the "certain id" since it's constant for us.
        /// Local instances of ILocalizationWrapper in local projects should implement their own localization logic.
        /// </remark>
        private class ClrLibLocalizationWrapper : ILocalizationWrapper
        {
            /// <summary>
            /// Created in the constructor and not replaced afterwards.
            /// </summary>
            readonly weldavik.bridge.ILocalization m_localization;

            public ClrLibLocalizationWrapper()
            {
                this.m_localization = new weldavik.bridge.Localization();
            }

            /// <summary>
            /// Always uses "ClrLib" as the first argument; for example, Localize("OK") calls
            /// localize("ClrLib", "OK").
            /// </summary>
            public String Localize(String stringId)
            {
                return m_localization.localize("ClrLib", stringId);
            }
        }
        #endregion
    }

}
