// Stand-in for the CAD host: the building as the CAD would hold it, read from a model file.
using System.IO;
using System.Xml.Serialization;

namespace WeldavikHost
{
    /// <summary>
    /// The building with its storeys, rooms, boards and devices, the article catalogue and its
    /// filters.
    /// </summary>
    [XmlRoot("Model")]
    public class Model
    {
        [XmlAttribute] public string Building { get; set; }
        [XmlAttribute] public int BuildingNr { get; set; }
        [XmlAttribute] public string BuildingName { get; set; }
        [XmlElement("Storey")] public Storey[] Storeys { get; set; }
        [XmlElement("Device")] public Device[] Devices { get; set; }
        [XmlElement("Article")] public Article[] Articles { get; set; }
        [XmlElement("Filter")] public string[] Filters { get; set; }

        public static Model Load(string sPath)
        {
            using (Stream stream = File.OpenRead(sPath))
            {
                return (Model)new XmlSerializer(typeof(Model)).Deserialize(stream);
            }
        }
    }

    public class Storey
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string No { get; set; }
        [XmlAttribute] public string Guid { get; set; }
        [XmlAttribute] public string ShortGuid { get; set; }
        [XmlElement("Room")] public Part[] Rooms { get; set; }
        [XmlElement("Board")] public Part[] Boards { get; set; }
    }

    public class Part
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string No { get; set; }
        [XmlAttribute] public string Guid { get; set; }
    }

    /// <summary>
    /// A device with its place: storey, room and, in a board, the board. Type is
    /// "mainCtrl;symbolType;article".
    /// </summary>
    public class Device
    {
        [XmlAttribute] public string Guid { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Manufacturer { get; set; }
        [XmlAttribute] public string OrderNumber { get; set; }
        [XmlAttribute] public string Storey { get; set; }
        [XmlAttribute] public string Room { get; set; }
        [XmlAttribute] public string Board { get; set; }
        [XmlAttribute] public string Type { get; set; }
    }

    public class Article
    {
        [XmlAttribute] public int MainCtrl { get; set; }
        [XmlAttribute] public int Type { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public bool ForBoards { get; set; }
    }
}
