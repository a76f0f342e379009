using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ClrLib;
using weldavik.bridge;
using weldavik.ets.bridge.net;

namespace Tests.Ets
{
    /// <summary>
    /// The host as the tests play it: its devices' types, catalogue and folders, and a record of
    /// every call the plug-in makes.
    /// </summary>
    public class FakeHost : ETSPluginNetInterface, IDirectories
    {
        public readonly string sProjectDir;
        public readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Calls = new List<string>();
        public readonly List<string> Registered = new List<string>();
        public readonly List<LogicalDeviceNet> Placed = new List<LogicalDeviceNet>();
        public readonly List<LogicalDeviceNet> Refreshed = new List<LogicalDeviceNet>();
        public string[] Models = new string[0];
        public bool boPlaceDevicesResult = true;
        public bool boStopped;

        public FakeHost(string sProjectDir)
        {
            this.sProjectDir = sProjectDir;
        }

        public string projectDirectory() { return sProjectDir; }
        public IEnumerable<string> iniDirectories() { return new[] { sProjectDir }; }

        public string findFileLocation(string sFileName, bool boProject, bool boUser, bool boSystem)
        {
            string sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFileName);
            return File.Exists(sPath) ? sPath : null;
        }

        public string GetWeldavikType(string sDeviceGuid)
        {
            string sType;
            return Types.TryGetValue(sDeviceGuid, out sType) ? sType : "";
        }

        public void RegisterFileToPMN(string sPath) { Registered.Add(sPath); }
        public string[] GetFilters(int iLcid) { return new[] { @"Switches\Push buttons\3:12", @"Switches\Empty\4:12", @"Sensors\Presence\Motion\3:12", @"Sensors\Presence\Empty\4:12" }; }

        public string[] GetArticles(int iMainCtrl, int iType, bool boIsInDistributer)
        {
            return iType == 3 ? new[] { "Push button 2-fold;ART-7" } : new string[0];
        }

        public void SaveArticlePreview(int iMainCtrl, int iType, string sArticleId, bool boIsInDistributer) { Calls.Add("Preview " + sArticleId); }
        public string[] GetAvailableModels() { return Models; }
        public IList<LogicalDeviceNet> GetRefreshedDevices() { return Refreshed; }

        public bool PlaceDevices(IList<LogicalDeviceNet> devices, bool boInteractive)
        {
            Placed.AddRange(devices);
            return boPlaceDevicesResult;
        }

        public bool PostPlaceDevice(LogicalDeviceNet device, bool boIsInCabinet) { Placed.Add(device); Calls.Add("PostPlaceDevice " + device.RoomGuid); return true; }
        public void PostDrawRoom(string sRoomGuid, string sName, string sNumber) { Calls.Add("PostDrawRoom " + sRoomGuid); }
        public void PostDefineArea(string sBuildingGuid, string sName, int iNumber) { Calls.Add("PostDefineArea " + sBuildingGuid); }
        public void SetStorey(string sStoreyGuid) { Calls.Add("SetStorey " + sStoreyGuid); }
        public void ZoomToDevice(string sDeviceGuid) { Calls.Add("ZoomToDevice " + sDeviceGuid); }
        public void DeleteDevice(string sDeviceGuid, string sStoreyGuid) { Calls.Add("DeleteDevice " + sDeviceGuid + " " + sStoreyGuid); }
        public void UiPostStop(bool boOk) { boStopped = true; }
    }

    /// <summary>
    /// The open-file dialog answered without a window.
    /// </summary>
    public class AnsweredDialog : WeldavikOpenFileDialog
    {
        private readonly string m_sAnswer;

        public AnsweredDialog(string sAnswer)
        {
            m_sAnswer = sAnswer;
        }

        public override DialogResult ShowDialog()
        {
            if (m_sAnswer == null)
                return DialogResult.Cancel;
            FileName = m_sAnswer;
            return DialogResult.OK;
        }
    }
}
