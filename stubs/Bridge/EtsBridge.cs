// Stand-in for the CAD host's ETS bridge assembly (weldavik.ets.bridge.net): the calls the plug-in
// makes on the host, and the device record they exchange.
using System.Collections.Generic;

namespace weldavik.ets.bridge.net
{
    /// <summary>
    /// What the ETS plug-in asks of the host. Post* calls start an interactive step that the host
    /// answers later through the matching Resume call of PlaceModule.
    /// </summary>
    public interface ETSPluginNetInterface
    {
        /// <summary>"mainCtrl;symbolType;article" of the host's device with this guid.</summary>
        string GetWeldavikType(string sDeviceGuid);
        void RegisterFileToPMN(string sPath);
        /// <summary>The catalogue filters, each a path "Group\Sub\type:mainCtrl".</summary>
        string[] GetFilters(int iLcid);
        /// <summary>"description;id" of each article with that main control and type.</summary>
        string[] GetArticles(int iMainCtrl, int iType, bool boIsInDistributer);
        void SaveArticlePreview(int iMainCtrl, int iType, string sArticleId, bool boIsInDistributer);
        /// <summary>"name;storeyGuid" of each storey.</summary>
        string[] GetAvailableModels();
        IList<LogicalDeviceNet> GetRefreshedDevices();
        bool PlaceDevices(IList<LogicalDeviceNet> devices, bool boInteractive);
        bool PostPlaceDevice(LogicalDeviceNet device, bool boIsInCabinet);
        void PostDrawRoom(string sRoomGuid, string sName, string sNumber);
        void PostDefineArea(string sBuildingGuid, string sName, int iNumber);
        void SetStorey(string sStoreyGuid);
        void ZoomToDevice(string sDeviceGuid);
        void DeleteDevice(string sDeviceGuid, string sStoreyGuid);
        void UiPostStop(bool boOk);
    }

    /// <summary>
    /// One device as the host and the plug-in exchange it.
    /// </summary>
    public class LogicalDeviceNet
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }
        public string ManufacturerId { get; set; }
        public string OrderNumber { get; set; }
        public string Address { get; set; }
        public string GroupAddress2Step { get; set; }
        public string GroupAddress3Step { get; set; }
        public string GroupName { get; set; }
        public string StoreyGuid { get; set; }
        public string StoreyName { get; set; }
        public string StoreyNo { get; set; }
        public string RoomGuid { get; set; }
        public string RoomName { get; set; }
        public string RoomNo { get; set; }
        public string DistributerGuid { get; set; }
        public string DistributerName { get; set; }
        public string TemplateName { get; set; }
        public string TemplateAppName { get; set; }
        public int MainCtrl { get; set; }
        public int SymbolType { get; set; }
        public string Article { get; set; }
    }
}
