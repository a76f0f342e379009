/*
 * Builds a small sample building and runs it through the real export and import paths. Devices
 * lists four host devices on two storeys, and Host prepares a FakeHost with host types for three
 * of them plus the storey models. Export writes export.xml through EtsModule. EtsReturn loads that
 * file with Load, edits it to stand for what comes back from the other side, and saves
 * returned.xml. Import then reads that file through a dialog answered with its path. PlaceWindow
 * calls them in this order: Host, Export, EtsReturn, Import.
 */
using System.Collections.Generic;
using System.IO;
using ClrLib;
using ETS;
using ETS.Entities;
using ETS.Util;
using weldavik.bridge;
using weldavik.ets.bridge.net;

namespace Tests.Ets
{
    /// <summary>
    /// A small building as the host passes it to export: two storeys, three rooms, one board.
    /// </summary>
    public static class Sample
    {
        public const string sBuilding = "{B0000000-0000-0000-0000-000000000001}";
        public const string sGround = "{51000000-0000-0000-0000-000000000001}";
        public const string sFirst = "{52000000-0000-0000-0000-000000000002}";
        public const string sOffice = "{A1000000-0000-0000-0000-000000000001}";
        public const string sKitchen = "{A2000000-0000-0000-0000-000000000002}";
        public const string sBedroom = "{A3000000-0000-0000-0000-000000000003}";
        /// <summary>
        /// Unlike the braced constants, this is used as a building part id as it stands; the others
        /// become "PP-" plus the guid without braces.
        /// </summary>
        public const string sStorage = "PP-ETS-ROOM-3";
        public const string sBoard = "{D1000000-0000-0000-0000-000000000001}";
        /// <summary>
        /// Device guids are lower case, while the project's device ids are compared against their
        /// ToUpper form.
        /// </summary>
        public const string sSwitch = "{d0000000-0000-0000-0000-000000000001}";
        public const string sDimmer = "{d0000000-0000-0000-0000-000000000002}";
        public const string sSensor = "{d0000000-0000-0000-0000-000000000003}";
        public const string sActuator = "{d0000000-0000-0000-0000-000000000004}";
        public static readonly string sLongDescription = new string('x', 90);

        public static List<LogicalDeviceNet> Devices()
        {
            // The sensor is the only device on the first storey and the only one without a host
            // type; only the actuator gets a board.
            return new List<LogicalDeviceNet>
            {
                Device(sSwitch, "Switch", sLongDescription, sGround, "0", sOffice, "001", "Office"),
                Device(sDimmer, "Dimmer", "dims", sGround, "0", sKitchen, "002", "Kitchen"),
                Device(sSensor, "Sensor", "senses", sFirst, "1", sBedroom, "101", "Bedroom"),
                Board(Device(sActuator, "Actuator", "acts", sGround, "0", sOffice, "001", "Office")),
            };
        }

        public static LogicalDeviceNet Device(string sGuid, string sName, string sDescription, string sStorey, string sStoreyNo, string sRoom, string sRoomNo, string sRoomName)
        {
            // StoreyName comes from the number: "0" gives Ground floor and any other value First
            // floor. OrderNumber is "G-" plus the name, for example "G-Switch".
            return new LogicalDeviceNet { Guid = sGuid, Name = sName, Description = sDescription, Manufacturer = "Gira", OrderNumber = "G-" + sName,
                StoreyGuid = sStorey, StoreyNo = sStoreyNo, StoreyName = sStoreyNo == "0" ? "Ground floor" : "First floor", RoomGuid = sRoom, RoomNo = sRoomNo, RoomName = sRoomName };
        }

        private static LogicalDeviceNet Board(LogicalDeviceNet device)
        {
            // Changes the given instance and returns it, so it can wrap a Device call inline.
            device.DistributerGuid = sBoard;
            device.DistributerName = "Board 1";
            return device;
        }

        public static FakeHost Host(string sProjectDir)
        {
            FakeHost host = new FakeHost(sProjectDir);
            host.Types[sSwitch] = "12;3;ART-1";
            host.Types[sDimmer] = "12;4;ART-2";
            host.Types[sActuator] = "20;1;ART-4";
            // Each model entry is "storey name;storey guid".
            host.Models = new[] { "Ground floor;" + sGround, "First floor;" + sFirst };
            return host;
        }

        public static string Export(FakeHost host, List<LogicalDeviceNet> devices, int iEtsVersion = 4)
        {
            string sExport = Path.Combine(host.sProjectDir, "export.xml");
            new EtsModule(new FileSystem(), new AnsweredDialog(null)).Export(host, host, sExport, devices, sBuilding, 1, "House", iEtsVersion);
            return sExport;
        }

        public static ProjectWrapper Load(FakeHost host, string sPath)
        {
            return new ProjectWrapper(new ETSLocalization(new Localization()), host, 4, sPath, new ManufacturerInfo());
        }

        /// <summary>
        /// The export as ETS gives it back: addresses and a group address link, a template for
        /// each device, the dimmer moved to the bedroom, the sensor deleted, a new device made in
        /// ETS in a storage room made in ETS, and a second area that has no lines yet.
        /// </summary>
        public static string EtsReturn(FakeHost host, string sExport)
        {
            ProjectWrapper project = Load(host, sExport);
            ProjectInstallation installation = project.Installation[0];
            installation.GroupAddresses = new[] { new GroupAddresses_tGroupAddress { Id = "GA-LIGHT", Address = 4660, Name = "Light" } };
            // Adds a second area with no lines, appended after the exported areas.
            installation.Topology.Area = new List<Topology_tArea>(installation.Topology.Area) { new Topology_tArea { Address = 2, Name = "Area without lines" } }.ToArray();
            // All the exported devices are taken from the first line of the first area.
            Topology_tAreaLine line = installation.Topology.Area[0].Line[0];
            List<DeviceInstance_t> devices = new List<DeviceInstance_t>(line.DeviceInstance);
            devices.RemoveAll(d => d.Id == sSensor.ToUpper());
            // The new device has no host guid and no host type.
            devices.Add(new DeviceInstance_t { Id = "P-0001-0_DI-9", Name = "ETS switch" });
            // Addresses follow list order: switch 1, dimmer 2, actuator 3, ETS switch 4. The
            // dimmer gets T-DIM, the actuator T-ACT, and the switch and ETS switch get T-SW.
            for (int i = 0; i < devices.Count; i++)
            {
                devices[i].Address = i + 1;
                devices[i].AddressSpecified = true;
                devices[i].TemplateDevice = new DeviceInstance_tTemplateDevice { RefId = devices[i].Id == sDimmer.ToUpper() ? "T-DIM" : devices[i].Id == sActuator.ToUpper() ? "T-ACT" : "T-SW" };
            }
            // devices[0] is the switch; it sends to GA-LIGHT, which is defined above, and receives
            // from GA-OTHER, which has no group address entry.
            devices[0].ComObjectInstances = new[] { new ComObjectInstance_t { Connectors = new ComObjectInstance_tConnectors {
                Receive = new[] { new ComObjectInstance_tConnector { GroupAddressRefId = "GA-OTHER" } },
                Send = new ComObjectInstance_tConnector { GroupAddressRefId = "GA-LIGHT" } } } };
            // The edits went into a list copy, so the array is written back before the move below.
            line.DeviceInstance = devices.ToArray();
            // Building part ids are "PP-" plus the guid without braces, for example
            // "PP-A3000000-0000-0000-0000-000000000003" for the Bedroom.
            project.MoveDeviceToBuildingPart(devices.Find(d => d.Id == sDimmer.ToUpper()), project.GetBuildingPartFromId("PP-" + sBedroom.Trim('{', '}')));
            BuildingPart_t ground = project.GetBuildingPartFromId("PP-" + sGround.Trim('{', '}'));
            // Storage is added under the ground storey and refers to the new device, which places
            // the ETS switch in Storage.
            ground.BuildingPart = new List<BuildingPart_t>(ground.BuildingPart) { new BuildingPart_t { Id = sStorage, Name = "Storage", Number = "003", Type = BuildingPartType_t.Room,
                DeviceInstanceRef = new[] { new DeviceInstanceRef_t { RefId = "P-0001-0_DI-9" } } } }.ToArray();
            string sTemplates = "<Templates><TemplateDevice Id=\"T-SW\" Name=\"Switch 2-fold\" ApplicationName=\"Switching\" ProductRefId=\"M-0008_P-SW\" /><TemplateDevice Id=\"T-DIM\" Name=\"Dimmer\" ApplicationName=\"Dimming\" ProductRefId=\"M-0008_P-DIM\" /><TemplateDevice Id=\"T-ACT\" Name=\"Actuator\" ApplicationName=\"Switching\" ProductRefId=\"M-0008_P-ACT\" /></Templates>";
            string sReturned = Path.Combine(host.sProjectDir, "returned.xml");
            project.vSaveProject(sReturned);
            // The templates are spliced into the saved text right after the installations element;
            // the tests rely on M-0008_P-SW when linking.
            File.WriteAllText(sReturned, File.ReadAllText(sReturned).Replace("</Installations>", "</Installations>" + sTemplates));
            return sReturned;
        }

        public static string Import(FakeHost host, string sFile)
        {
            // The answered dialog supplies the returned file as the one to import into the project
            // folder.
            return new EtsModule(new FileSystem(), new AnsweredDialog(sFile)).Import(host, host, host.sProjectDir, 4);
        }
    }
}
