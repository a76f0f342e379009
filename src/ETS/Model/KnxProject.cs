/*
 * Maps a KNX project file onto classes for XmlSerializer; every element lies in the namespace
 * m_sNamespace, so a file whose root KNX element is in another namespace does not load. An
 * installation holds its topology of areas, lines and devices, a nested tree of building parts and
 * its group addresses, and the project adds the device templates. Devices are stored once, on
 * their lines; building parts, com-object connectors and devices point at devices, group addresses
 * and templates only through id strings.
 */
using System.Xml.Serialization;

namespace ETS
{
    /// <summary>
    /// Root of a KNX project file: KNX/Project/Installations/Installation, plus the device
    /// templates that the devices refer to.
    /// </summary>
    [XmlRoot("KNX", Namespace = KnxProject.m_sNamespace)]
    public class KnxProject
    {
        /// <summary>
        /// Must stay a const: the XmlRoot attribute above can take only a compile-time constant.
        /// </summary>
        public const string m_sNamespace = "http://knx.org/xml/project/12";

        public KnxProject_tProject Project { get; set; }
    }

    public class KnxProject_tProject
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlArray("Installations"), XmlArrayItem("Installation")]
        public ProjectInstallation[] Installations { get; set; }

        /// <summary>
        /// A Templates element holding TemplateDevice items, which a device's TemplateDevice RefId
        /// names by Id.
        /// </summary>
        [XmlArray("Templates"), XmlArrayItem("TemplateDevice")]
        public TemplateDevice_t[] Templates { get; set; }
    }

    public class ProjectInstallation
    {
        [XmlAttribute]
        public string Name { get; set; }

        public ProjectInstallationTopology Topology { get; set; }

        [XmlArray("Buildings"), XmlArrayItem("BuildingPart")]
        public BuildingPart_t[] Buildings { get; set; }

        [XmlArray("GroupAddresses"), XmlArrayItem("GroupAddress")]
        public GroupAddresses_tGroupAddress[] GroupAddresses { get; set; }
    }

    public class ProjectInstallationTopology
    {
        /// <summary>
        /// Area elements sit directly under Topology with no wrapper; Line and DeviceInstance below
        /// follow the same pattern.
        /// </summary>
        [XmlElement("Area")]
        public Topology_tArea[] Area { get; set; }
    }

    public class Topology_tArea
    {
        /// <summary>
        /// Parsed as an integer; a non-numeric attribute makes loading fail.
        /// </summary>
        [XmlAttribute]
        public int Address { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Line")]
        public Topology_tAreaLine[] Line { get; set; }
    }

    public class Topology_tAreaLine
    {
        [XmlAttribute]
        public int Address { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("DeviceInstance")]
        public DeviceInstance_t[] DeviceInstance { get; set; }
    }

    /// <summary>
    /// One device; the attributes from PlacedInWeldavik on are the host's own extensions.
    /// </summary>
    public class DeviceInstance_t
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Held as ushort, so only values from 0 to 65535 load.
        /// </summary>
        [XmlAttribute]
        public ushort ManufacturerID { get; set; }

        [XmlAttribute]
        public int Address { get; set; }

        /// <summary>
        /// XmlSerializer pairs this with Address: when false, Address is not written, and on
        /// reading it becomes true only if the attribute was present.
        /// </summary>
        [XmlIgnore]
        public bool AddressSpecified { get; set; }

        /// <summary>
        /// Items are named ComObjectInstanceRef in the file, inside a ComObjectInstanceRefs
        /// wrapper.
        /// </summary>
        [XmlArray("ComObjectInstanceRefs"), XmlArrayItem("ComObjectInstanceRef")]
        public ComObjectInstance_t[] ComObjectInstances { get; set; }

        public DeviceInstance_tTemplateDevice TemplateDevice { get; set; }

        /// <summary>
        /// A missing bool attribute reads as false; writing always emits true or false, so these
        /// extension attributes appear in every saved file.
        /// </summary>
        [XmlAttribute]
        public bool PlacedInWeldavik { get; set; }

        [XmlAttribute]
        public string WeldavikType { get; set; }

        [XmlAttribute]
        public string EtsId { get; set; }

        [XmlAttribute]
        public bool ModifiedByImport { get; set; }

        [XmlAttribute]
        public bool DeletedByImport { get; set; }

        [XmlAttribute]
        public string MovedFromBuildingPart { get; set; }
    }

    public class DeviceInstance_tTemplateDevice
    {
        [XmlAttribute]
        public string RefId { get; set; }
    }

    public class ComObjectInstance_t
    {
        [XmlAttribute]
        public string RefId { get; set; }

        public ComObjectInstance_tConnectors Connectors { get; set; }
    }

    public class ComObjectInstance_tConnectors
    {
        public ComObjectInstance_tConnector Send { get; set; }

        /// <summary>
        /// Send is a single child element, while Receive may repeat.
        /// </summary>
        [XmlElement("Receive")]
        public ComObjectInstance_tConnector[] Receive { get; set; }
    }

    public class ComObjectInstance_tConnector
    {
        [XmlAttribute]
        public string GroupAddressRefId { get; set; }
    }

    /// <summary>
    /// Written by member name; a Type value outside these five names makes loading fail.
    /// </summary>
    public enum BuildingPartType_t
    {
        Building,
        BuildingPart,
        Room,
        DistributionBoard,
        Cabinet
    }

    public class BuildingPart_t
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Number { get; set; }

        [XmlAttribute]
        public BuildingPartType_t Type { get; set; }

        /// <summary>
        /// Child parts nest to any depth, for example building, storey and room.
        /// </summary>
        [XmlElement("BuildingPart")]
        public BuildingPart_t[] BuildingPart { get; set; }

        /// <summary>
        /// A part refers to devices only by RefId; the devices themselves stay on topology lines.
        /// </summary>
        [XmlElement("DeviceInstanceRef")]
        public DeviceInstanceRef_t[] DeviceInstanceRef { get; set; }

        [XmlAttribute]
        public bool PlacedInWeldavik { get; set; }
    }

    public class DeviceInstanceRef_t
    {
        [XmlAttribute]
        public string RefId { get; set; }
    }

    public class GroupAddresses_tGroupAddress
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public int Address { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// A catalogue device that devices are made from; ProductRefId keys the type map.
    /// </summary>
    public class TemplateDevice_t
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ApplicationName { get; set; }

        [XmlAttribute]
        public string ProductRefId { get; set; }
    }
}
