using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using ClrLib.Localization;
using weldavik.ets.bridge.net;
using ETS.Entities;

namespace ETS
{
    /// <summary>
    /// A KNX project file (the ETS exchange file or its reference copy oblalor.ddsint) and the
    /// rules that export, import and the placement window apply to it. Device ids are the host's
    /// guids "{GUID}" upper-cased; a building part or device is referred to by "PP-GUID" and
    /// "DI-GUID".
    /// </summary>
    public class ProjectWrapper : IDisposable
    {
        #region Declarations
        private readonly ILocalizationWrapper m_localization;
        private readonly ETSPluginNetInterface m_netInterface;
        private readonly ManufacturerInfo m_manufacturerInfo;
        private string m_sPath;
        private KnxProject m_knxProject;
        private string m_sCurrentStoreyId = "";
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Loads the file; a file that is no KNX project throws InvalidOperationException.
        /// </summary>
        public ProjectWrapper(ILocalizationWrapper localization, ETSPluginNetInterface netInterface, int iEtsVersion, string sPath, ManufacturerInfo manufacturerInfo)
            : this(localization, netInterface, iEtsVersion, manufacturerInfo)
        {
            m_sPath = sPath;
            vReload();
        }

        /// <summary>
        /// A new project with one empty installation.
        /// </summary>
        public ProjectWrapper(ILocalizationWrapper localization, ETSPluginNetInterface netInterface, int iEtsVersion, ManufacturerInfo manufacturerInfo)
        {
            m_localization = localization;
            m_netInterface = netInterface;
            m_manufacturerInfo = manufacturerInfo;
            m_knxProject = new KnxProject();
            m_knxProject.Project = new KnxProject_tProject { Id = "P-" + Guid.NewGuid().ToString().ToUpper() };
            m_knxProject.Project.Installations = new ProjectInstallation[] { new ProjectInstallation { Name = "", Topology = new ProjectInstallationTopology() } };
        }

        public void Dispose()
        {
            m_knxProject = null;
        }
        #endregion

        #region Properties
        public ProjectInstallation[] Installation
        {
            get { return m_knxProject.Project.Installations; }
        }

        /// <summary>
        /// The project's device templates by Id.
        /// </summary>
        public Dictionary<string, TemplateDevice_t> TemplateDeviceMap
        {
            get
            {
                Dictionary<string, TemplateDevice_t> map = new Dictionary<string, TemplateDevice_t>();
                foreach (TemplateDevice_t template in m_knxProject.Project.Templates ?? new TemplateDevice_t[0])
                {
                    map[template.Id] = template;
                }
                return map;
            }
        }

        /// <summary>
        /// True while a device is marked deleted or moved by an import and not yet confirmed.
        /// </summary>
        public bool boHasUnconfirmedChanges
        {
            get
            {
                foreach (DeviceInstance_t device in AllDevices())
                {
                    if (device.DeletedByImport || !string.IsNullOrEmpty(device.MovedFromBuildingPart))
                        return true;
                }
                return false;
            }
        }
        #endregion

        #region Load and save
        public void vReload()
        {
            using (Stream stream = File.OpenRead(m_sPath))
            {
                m_knxProject = (KnxProject)new XmlSerializer(typeof(KnxProject)).Deserialize(stream);
            }
            foreach (ProjectInstallation installation in Installation)
            {
                if (installation.Topology == null)
                    installation.Topology = new ProjectInstallationTopology();
            }
        }

        public void vSaveProject()
        {
            vSaveProject(m_sPath);
        }

        /// <summary>
        /// Writes the project to sPath, which later vSaveProject() and vReload calls use.
        /// </summary>
        public void vSaveProject(string sPath)
        {
            m_sPath = sPath;
            using (Stream stream = File.Create(sPath))
            {
                new XmlSerializer(typeof(KnxProject)).Serialize(stream, m_knxProject);
            }
        }
        #endregion

        #region Export
        public bool IsDeviceInProject(LogicalDeviceNet device)
        {
            return FindDevice(device.Guid.ToUpper()) != null;
        }

        /// <summary>
        /// Writes the fields that export writes for a new device.
        /// </summary>
        public void UpdateDevice(LogicalDeviceNet device)
        {
            DeviceInstance_t instance = FindDevice(device.Guid.ToUpper());
            instance.ManufacturerID = m_manufacturerInfo.GetIdFromName(device.Manufacturer);
            instance.OrderNumber = device.OrderNumber != null ? device.OrderNumber : "";
            instance.Name = m_netInterface.GetWeldavikType(device.Guid);
            instance.Description = device.Name + ", " + device.Description;
        }

        /// <summary>
        /// The first line of the first area (area 1, line 1 when there is none), grown by
        /// iNewSlots empty slots at its end.
        /// </summary>
        public Topology_tAreaLine GetOrCreateDefaultLine(int iNewSlots)
        {
            ProjectInstallationTopology topology = Installation[0].Topology;
            if (topology.Area == null || topology.Area.Length == 0)
            {
                topology.Area = new Topology_tArea[] { new Topology_tArea { Address = 1, Name = m_localization.Localize("AREA") } };
            }
            Topology_tArea area = topology.Area[0];
            if (area.Line == null || area.Line.Length == 0)
            {
                area.Line = new Topology_tAreaLine[] { new Topology_tAreaLine { Address = 1, Name = m_localization.Localize("LINE") } };
            }
            Topology_tAreaLine line = area.Line[0];
            DeviceInstance_t[] devices = line.DeviceInstance ?? new DeviceInstance_t[0];
            Array.Resize(ref devices, devices.Length + iNewSlots);
            line.DeviceInstance = devices;
            return line;
        }

        /// <summary>
        /// Drops every device whose Id is not one of the devices' guids, with its references.
        /// </summary>
        public void DeleteAllDevicesExcept(List<LogicalDeviceNet> devices)
        {
            HashSet<string> keep = new HashSet<string>();
            foreach (LogicalDeviceNet device in devices)
                keep.Add(device.Guid.ToUpper());
            foreach (DeviceInstance_t device in AllDevices())
            {
                if (!keep.Contains(device.Id.ToUpper()))
                    vRemoveDevice(device);
            }
        }
        #endregion

        #region Import
        /// <summary>
        /// Takes the imported project's topology (areas, lines, addresses), group addresses,
        /// com-object links and templates, and the building parts made in ETS (unplaced). Devices match by Id or EtsId; matched devices keep the
        /// host's name, type and placement. A device only the import has is added, one the import
        /// lacks is marked DeletedByImport and stays on its line, one that the import puts in
        /// another room or board is moved there; a placed one keeps its room before the first
        /// such move in MovedFromBuildingPart until the import puts it back there. A device only
        /// the import has is referred to as "DI-GUID". Every imported device is marked
        /// ModifiedByImport and loses DeletedByImport. The devices the host already had and
        /// that have a template are returned, so the type map learns their products; a device made
        /// in ETS has no host type yet and gets its type from the map later.
        /// </summary>
        public List<DeviceWrapper> Merge(ProjectWrapper imported)
        {
            List<DeviceWrapper> wrappers = new List<DeviceWrapper>();
            ProjectInstallation installation = Installation[0];
            ProjectInstallation importedInstallation = imported.Installation[0];
            List<DeviceInstance_t> remaining = AllDevices();
            Dictionary<string, TemplateDevice_t> templates = TemplateDeviceMap;
            foreach (TemplateDevice_t template in imported.TemplateDeviceMap.Values)
                templates[template.Id] = template;
            m_knxProject.Project.Templates = new List<TemplateDevice_t>(templates.Values).ToArray();
            vAddMissingParts(importedInstallation.Buildings, null);

            foreach (Topology_tArea area in importedInstallation.Topology.Area ?? new Topology_tArea[0])
            {
                foreach (Topology_tAreaLine line in area.Line ?? new Topology_tAreaLine[0])
                {
                    DeviceInstance_t[] lineDevices = line.DeviceInstance ?? new DeviceInstance_t[0];
                    for (int i = 0; i < lineDevices.Length; i++)
                    {
                        DeviceInstance_t importedDevice = lineDevices[i];
                        DeviceInstance_t device = remaining.Find(d => d.Id == importedDevice.Id || d.EtsId == importedDevice.Id);
                        BuildingPart_t importedPart = imported.GetBuildingPartFromDevice(importedDevice);
                        BuildingPart_t part = importedPart == null ? null : GetBuildingPartFromId(importedPart.Id);
                        if (device == null)
                        {
                            device = importedDevice;
                            MoveDeviceToBuildingPart(device, part);
                        }
                        else
                        {
                            remaining.Remove(device);
                            device.Address = importedDevice.Address;
                            device.AddressSpecified = importedDevice.AddressSpecified;
                            device.ComObjectInstances = importedDevice.ComObjectInstances;
                            device.TemplateDevice = importedDevice.TemplateDevice;
                            BuildingPart_t oldPart = GetBuildingPartFromDevice(device);
                            if (part != null && oldPart != part)
                            {
                                MoveDeviceToBuildingPart(device, part);
                                if (device.PlacedInWeldavik && string.IsNullOrEmpty(device.MovedFromBuildingPart))
                                    device.MovedFromBuildingPart = oldPart == null ? null : oldPart.Id;
                                else if (part.Id == device.MovedFromBuildingPart)
                                    device.MovedFromBuildingPart = null;
                            }
                        }
                        device.ModifiedByImport = true;
                        device.DeletedByImport = false;
                        lineDevices[i] = device;
                        if (device != importedDevice && TemplateOf(device, templates) != null)
                        {
                            wrappers.Add(CreateWrapper(device, templates));
                        }
                    }
                    line.DeviceInstance = lineDevices;
                }
            }

            // Devices the import lacks stay on the line of the same address, else on the first.
            Dictionary<DeviceInstance_t, string> oldLines = LineAddressOfDevices();
            installation.Topology = importedInstallation.Topology;
            foreach (DeviceInstance_t device in remaining)
            {
                device.DeletedByImport = true;
                Topology_tAreaLine line = FindLine(oldLines[device]) ?? GetOrCreateDefaultLine(0);
                line.DeviceInstance = Append(line.DeviceInstance, device);
            }
            if (importedInstallation.GroupAddresses != null)
            {
                installation.GroupAddresses = importedInstallation.GroupAddresses;
            }
            return wrappers;
        }

        /// <summary>
        /// Gives a device without a host type the type that the map holds for its product.
        /// </summary>
        public void PopulateWeldavikTypes(EtsMap etsMap)
        {
            Dictionary<string, TemplateDevice_t> templates = TemplateDeviceMap;
            foreach (DeviceInstance_t device in AllDevices())
            {
                TemplateDevice_t template = TemplateOf(device, templates);
                if (string.IsNullOrEmpty(device.WeldavikType) && template != null)
                {
                    string sType = etsMap.sGetWeldavikType(template.ProductRefId);
                    if (!string.IsNullOrEmpty(sType))
                        device.WeldavikType = sType;
                }
            }
        }

        /// <summary>
        /// A device whose Id is not a guid (one made in ETS) gets a new "{GUID}" Id; the old one
        /// is kept in EtsId and its references are rewritten.
        /// </summary>
        public void CheckAndSetDeviceIds()
        {
            Guid guid;
            foreach (DeviceInstance_t device in AllDevices())
            {
                if (!Guid.TryParse(device.Id, out guid))
                {
                    string sNewGuid = Guid.NewGuid().ToString().ToUpper();
                    foreach (BuildingPart_t part in AllBuildingParts())
                    {
                        foreach (DeviceInstanceRef_t reference in part.DeviceInstanceRef ?? new DeviceInstanceRef_t[0])
                        {
                            if (boRefersTo(reference, device))
                                reference.RefId = "DI-" + sNewGuid;
                        }
                    }
                    device.EtsId = device.Id;
                    device.Id = "{" + sNewGuid + "}";
                }
            }
        }

        /// <summary>
        /// One entry per device that has a template and a host type.
        /// </summary>
        public List<DeviceWrapper> GetAllDeviceWrappers()
        {
            List<DeviceWrapper> wrappers = new List<DeviceWrapper>();
            Dictionary<string, TemplateDevice_t> templates = TemplateDeviceMap;
            foreach (DeviceInstance_t device in AllDevices())
            {
                if (!string.IsNullOrEmpty(device.WeldavikType) && TemplateOf(device, templates) != null)
                {
                    wrappers.Add(CreateWrapper(device, templates));
                }
            }
            return wrappers;
        }

        /// <summary>
        /// Keeps the project as the import left it: the deleted and moved marks are cleared.
        /// </summary>
        public void vIgnoreImportChanges()
        {
            foreach (DeviceInstance_t device in AllDevices())
            {
                device.DeletedByImport = false;
                device.MovedFromBuildingPart = null;
            }
        }
        #endregion

        #region Building parts and devices
        /// <summary>
        /// The room or board that refers to the device, or null.
        /// </summary>
        public BuildingPart_t GetBuildingPartFromDevice(DeviceInstance_t device)
        {
            if (device == null)
                return null;
            foreach (BuildingPart_t part in AllBuildingParts())
            {
                foreach (DeviceInstanceRef_t reference in part.DeviceInstanceRef ?? new DeviceInstanceRef_t[0])
                {
                    if (boRefersTo(reference, device))
                        return part;
                }
            }
            return null;
        }

        public BuildingPart_t GetBuildingPartFromId(string sId)
        {
            return AllBuildingParts().Find(p => p.Id == sId);
        }

        /// <summary>
        /// The Id of the storey (a part directly under a building) that holds the part, or null.
        /// </summary>
        public string sGetStoreyIdFromRoomId(string sRoomId)
        {
            foreach (BuildingPart_t building in Installation[0].Buildings ?? new BuildingPart_t[0])
            {
                foreach (BuildingPart_t storey in building.BuildingPart ?? new BuildingPart_t[0])
                {
                    if (storey.Id == sRoomId || boContainsPart(storey, sRoomId))
                        return storey.Id;
                }
            }
            return null;
        }

        public void MoveDeviceToLine(DeviceInstance_t device, Topology_tAreaLine line)
        {
            vRemoveFromLines(device);
            line.DeviceInstance = Append(line.DeviceInstance, device);
        }

        public void MoveDeviceToBuildingPart(DeviceInstance_t device, BuildingPart_t part)
        {
            if (part == null)
                return;
            vRemoveReferences(device);
            vAddReference(part, "DI-" + device.Id.Trim('{', '}'));
        }

        public void vRemoveDevice(DeviceInstance_t device)
        {
            vRemoveFromLines(device);
            vRemoveReferences(device);
        }

        /// <summary>
        /// Removes the part with what it holds; its devices stay on their lines.
        /// </summary>
        public void vRemoveBuildingPart(BuildingPart_t part)
        {
            ProjectInstallation installation = Installation[0];
            if (installation.Buildings == null)
                return;
            List<BuildingPart_t> buildings = new List<BuildingPart_t>(installation.Buildings);
            if (buildings.Remove(part))
            {
                installation.Buildings = buildings.ToArray();
                return;
            }
            foreach (BuildingPart_t parent in AllBuildingParts())
            {
                if (parent.BuildingPart != null && Array.IndexOf(parent.BuildingPart, part) >= 0)
                {
                    List<BuildingPart_t> children = new List<BuildingPart_t>(parent.BuildingPart);
                    children.Remove(part);
                    parent.BuildingPart = children.ToArray();
                    return;
                }
            }
        }

        /// <summary>
        /// Links the device to a host type; the description becomes its name.
        /// </summary>
        public void vSetDeviceWeldavikInfo(DeviceInstance_t device, string sWeldavikType, string sDescription)
        {
            device.WeldavikType = sWeldavikType;
            device.Name = sDescription;
        }

        /// <summary>
        /// Whether the part lies in the storey that the last GetEtsNodes call named active.
        /// </summary>
        public bool boIsRoomInCurrentStorey(BuildingPart_t room)
        {
            string sStoreyId = room == null ? null : sGetStoreyIdFromRoomId(room.Id);
            return sStoreyId != null && ("{" + sStoreyId.Substring(3) + "}").ToUpper() == m_sCurrentStoreyId;
        }

        public bool boIsDeviceInCurrentStorey(DeviceInstance_t device)
        {
            return device != null && boIsRoomInCurrentStorey(GetBuildingPartFromDevice(device));
        }
        #endregion

        #region Tree and details
        /// <summary>
        /// One root: project, installation (Tag ProjectInstallation), a buildings folder with
        /// buildings, storeys, rooms, boards and their devices, and a topology folder with areas,
        /// lines and their devices. Placed items get a regular font, the others keep the tree's
        /// bold one; a device's image is 1 when deleted, 2 when moved by an import, else 0.
        /// sCurrentStoreyId ("{GUID}") is remembered as the active storey.
        /// </summary>
        public List<TreeNode> GetEtsNodes(ETSPluginNetInterface netInterface, string sCurrentStoreyId)
        {
            m_sCurrentStoreyId = (sCurrentStoreyId ?? "").ToUpper();
            TreeNode root = new TreeNode(m_localization.Localize("PROJECT"));
            List<DeviceInstance_t> devices = AllDevices();
            foreach (ProjectInstallation installation in Installation)
            {
                TreeNode installationNode = root.Nodes.Add(string.IsNullOrEmpty(installation.Name) ? m_localization.Localize("INSTALLATION") : installation.Name);
                installationNode.Tag = installation;
                TreeNode buildingsNode = installationNode.Nodes.Add(m_localization.Localize("BUILDINGS"));
                foreach (BuildingPart_t building in installation.Buildings ?? new BuildingPart_t[0])
                {
                    buildingsNode.Nodes.Add(CreatePartNode(building, devices));
                }
                TreeNode topologyNode = installationNode.Nodes.Add(m_localization.Localize("TOPOLOGY"));
                foreach (Topology_tArea area in installation.Topology.Area ?? new Topology_tArea[0])
                {
                    TreeNode areaNode = topologyNode.Nodes.Add(area.Address + " " + area.Name);
                    areaNode.Tag = area;
                    foreach (Topology_tAreaLine line in area.Line ?? new Topology_tAreaLine[0])
                    {
                        TreeNode lineNode = areaNode.Nodes.Add(area.Address + "." + line.Address + " " + line.Name);
                        lineNode.Tag = line;
                        foreach (DeviceInstance_t device in line.DeviceInstance ?? new DeviceInstance_t[0])
                        {
                            lineNode.Nodes.Add(CreateDeviceNode(device));
                        }
                    }
                }
            }
            return new List<TreeNode> { root };
        }

        public void vSetTreeNodeNormal(TreeNode node)
        {
            node.NodeFont = new Font("Tahoma", 8, FontStyle.Regular);
        }

        /// <summary>
        /// Name and value rows of the node's item. A device's rows: name, description, id, ETS id,
        /// address, order number, manufacturer, manufacturer id, template, application, linked
        /// type, placed, changed by import, deleted by import, moved from, room or board, and the
        /// group address when it has one.
        /// </summary>
        public DataTable GetEtsDataTable(TreeNode node)
        {
            DataTable table = new DataTable();
            table.Columns.Add(m_localization.Localize("PROPERTY"));
            table.Columns.Add(m_localization.Localize("VALUE"));
            DeviceInstance_t device = node.Tag as DeviceInstance_t;
            BuildingPart_t part = node.Tag as BuildingPart_t;
            if (device != null)
            {
                TemplateDevice_t template = TemplateOf(device, TemplateDeviceMap);
                BuildingPart_t room = GetBuildingPartFromDevice(device);
                BuildingPart_t movedFrom = device.MovedFromBuildingPart == null ? null : GetBuildingPartFromId(device.MovedFromBuildingPart);
                table.Rows.Add(m_localization.Localize("NAME"), device.Name);
                table.Rows.Add(m_localization.Localize("DESCRIPTION"), device.Description);
                table.Rows.Add(m_localization.Localize("ID"), device.Id);
                table.Rows.Add(m_localization.Localize("ETS_ID"), device.EtsId);
                table.Rows.Add(m_localization.Localize("ADDRESS"), sGetDeviceAddress(device));
                table.Rows.Add(m_localization.Localize("ORDER_NUMBER"), device.OrderNumber);
                table.Rows.Add(m_localization.Localize("MANUFACTURER"), m_manufacturerInfo.sGetNameFromId(device.ManufacturerID));
                table.Rows.Add(m_localization.Localize("MANUFACTURER_ID"), device.ManufacturerID);
                table.Rows.Add(m_localization.Localize("TEMPLATE"), template == null ? "" : template.Name);
                table.Rows.Add(m_localization.Localize("APPLICATION"), template == null ? "" : template.ApplicationName);
                table.Rows.Add(m_localization.Localize("LINKED_TYPE"), device.WeldavikType);
                table.Rows.Add(m_localization.Localize("PLACED"), device.PlacedInWeldavik);
                table.Rows.Add(m_localization.Localize("CHANGED_BY_IMPORT"), device.ModifiedByImport);
                table.Rows.Add(m_localization.Localize("DELETED_BY_IMPORT"), device.DeletedByImport);
                table.Rows.Add(m_localization.Localize("MOVED_FROM"), movedFrom == null ? device.MovedFromBuildingPart : movedFrom.Name);
                table.Rows.Add(m_localization.Localize("ROOM_OR_BOARD"), room == null ? "" : room.Name);
                GroupAddresses_tGroupAddress groupAddress = GetGroupAddress(device);
                if (groupAddress != null)
                {
                    table.Rows.Add(m_localization.Localize("GROUP_ADDRESS"), groupAddress.Address + " " + groupAddress.Name);
                }
            }
            else if (part != null)
            {
                table.Rows.Add(m_localization.Localize("NAME"), part.Name);
                table.Rows.Add(m_localization.Localize("NUMBER"), part.Number);
                table.Rows.Add(m_localization.Localize("TYPE"), part.Type);
                table.Rows.Add(m_localization.Localize("ID"), part.Id);
                table.Rows.Add(m_localization.Localize("PLACED"), part.PlacedInWeldavik);
            }
            else
            {
                table.Rows.Add(m_localization.Localize("NAME"), node.Text);
            }
            return table;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Adds the imported parts that the project lacks, without their device references,
        /// under the part of the same Id as their parent.
        /// </summary>
        private void vAddMissingParts(BuildingPart_t[] importedParts, BuildingPart_t parent)
        {
            foreach (BuildingPart_t importedPart in importedParts ?? new BuildingPart_t[0])
            {
                BuildingPart_t part = GetBuildingPartFromId(importedPart.Id);
                if (part == null)
                {
                    part = new BuildingPart_t { Id = importedPart.Id, Name = importedPart.Name, Number = importedPart.Number, Type = importedPart.Type };
                    if (parent == null)
                        Installation[0].Buildings = Append(Installation[0].Buildings, part);
                    else
                        parent.BuildingPart = Append(parent.BuildingPart, part);
                }
                vAddMissingParts(importedPart.BuildingPart, part);
            }
        }

        private static T[] Append<T>(T[] items, T item)
        {
            List<T> list = new List<T>(items ?? new T[0]);
            list.Add(item);
            return list.ToArray();
        }

        private TreeNode CreatePartNode(BuildingPart_t part, List<DeviceInstance_t> devices)
        {
            TreeNode node = new TreeNode(part.Name) { Tag = part };
            if (part.PlacedInWeldavik)
                vSetTreeNodeNormal(node);
            foreach (BuildingPart_t child in part.BuildingPart ?? new BuildingPart_t[0])
            {
                node.Nodes.Add(CreatePartNode(child, devices));
            }
            foreach (DeviceInstanceRef_t reference in part.DeviceInstanceRef ?? new DeviceInstanceRef_t[0])
            {
                DeviceInstance_t device = devices.Find(d => boRefersTo(reference, d));
                if (device != null)
                    node.Nodes.Add(CreateDeviceNode(device));
            }
            return node;
        }

        private TreeNode CreateDeviceNode(DeviceInstance_t device)
        {
            TreeNode node = new TreeNode(device.Name) { Tag = device };
            node.ImageIndex = node.SelectedImageIndex = device.DeletedByImport ? 1 : !string.IsNullOrEmpty(device.MovedFromBuildingPart) ? 2 : 0;
            if (device.PlacedInWeldavik)
                vSetTreeNodeNormal(node);
            return node;
        }

        private string sGetDeviceAddress(DeviceInstance_t device)
        {
            foreach (KeyValuePair<Topology_tArea, Topology_tAreaLine> line in AllLines())
            {
                if (line.Value.DeviceInstance != null && Array.IndexOf(line.Value.DeviceInstance, device) >= 0)
                    return line.Key.Address + "." + line.Value.Address + "." + (device.AddressSpecified ? device.Address.ToString() : "-");
            }
            return "";
        }

        private static TemplateDevice_t TemplateOf(DeviceInstance_t device, Dictionary<string, TemplateDevice_t> templates)
        {
            TemplateDevice_t template = null;
            if (device.TemplateDevice != null)
                templates.TryGetValue(device.TemplateDevice.RefId, out template);
            return template;
        }

        private static DeviceWrapper CreateWrapper(DeviceInstance_t device, Dictionary<string, TemplateDevice_t> templates)
        {
            return new DeviceWrapper { sDeviceId = device.Id, sProductRefId = TemplateOf(device, templates).ProductRefId, sWeldavikType = device.WeldavikType };
        }

        /// <summary>
        /// The group address of the device's last link, a Send link before the Receive links.
        /// </summary>
        private GroupAddresses_tGroupAddress GetGroupAddress(DeviceInstance_t device)
        {
            string sRefId = null;
            foreach (ComObjectInstance_t comObject in device.ComObjectInstances ?? new ComObjectInstance_t[0])
            {
                if (comObject.Connectors == null)
                    continue;
                foreach (ComObjectInstance_tConnector receive in comObject.Connectors.Receive ?? new ComObjectInstance_tConnector[0])
                {
                    if (!string.IsNullOrEmpty(receive.GroupAddressRefId))
                        sRefId = receive.GroupAddressRefId;
                }
                if (comObject.Connectors.Send != null && !string.IsNullOrEmpty(comObject.Connectors.Send.GroupAddressRefId))
                    sRefId = comObject.Connectors.Send.GroupAddressRefId;
            }
            return Array.Find(Installation[0].GroupAddresses ?? new GroupAddresses_tGroupAddress[0], g => g.Id == sRefId);
        }

        /// <summary>
        /// Every line of every installation with its area.
        /// </summary>
        private List<KeyValuePair<Topology_tArea, Topology_tAreaLine>> AllLines()
        {
            List<KeyValuePair<Topology_tArea, Topology_tAreaLine>> lines = new List<KeyValuePair<Topology_tArea, Topology_tAreaLine>>();
            foreach (ProjectInstallation installation in Installation)
            {
                foreach (Topology_tArea area in installation.Topology.Area ?? new Topology_tArea[0])
                {
                    foreach (Topology_tAreaLine line in area.Line ?? new Topology_tAreaLine[0])
                        lines.Add(new KeyValuePair<Topology_tArea, Topology_tAreaLine>(area, line));
                }
            }
            return lines;
        }

        private List<DeviceInstance_t> AllDevices()
        {
            List<DeviceInstance_t> devices = new List<DeviceInstance_t>();
            foreach (KeyValuePair<Topology_tArea, Topology_tAreaLine> line in AllLines())
            {
                foreach (DeviceInstance_t device in line.Value.DeviceInstance ?? new DeviceInstance_t[0])
                {
                    if (device != null)
                        devices.Add(device);
                }
            }
            return devices;
        }

        private List<BuildingPart_t> AllBuildingParts()
        {
            List<BuildingPart_t> parts = new List<BuildingPart_t>();
            foreach (ProjectInstallation installation in Installation)
            {
                vCollectParts(installation.Buildings, parts);
            }
            return parts;
        }

        private static void vCollectParts(BuildingPart_t[] parts, List<BuildingPart_t> result)
        {
            foreach (BuildingPart_t part in parts ?? new BuildingPart_t[0])
            {
                result.Add(part);
                vCollectParts(part.BuildingPart, result);
            }
        }

        private static bool boContainsPart(BuildingPart_t parent, string sId)
        {
            List<BuildingPart_t> parts = new List<BuildingPart_t>();
            vCollectParts(parent.BuildingPart, parts);
            return parts.Exists(p => p.Id == sId);
        }

        private DeviceInstance_t FindDevice(string sId)
        {
            return AllDevices().Find(d => d.Id != null && d.Id.ToUpper() == sId);
        }

        /// <summary>
        /// A reference names a device by its Id (as ETS writes it) or by "DI-" and its guid.
        /// </summary>
        private static bool boRefersTo(DeviceInstanceRef_t reference, DeviceInstance_t device)
        {
            return reference.RefId == device.Id || reference.RefId.ToUpper() == "DI-" + device.Id.Trim('{', '}').ToUpper();
        }

        private static void vAddReference(BuildingPart_t part, string sRefId)
        {
            part.DeviceInstanceRef = Append(part.DeviceInstanceRef, new DeviceInstanceRef_t { RefId = sRefId });
        }

        private void vRemoveReferences(DeviceInstance_t device)
        {
            foreach (BuildingPart_t part in AllBuildingParts())
            {
                if (part.DeviceInstanceRef != null)
                    part.DeviceInstanceRef = Array.FindAll(part.DeviceInstanceRef, r => !boRefersTo(r, device));
            }
        }

        private void vRemoveFromLines(DeviceInstance_t device)
        {
            foreach (KeyValuePair<Topology_tArea, Topology_tAreaLine> line in AllLines())
            {
                if (line.Value.DeviceInstance != null)
                    line.Value.DeviceInstance = Array.FindAll(line.Value.DeviceInstance, d => d != device);
            }
        }

        private Dictionary<DeviceInstance_t, string> LineAddressOfDevices()
        {
            Dictionary<DeviceInstance_t, string> addresses = new Dictionary<DeviceInstance_t, string>();
            foreach (KeyValuePair<Topology_tArea, Topology_tAreaLine> line in AllLines())
            {
                foreach (DeviceInstance_t device in line.Value.DeviceInstance ?? new DeviceInstance_t[0])
                    addresses[device] = line.Key.Address + "." + line.Value.Address;
            }
            return addresses;
        }

        private Topology_tAreaLine FindLine(string sAddress)
        {
            return AllLines().Find(l => l.Key.Address + "." + l.Value.Address == sAddress).Value;
        }
        #endregion
    }
}
