namespace ETS
{
    /// <summary>
    /// One device's entry for the type map: its id, its product and the host type linked to it.
    /// </summary>
    public class DeviceWrapper
    {
        public string sDeviceId { get; set; }
        public string sProductRefId { get; set; }
        public string sWeldavikType { get; set; }
    }
}
