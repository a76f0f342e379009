/*
 * Drives the placement window through the PlaceWindow harness, much as the host would. Each test
 * builds a temporary project folder with a FakeHost and, by the constructor flags, exports and
 * then re-imports the Sample building. The test then opens the module and works the tree's context
 * menu, modal dialogs and Resume callbacks. Assertions check two things: the state of the project
 * and the tree (node tags, PlacedInWeldavik, parent nodes), and the ordered Calls list the
 * FakeHost records. A Resume call stands for the host's answer, so it must follow the menu click
 * that posted the matching request.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BcfAdmin.UI;
using ETS;
using weldavik.ets.bridge.net;
using Xunit;

namespace Tests.Ets
{
    public class PlaceModuleTests
    {
        /// <summary>
        /// Host id expected for the Storage room. In the project that room's id is Sample.sStorage,
        /// "PP-ETS-ROOM-3", but the asserted calls expect the host to receive this braced form.
        /// </summary>
        private const string sStorageGuid = "{ETS-ROOM-3}";

        [Fact]
        public void Init_OpensTheWindowWithTheProjectTree()
        {
            using (PlaceWindow place = new PlaceWindow())
            {
                // Tab index 1 is passed to Init, and the assertion on m_tcMain checks that the
                // window opens on it.
                place.Open(1);

                Assert.True(place.Window.Visible);
                Assert.Equal(1, TestFolder.Find<TabControl>(place.Window, "m_tcMain").SelectedIndex);
                // Node matches by text here; the exported switch is shown by its host type from
                // Sample.Host, and its tag must be the project's device instance.
                Assert.IsType<DeviceInstance_t>(place.Node("12;3;ART-1").Tag);
                Assert.Equal(4, place.Tree.ImageList.Images.Count);
                Assert.Equal("PLACE_TITLE", place.Window.Text);
            }
        }

        [Fact]
        public void Init_WithoutProjectListsTheHostsStoreys()
        {
            // Without a project, the folder holds only WeldavikMain.ini and an empty KNX folder,
            // so the tree is built from the host's Models entries and shown as "(STOREY)" nodes
            // tagged with the storey guid.
            using (PlaceWindow place = new PlaceWindow(false))
            {
                place.Open();

                Assert.Equal(Sample.sFirst, place.Node("First floor (STOREY)").Tag);
                Assert.Equal("PLACE_TITLE (NO_BCF_EXPORTED)", place.Window.Text);
                // Open defaults to the ground storey, so only the other storey offers activation.
                Assert.True(place.Menu("First floor (STOREY)", "m_activateStoreyToolStripMenuItem").Enabled);
                Assert.False(place.Menu("Ground floor (STOREY)", "m_activateStoreyToolStripMenuItem").Enabled);
            }
        }

        [Fact]
        public void ContextMenu_EnablesItemsByTheirRules()
        {
            // Exported and re-imported through EtsReturn, so the tree holds the returned project:
            // the Storage room and "ETS switch" exist only there, the dimmer sits in the Bedroom
            // and the sensor is gone.
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open();

                Assert.True(place.Menu("Storage", "m_drawRoomToolStripMenuItem").Enabled);
                Assert.False(place.Menu("Office", "m_drawRoomToolStripMenuItem").Enabled);
                Assert.True(place.Menu("ETS switch", "m_placeDeviceToolStripMenuItem").Enabled);
                Assert.True(place.Menu("ETS switch", "m_linkDeviceToolStripMenuItem").Enabled);
                Assert.False(place.Menu("12;3;ART-1", "m_placeDeviceToolStripMenuItem").Enabled);
                // Placing all of Storage's devices is off before the room is drawn; the next test
                // enables it by drawing first.
                Assert.False(place.Menu("Storage", "m_placeBoldDevsToolStripMenuItem").Enabled);
                Assert.True(place.Menu("12;3;ART-1", "m_zoomToDeviceToolStripMenuItem").Enabled);
                // House is the building name that Sample.Export passes.
                Assert.False(place.Menu("House", "m_defineAreaToolStripMenuItem").Enabled);
                Assert.True(place.Menu("First floor", "m_activateStoreyToolStripMenuItem").Enabled);
                Assert.False(place.Menu("Ground floor", "m_activateStoreyToolStripMenuItem").Enabled);
                // The sensor, deleted in the returned project, is found by its upper-cased id;
                // here the ground storey is active, while the confirm test opens on sFirst.
                Assert.False(place.Menu(Sample.sSensor.ToUpper(), "m_confirmDeleteToolStripMenuItem").Enabled);
            }
        }

        [Fact]
        public void DrawRoomAndPlaceDevice_PostToTheHostAndMarkPlacedOnResume()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open();

                // Posting a room drawing hides the window until the host resumes.
                place.Menu("Storage", "m_drawRoomToolStripMenuItem").PerformClick();
                Assert.False(place.Window.Visible);
                // Stands for the host's success callback, which reshows the window and marks the
                // room placed.
                place.Module.ResumeDrawRoom(true);
                Assert.True(place.Window.Visible);
                Assert.True(((BuildingPart_t)place.Node("Storage").Tag).PlacedInWeldavik);

                place.Menu("ETS switch", "m_placeDeviceToolStripMenuItem").PerformClick();
                // The host reports the device landed in the Office room, so its node must move
                // under Office.
                place.Module.ResumePlaceDevice(true, Sample.sOffice);

                // Calls keep their order, and both posts carry the Storage room's host id, because
                // the ETS switch sits in Storage.
                Assert.Equal(new[] { "PostDrawRoom " + sStorageGuid, "PostPlaceDevice " + sStorageGuid }, place.Host.Calls.ToArray());
                Assert.Equal("ART-1", place.Host.Placed[0].Article);
                DeviceInstance_t device = (DeviceInstance_t)place.Node("ETS switch").Tag;
                Assert.True(device.PlacedInWeldavik);
                Assert.Equal("Office", place.Node("ETS switch").Parent.Text);
            }
        }

        [Fact]
        public void PlaceAllDevicesOfRoom_PlacesOnlyUnplacedLinkedDevicesAndReloadsOnRefusal()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open();
                place.Menu("Storage", "m_drawRoomToolStripMenuItem").PerformClick();
                place.Module.ResumeDrawRoom(true);
                // Makes the fake host refuse the batch placement.
                place.Host.boPlaceDevicesResult = false;

                place.Menu("Storage", "m_placeBoldDevsToolStripMenuItem").PerformClick();

                // Exactly one device reaches the host even though it refuses; after the refusal
                // the device stays unplaced and the item stays enabled, so the retry below can
                // succeed.
                Assert.Equal("ART-1", Assert.Single(place.Host.Placed).Article);
                Assert.False(((DeviceInstance_t)place.Node("ETS switch").Tag).PlacedInWeldavik);
                Assert.True(place.Menu("Storage", "m_placeBoldDevsToolStripMenuItem").Enabled);
                place.Host.boPlaceDevicesResult = true;
                place.Menu("Storage", "m_placeBoldDevsToolStripMenuItem").PerformClick();
                Assert.True(((DeviceInstance_t)place.Node("ETS switch").Tag).PlacedInWeldavik);
            }
        }

        [Fact]
        public void ConfirmDeleteAndMove_ChangeProjectAndHostOnTheActiveStorey()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                // Opens with the first storey active, passed as "guid;short name", so both confirm
                // actions act on sFirst.
                place.Open(0, Sample.sFirst + ";short-first");
                DeviceInstance_t dimmer = (DeviceInstance_t)place.Node("12;4;ART-2").Tag;

                string sSensor = Sample.sSensor.ToUpper();
                place.Menu(sSensor, "m_confirmDeleteToolStripMenuItem").PerformClick();
                // The dimmer was moved to the first-storey Bedroom in EtsReturn, which is why it
                // has a move to confirm.
                place.Menu("12;4;ART-2", "m_confirmMoveToolStripMenuItem").PerformClick();

                Assert.Null(place.Node(sSensor));
                Assert.Contains("DeleteDevice " + sSensor + " " + Sample.sFirst, place.Host.Calls);
                Assert.Contains("DeleteDevice " + dimmer.Id + " " + Sample.sGround, place.Host.Calls);
                Assert.Equal(dimmer.Id, Assert.Single(place.Host.Placed).Guid);
                // The move marker is cleared once the move is confirmed.
                Assert.Null(((DeviceInstance_t)place.Node("12;4;ART-2").Tag).MovedFromBuildingPart);
            }
        }

        [Fact]
        public void DeleteAndDrag_ChangeTheProjectAndTheTree()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open();
                TreeNode device = place.Node("ETS switch");
                TreeNode kitchen = place.Node("Kitchen");
                // DragEventArgs carries screen coordinates, so a point 2 pixels inside the Kitchen
                // node's bounds is converted from tree coordinates.
                System.Drawing.Point target = place.Tree.PointToScreen(new System.Drawing.Point(kitchen.Bounds.X + 2, kitchen.Bounds.Y + 2));
                DragEventArgs drag = new DragEventArgs(new DataObject(device), 0, target.X, target.Y, DragDropEffects.Move, DragDropEffects.Move);

                // The drop handler is non-public, so it is invoked by reflection with the tree as
                // sender.
                typeof(ETS.UI.PlaceUI).GetMethod("vTvItems_DragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(place.Window, new object[] { place.Tree, drag });
                Assert.Equal("Kitchen", place.Node("ETS switch").Parent.Text);

                // The answer is queued before the click because the confirmation is modal; the
                // Idle handler runs inside its message loop.
                PlaceWindow.AnswerNextDialog(dialog => PlaceWindow.ClickButton(dialog, DialogResult.Yes));
                place.Menu("ETS switch", "m_deleteToolStripMenuItem").PerformClick();
                Assert.Null(place.Node("ETS switch"));
            }
        }

        [Fact]
        public void LinkDevice_StoresTheChosenArticleAndTheMapEntry()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open();
                // Runs inside the modal link dialog: empty filter groups must be left out, and the
                // first article under Push buttons is chosen.
                PlaceWindow.AnswerNextDialog(dialog =>
                {
                    TreeView filters = TestFolder.Find<TreeView>(dialog, "m_tvFilters");
                    Assert.Null(filters.Nodes[0].Nodes["Empty"]);
                    Assert.Null(filters.Nodes["Sensors"].Nodes["Presence"].Nodes["Empty"]);
                    Assert.NotNull(filters.Nodes["Sensors"].Nodes["Presence"].Nodes["Motion"]);
                    filters.SelectedNode = filters.Nodes[0].Nodes["Push buttons"];
                    TestFolder.Find<ListBox>(dialog, "m_lbContents").SelectedIndex = 0;
                    TestFolder.Find<Button>(dialog, "m_bnOk").PerformClick();
                });

                place.Menu("ETS switch", "m_linkDeviceToolStripMenuItem").PerformClick();

                // After linking, the node is found by the chosen article's name, and its
                // WeldavikType holds the article.
                DeviceInstance_t device = (DeviceInstance_t)place.Node("Push button 2-fold").Tag;
                Assert.Equal("12;3;ART-7", device.WeldavikType);
                // A fresh EtsMap read from the folder must map the ETS switch's template product,
                // M-0008_P-SW from template T-SW, to the article.
                Assert.Equal("12;3;ART-7", new EtsMap(place.Host, place.Folder.Path).sGetWeldavikType("M-0008_P-SW"));
                Assert.Contains("Preview ART-7", place.Host.Calls);
            }
        }

        [Fact]
        public void Close_SavesProjectMapViewsAndStopsTheHost()
        {
            using (PlaceWindow place = new PlaceWindow(true, true))
            {
                place.Open(1);
                // A stub with only a Guid; on close the module must fill its address, and "1.1.1"
                // ends in the switch's device address 1 set in EtsReturn.
                place.Host.Refreshed.Add(new LogicalDeviceNet { Guid = Sample.sSwitch });
                PictureBox snapshot = TestFolder.Find<PictureBox>(place.Window, "m_pbSnapShot");
                snapshot.ContextMenuStrip.Items["tsmiCapture"].PerformClick();
                string[] components = { Sample.sSwitch + ";Switch" };
                // Delivers the captured view; the single component entry is "guid;name" for the
                // switch, and its guid later appears as IfcGuid in viewpoint.bcfv.
                place.Module.ResumeGetView(1, 1, 2, 3, 0, 1, 0, 0, 0, 1, 60, null, ref components);

                // Answering No to the close prompt cancels closing, so the window stays visible;
                // Yes then saves and closes.
                PlaceWindow.AnswerNextDialog(dialog => PlaceWindow.ClickButton(dialog, DialogResult.No));
                place.Window.Close();
                Assert.True(place.Window.Visible);
                PlaceWindow.AnswerNextDialog(dialog => PlaceWindow.ClickButton(dialog, DialogResult.Yes));
                place.Window.Close();

                Assert.True(place.Host.boStopped);
                Assert.Equal("1.1.1", place.Host.Refreshed[0].Address);
                // The saved project is reloaded from oblalor.ddsint to check that no unconfirmed
                // changes are left.
                Assert.False(Sample.Load(place.Host, place.Folder.Combine("oblalor.ddsint")).boHasUnconfirmedChanges);
                Assert.True(File.Exists(place.Folder.Combine("KNX", "treestate.dat")));
                // Views go under KNX/Views/<storey short name>; the default storey gives
                // short-ground, with exactly one view folder.
                string[] views = Directory.GetDirectories(place.Folder.Combine("KNX", "Views", "short-ground"));
                Assert.Contains("IfcGuid=\"d0000000-0000-0000-0000-000000000001\"", File.ReadAllText(Path.Combine(Assert.Single(views), "viewpoint.bcfv")));
            }
        }

        [Fact]
        public void SetCurrentStorey_SwitchesTheViewsFolder()
        {
            using (PlaceWindow place = new PlaceWindow())
            {
                place.Open(1);
                // The storey string is "guid;short name", and the short name selects the BCF views
                // folder.
                place.Module.SetCurrentStorey(Sample.sFirst + ";short-first");

                Assert.Equal(place.Folder.Combine("KNX", "Views", "short-first"), ((BcfControl)TestFolder.Find<TabControl>(place.Window, "m_tcMain").TabPages[1].Controls[0]).sPathToBcfDir.Replace('\\', '/'));
            }
        }
    }
}
