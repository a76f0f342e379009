using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ClrLib;
using ETS;
using ETS.Exceptions;
using weldavik.ets.bridge.net;
using Xunit;

namespace Tests.Ets
{
    public class EtsModuleTests
    {
        private static string PP(string sGuid) { return "PP-" + sGuid.Trim('{', '}').ToUpper(); }

        [Fact]
        public void Export_WritesExchangeFileAndReferenceCopy()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                string sExport = Sample.Export(host, Sample.Devices());
                string sOblaLor = folder.Combine("oblalor.ddsint");

                Assert.Equal(new[] { sOblaLor, sExport }, host.Registered);
                ProjectWrapper export = Sample.Load(host, sExport);
                ProjectInstallation installation = export.Installation[0];
                BuildingPart_t building = installation.Buildings[0];
                Assert.Equal(PP(Sample.sBuilding), building.Id);
                Assert.Equal(new[] { PP(Sample.sGround), PP(Sample.sFirst) }, Array.ConvertAll(building.BuildingPart, p => p.Id));
                BuildingPart_t board = export.GetBuildingPartFromId(PP(Sample.sBoard));
                Assert.Equal(BuildingPartType_t.DistributionBoard, board.Type);
                Assert.Equal("DI-" + Sample.sActuator.Trim('{', '}').ToUpper(), board.DeviceInstanceRef[0].RefId);
                Assert.Single(export.GetBuildingPartFromId(PP(Sample.sOffice)).DeviceInstanceRef);
                DeviceInstance_t[] slots = installation.Topology.Area[0].Line[0].DeviceInstance;
                Assert.Equal(4, slots.Length);
                Assert.Equal(Sample.sSwitch.ToUpper(), slots[0].Id);
                Assert.Equal("12;3;ART-1", slots[0].Name);
                Assert.Equal(79, slots[0].Description.Length);
                Assert.False(slots[0].PlacedInWeldavik);
                Assert.Null(slots[0].WeldavikType);
                Assert.Equal(1, installation.GroupAddresses[0].Address);
                Assert.StartsWith("GA-", installation.GroupAddresses[0].Id);

                ProjectWrapper oblaLor = Sample.Load(host, sOblaLor);
                DeviceInstance_t reference = oblaLor.Installation[0].Topology.Area[0].Line[0].DeviceInstance[0];
                Assert.Equal("Switch, " + Sample.sLongDescription, reference.Description);
                Assert.True(reference.PlacedInWeldavik);
                Assert.Equal("12;3;ART-1", reference.WeldavikType);
                Assert.True(oblaLor.Installation[0].Buildings[0].BuildingPart[1].BuildingPart[0].PlacedInWeldavik);
            }
        }

        [Fact]
        public void Export_VersionThreeWritesCabinetAndStoreysAsBuildings()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                ProjectWrapper export = Sample.Load(host, Sample.Export(host, Sample.Devices(), 3));

                Assert.Equal(BuildingPartType_t.Cabinet, export.GetBuildingPartFromId(PP(Sample.sBoard)).Type);
                Assert.Equal(BuildingPartType_t.Building, export.GetBuildingPartFromId(PP(Sample.sGround)).Type);
            }
        }

        [Fact]
        public void Export_AgainUpdatesKnownAddsNewAndDropsMissingDevices()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                List<LogicalDeviceNet> devices = Sample.Devices();
                Sample.Export(host, devices);
                devices.RemoveAt(2);
                devices[0].Description = "renamed";
                devices.Add(Sample.Device("{d0000000-0000-0000-0000-000000000005}", "Blind", "moves", Sample.sFirst, "1", Sample.sBedroom, "101", "Bedroom"));

                ProjectWrapper export = Sample.Load(host, Sample.Export(host, devices));

                DeviceInstance_t[] slots = export.Installation[0].Topology.Area[0].Line[0].DeviceInstance;
                Assert.Equal(new[] { Sample.sSwitch, Sample.sDimmer, Sample.sActuator, "{d0000000-0000-0000-0000-000000000005}" }, Array.ConvertAll(slots, d => d.Id.ToLower()));
                Assert.Equal("Switch, renamed", slots[0].Description);
                Assert.Null(export.GetBuildingPartFromDevice(new DeviceInstance_t { Id = Sample.sSensor.ToUpper() }));
            }
        }

        [Fact]
        public void Import_MergesTheFileFromEts()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                string sReturned = Sample.EtsReturn(host, Sample.Export(host, Sample.Devices()));

                Assert.Equal(folder.Path, Sample.Import(host, sReturned));

                ProjectWrapper project = Sample.Load(host, folder.Combine("oblalor.ddsint"));
                List<DeviceInstance_t> devices = new List<DeviceInstance_t>(project.Installation[0].Topology.Area[0].Line[0].DeviceInstance);
                DeviceInstance_t dimmer = devices.Find(d => d.Id == Sample.sDimmer.ToUpper());
                Assert.Equal(PP(Sample.sKitchen), dimmer.MovedFromBuildingPart);
                Assert.Equal(PP(Sample.sBedroom), project.GetBuildingPartFromDevice(dimmer).Id);
                Assert.True(dimmer.ModifiedByImport);
                Assert.True(devices.Find(d => d.Id == Sample.sSensor.ToUpper()).DeletedByImport);
                DeviceInstance_t added = devices.Find(d => d.EtsId == "P-0001-0_DI-9");
                Assert.True(Guid.TryParse(added.Id, out Guid unused));
                BuildingPart_t storage = project.GetBuildingPartFromDevice(added);
                Assert.Equal(Sample.sStorage, storage.Id);
                Assert.False(storage.PlacedInWeldavik);
                Assert.Same(storage, project.GetBuildingPartFromId(PP(Sample.sGround)).BuildingPart[3]);
                Assert.Equal("12;3;ART-1", added.WeldavikType);
                Assert.Equal("12;4;ART-2", new EtsMap(host, folder.Path).sGetWeldavikType("M-0008_P-DIM"));
                Assert.True(project.boHasUnconfirmedChanges);
            }
        }

        [Fact]
        public void Import_AgainTakesTheMarksFromTheNewFile()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                string sReturned = Sample.EtsReturn(host, Sample.Export(host, Sample.Devices()));
                Sample.Import(host, sReturned);
                // ETS has the sensor again, the dimmer back in the kitchen, its own unplaced
                // switch moved to the office, and a new device referred to by its guid Id.
                const string sNew = "{E0000000-0000-0000-0000-000000000005}";
                ProjectWrapper again = Sample.Load(host, sReturned);
                Topology_tAreaLine line = again.Installation[0].Topology.Area[0].Line[0];
                BuildingPart_t kitchen = again.GetBuildingPartFromId(PP(Sample.sKitchen));
                again.MoveDeviceToBuildingPart(Array.Find(line.DeviceInstance, d => d.Id == Sample.sDimmer.ToUpper()), kitchen);
                again.MoveDeviceToBuildingPart(Array.Find(line.DeviceInstance, d => d.Id == "P-0001-0_DI-9"), again.GetBuildingPartFromId(PP(Sample.sOffice)));
                line.DeviceInstance = new List<DeviceInstance_t>(line.DeviceInstance) { new DeviceInstance_t { Id = Sample.sSensor.ToUpper() }, new DeviceInstance_t { Id = sNew } }.ToArray();
                kitchen.DeviceInstanceRef = new List<DeviceInstanceRef_t>(kitchen.DeviceInstanceRef) { new DeviceInstanceRef_t { RefId = sNew } }.ToArray();
                again.vSaveProject(sReturned);

                Sample.Import(host, sReturned);

                ProjectWrapper project = Sample.Load(host, folder.Combine("oblalor.ddsint"));
                List<DeviceInstance_t> devices = new List<DeviceInstance_t>(project.Installation[0].Topology.Area[0].Line[0].DeviceInstance);
                Assert.False(devices.Find(d => d.Id == Sample.sSensor.ToUpper()).DeletedByImport);
                DeviceInstance_t dimmer = devices.Find(d => d.Id == Sample.sDimmer.ToUpper());
                Assert.Null(dimmer.MovedFromBuildingPart);
                Assert.Equal(PP(Sample.sKitchen), project.GetBuildingPartFromDevice(dimmer).Id);
                DeviceInstance_t etsSwitch = devices.Find(d => d.EtsId == "P-0001-0_DI-9");
                Assert.Null(etsSwitch.MovedFromBuildingPart);
                Assert.Equal(PP(Sample.sOffice), project.GetBuildingPartFromDevice(etsSwitch).Id);
                Assert.Contains(project.GetBuildingPartFromId(PP(Sample.sKitchen)).DeviceInstanceRef, r => r.RefId == "DI-E0000000-0000-0000-0000-000000000005");
                Assert.False(project.boHasUnconfirmedChanges);
            }
        }

        [Fact]
        public void Import_CancelAndMissingOrCorruptReferenceCopyReachTheCaller()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                string sExport = Sample.Export(host, Sample.Devices());

                Assert.Throws<OblaLorCancelledException>(() => Sample.Import(host, null));
                File.WriteAllText(folder.Combine("oblalor.ddsint"), "<KNX><broken");
                Assert.Throws<OblaLorXmlMissingOrCorruptException>(() => Sample.Import(host, sExport));
                File.Delete(folder.Combine("oblalor.ddsint"));
                Assert.Throws<OblaLorXmlMissingOrCorruptException>(() => Sample.Import(host, sExport));
            }
        }

        [Fact]
        public void FillDevice_ReturnsAddressGroupAddressRoomTemplateAndType()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                Sample.Import(host, Sample.EtsReturn(host, Sample.Export(host, Sample.Devices())));
                EtsModule module = new EtsModule();

                LogicalDeviceNet device = module.FillDevice(host, host, Sample.sSwitch);

                Assert.Equal("1.1.1", device.Address);
                Assert.Equal("2/564", device.GroupAddress2Step);
                Assert.Equal("2/2/52", device.GroupAddress3Step);
                Assert.Equal("Light", device.GroupName);
                Assert.Equal("Office", device.RoomName);
                Assert.Equal(Sample.sOffice.ToUpper(), device.RoomGuid);
                Assert.Equal("Switch 2-fold", device.TemplateName);
                Assert.Equal("Switching", device.TemplateAppName);
                Assert.Equal(new object[] { 12, 3, "ART-1" }, new object[] { device.MainCtrl, device.SymbolType, device.Article });
                Assert.Equal("Gira", device.Manufacturer);
                LogicalDeviceNet unknown = module.FillDevice(host, host, "{00000000-0000-0000-0000-0000000000FF}");
                Assert.Equal(new[] { "", "" }, new[] { unknown.Name, unknown.Guid });
                File.Delete(folder.Combine("oblalor.ddsint"));
                Assert.Null(module.FillDevice(host, host, Sample.sSwitch).Guid);
            }
        }
    }
}
