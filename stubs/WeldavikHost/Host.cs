// Stand-in for the CAD host: what the ETS plug-in asks of the host, answered from the model file
// and this run's state, and a small host window for the interactive steps. No CAD is drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ETS;
using weldavik.bridge;
using weldavik.ets.bridge.net;

namespace WeldavikHost
{
    public class Host : ETSPluginNetInterface, IDirectories
    {
        private enum Pending { None, DrawRoom, DefineArea, PlaceDevice }

        private readonly Model m_model;
        private readonly string m_sProjectDir;
        private readonly List<LogicalDeviceNet> m_placed = new List<LogicalDeviceNet>();
        private Pending m_pending = Pending.None;
        private LogicalDeviceNet m_pendingDevice;
        private Storey m_currentStorey;
        private PlaceModule m_placeModule;
        private Form m_window;
        private Label m_lbPending;
        private ListBox m_lbStoreys;

        public Host(Model model, string sProjectDir)
        {
            m_model = model;
            m_sProjectDir = sProjectDir;
            m_currentStorey = model.Storeys[0];
        }

        #region IDirectories
        public string projectDirectory()
        {
            return m_sProjectDir;
        }

        public IEnumerable<string> iniDirectories()
        {
            return new[] { m_sProjectDir };
        }

        /// <summary>
        /// Looks in the project folder, then beside ETS.dll.
        /// </summary>
        public string findFileLocation(string sFileName, bool boProject, bool boUser, bool boSystem)
        {
            foreach (string sFolder in new[] { m_sProjectDir, sPluginDir })
            {
                if (File.Exists(Path.Combine(sFolder, sFileName)))
                    return Path.Combine(sFolder, sFileName);
            }
            return null;
        }

        public static string sPluginDir
        {
            get { return Path.GetDirectoryName(typeof(EtsModule).Assembly.Location); }
        }
        #endregion

        #region Model
        public Storey StoreyOf(string sGuid)
        {
            return Array.Find(m_model.Storeys, s => string.Equals(s.Guid, sGuid, StringComparison.OrdinalIgnoreCase));
        }

        private Device ModelDevice(string sGuid)
        {
            return Array.Find(m_model.Devices, d => string.Equals(d.Guid, sGuid, StringComparison.OrdinalIgnoreCase));
        }

        private Part PartOf(string sGuid, out Storey storey)
        {
            foreach (Storey candidate in m_model.Storeys)
            {
                storey = candidate;
                foreach (Part part in (candidate.Rooms ?? new Part[0]))
                    if (string.Equals(part.Guid, sGuid, StringComparison.OrdinalIgnoreCase)) return part;
                foreach (Part part in (candidate.Boards ?? new Part[0]))
                    if (string.Equals(part.Guid, sGuid, StringComparison.OrdinalIgnoreCase)) return part;
            }
            storey = null;
            return null;
        }

        /// <summary>
        /// The model's devices as the CAD hands them to export.
        /// </summary>
        public List<LogicalDeviceNet> Devices()
        {
            List<LogicalDeviceNet> devices = new List<LogicalDeviceNet>();
            foreach (Device device in m_model.Devices)
            {
                Storey storey = StoreyOf(device.Storey);
                Storey unused;
                Part room = PartOf(device.Room, out unused);
                Part board = string.IsNullOrEmpty(device.Board) ? null : PartOf(device.Board, out unused);
                devices.Add(new LogicalDeviceNet
                {
                    Guid = device.Guid, Name = device.Name, Description = device.Description, Manufacturer = device.Manufacturer, OrderNumber = device.OrderNumber,
                    StoreyGuid = storey.Guid, StoreyName = storey.Name, StoreyNo = storey.No,
                    RoomGuid = room == null ? "" : room.Guid, RoomName = room == null ? "" : room.Name, RoomNo = room == null ? "" : room.No,
                    DistributerGuid = board == null ? "" : board.Guid, DistributerName = board == null ? "" : board.Name
                });
            }
            return devices;
        }
        #endregion

        #region ETSPluginNetInterface
        public string GetWeldavikType(string sDeviceGuid)
        {
            Device device = ModelDevice(sDeviceGuid);
            return device == null ? "" : device.Type ?? "";
        }

        public void RegisterFileToPMN(string sPath)
        {
            Console.WriteLine("Registered " + sPath);
        }

        public string[] GetFilters(int iLcid)
        {
            return m_model.Filters ?? new string[0];
        }

        public string[] GetArticles(int iMainCtrl, int iType, bool boIsInDistributer)
        {
            List<string> articles = new List<string>();
            foreach (Article article in m_model.Articles ?? new Article[0])
            {
                if (article.MainCtrl == iMainCtrl && article.Type == iType && article.ForBoards == boIsInDistributer)
                    articles.Add(article.Description + ";" + article.Id);
            }
            return articles.ToArray();
        }

        /// <summary>
        /// The host renders no symbols: the preview is a blank picture at KNX\Previews\id.png.
        /// </summary>
        public void SaveArticlePreview(int iMainCtrl, int iType, string sArticleId, bool boIsInDistributer)
        {
            using (Bitmap preview = new Bitmap(64, 64))
            {
                using (Graphics graphics = Graphics.FromImage(preview))
                    graphics.Clear(Color.White);
                preview.Save(Path.Combine(m_sProjectDir, "KNX", "Previews", sArticleId + ".png"), ImageFormat.Png);
            }
        }

        public string[] GetAvailableModels()
        {
            return Array.ConvertAll(m_model.Storeys, s => s.Name + ";" + s.Guid);
        }

        public IList<LogicalDeviceNet> GetRefreshedDevices()
        {
            return m_placed;
        }

        public bool PlaceDevices(IList<LogicalDeviceNet> devices, bool boInteractive)
        {
            foreach (LogicalDeviceNet device in devices)
                vRecordPlaced(device);
            return true;
        }

        public bool PostPlaceDevice(LogicalDeviceNet device, bool boIsInCabinet)
        {
            m_pendingDevice = device;
            vSetPending(Pending.PlaceDevice, "Place device " + device.Name + " in " + (boIsInCabinet ? device.DistributerGuid : device.RoomGuid));
            return true;
        }

        public void PostDrawRoom(string sRoomGuid, string sName, string sNumber)
        {
            vSetPending(Pending.DrawRoom, "Draw room " + sNumber + " " + sName + " " + sRoomGuid);
        }

        public void PostDefineArea(string sBuildingGuid, string sName, int iNumber)
        {
            vSetPending(Pending.DefineArea, "Define area of building " + iNumber + " " + sName);
        }

        /// <summary>
        /// Switches the host's storey and tells the plug-in "long;short".
        /// </summary>
        public void SetStorey(string sStoreyGuid)
        {
            Storey storey = StoreyOf(sStoreyGuid);
            if (storey == null)
                return;
            m_currentStorey = storey;
            Console.WriteLine("Storey " + storey.Name);
            if (m_lbStoreys != null)
                m_lbStoreys.SelectedItem = storey.Name;
            if (m_placeModule != null)
                m_placeModule.SetCurrentStorey(storey.Guid + ";" + storey.ShortGuid);
        }

        public void ZoomToDevice(string sDeviceGuid)
        {
            Console.WriteLine("Zoom to device " + sDeviceGuid);
        }

        public void DeleteDevice(string sDeviceGuid, string sStoreyGuid)
        {
            m_placed.RemoveAll(d => string.Equals(d.Guid, sDeviceGuid, StringComparison.OrdinalIgnoreCase));
            Console.WriteLine("Deleted device " + sDeviceGuid + " on storey " + sStoreyGuid);
        }

        /// <summary>
        /// Prints the KNX data of the devices placed in this run and, once the placement window
        /// has closed, closes the host window, which ends the program.
        /// </summary>
        public void UiPostStop(bool boOk)
        {
            foreach (LogicalDeviceNet device in m_placed)
            {
                Console.WriteLine("Placed " + device.Guid + " " + device.Name + ": address " + device.Address + ", group address " + device.GroupAddress3Step + ", room " + device.RoomName + ", article " + device.Article);
            }
            m_window.BeginInvoke((Action)m_window.Close);
        }
        #endregion

        #region Host window
        /// <summary>
        /// The host's main window: the pending operation with Accept and Cancel, Capture view,
        /// and the storeys. Shown first; then the placement window is opened on it.
        /// </summary>
        public Form CreateWindow(string sStoreyGuid, int iTab)
        {
            m_currentStorey = StoreyOf(sStoreyGuid) ?? m_currentStorey;
            m_window = new Form { Text = "Weldavik (host stand-in)", Size = new Size(420, 300), StartPosition = FormStartPosition.Manual, Location = new Point(900, 0) };
            m_lbPending = new Label { Dock = DockStyle.Top, Height = 40, Text = "No pending operation" };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            Button accept = new Button { Text = "Accept", Name = "bnAccept" };
            Button cancel = new Button { Text = "Cancel", Name = "bnCancel" };
            Button capture = new Button { Text = "Capture view", Name = "bnCapture", Width = 100 };
            accept.Click += (sender, e) => vResume(true);
            cancel.Click += (sender, e) => vResume(false);
            capture.Click += (sender, e) => vCaptureView();
            buttons.Controls.AddRange(new Control[] { accept, cancel, capture });
            m_lbStoreys = new ListBox { Dock = DockStyle.Fill, Name = "lbStoreys" };
            foreach (Storey storey in m_model.Storeys)
                m_lbStoreys.Items.Add(storey.Name);
            m_lbStoreys.SelectedItem = m_currentStorey.Name;
            m_lbStoreys.SelectedIndexChanged += (sender, e) =>
            {
                Storey storey = m_model.Storeys[Math.Max(0, m_lbStoreys.SelectedIndex)];
                if (storey != m_currentStorey)
                    SetStorey(storey.Guid);
            };
            m_window.Controls.Add(m_lbStoreys);
            m_window.Controls.Add(buttons);
            m_window.Controls.Add(m_lbPending);
            m_window.Shown += (sender, e) =>
            {
                m_placeModule = new PlaceModule();
                m_placeModule.Init(this, m_sProjectDir, m_sProjectDir, m_currentStorey.Guid + ";" + m_currentStorey.ShortGuid, iTab);
            };
            return m_window;
        }

        private void vSetPending(Pending pending, string sText)
        {
            m_pending = pending;
            Console.WriteLine("Pending: " + sText);
            if (m_lbPending != null)
                m_lbPending.Text = sText;
        }

        /// <summary>
        /// Answers the pending operation; a placed device lands in its room, or board.
        /// </summary>
        private void vResume(bool boAccept)
        {
            Pending pending = m_pending;
            vSetPending(Pending.None, "No pending operation");
            if (pending == Pending.DrawRoom)
                m_placeModule.ResumeDrawRoom(boAccept);
            else if (pending == Pending.DefineArea)
                m_placeModule.ResumeDefineArea(boAccept);
            else if (pending == Pending.PlaceDevice)
            {
                if (boAccept)
                    vRecordPlaced(m_pendingDevice);
                m_placeModule.ResumePlaceDevice(boAccept, string.IsNullOrEmpty(m_pendingDevice.RoomGuid) ? m_pendingDevice.DistributerGuid : m_pendingDevice.RoomGuid);
            }
        }

        /// <summary>
        /// Hands the plug-in a camera looking at the current storey from the south-west, and the
        /// devices placed on it as "guid;name" components.
        /// </summary>
        private void vCaptureView()
        {
            double dHeight = 3 * Array.IndexOf(m_model.Storeys, m_currentStorey) + 1.6;
            List<string> components = new List<string>();
            foreach (LogicalDeviceNet device in m_placed)
            {
                Device modelDevice = ModelDevice(device.Guid);
                if (modelDevice == null || string.Equals(modelDevice.Storey, m_currentStorey.Guid, StringComparison.OrdinalIgnoreCase))
                    components.Add(device.Guid + ";" + device.Name);
            }
            string[] componentInfos = components.ToArray();
            m_placeModule.ResumeGetView(1, -10, -10, dHeight + 5, 0.6, 0.6, -0.5, 0, 0, 1, 60, m_currentStorey.Guid, ref componentInfos);
        }

        private void vRecordPlaced(LogicalDeviceNet device)
        {
            m_placed.RemoveAll(d => string.Equals(d.Guid, device.Guid, StringComparison.OrdinalIgnoreCase));
            m_placed.Add(device);
        }
        #endregion
    }
}
