using System.Xml.Serialization;

namespace ETS.Entities
{
    /// <summary>
    /// The manufacturer list of Manufactures.xml: each entry has a name and its ids in other
    /// systems, e.g. Type "KNX".
    /// </summary>
    [XmlRoot("Classification")]
    public class Classification
    {
        [XmlArray("Table"), XmlArrayItem("Entry")]
        public ClassificationEntry[] Table { get; set; }
    }

    public class ClassificationEntry
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("ExternID")]
        public ClassificationExternID[] ExternID { get; set; }
    }

    public class ClassificationExternID
    {
        [XmlAttribute]
        public string Type { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
