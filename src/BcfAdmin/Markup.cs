/*
 * Describes, through XmlSerializer attributes, the XML of a BCF 1.0 topic's markup and viewpoint
 * files, so each file is read or written by serializing a Markup or a VisualizationInfo.
 * Properties with no attribute become child elements named like the property, properties marked
 * XmlAttribute become attributes, and arrays take the wrapper and item names given on them.
 */
using System;
using System.Xml.Serialization;

namespace BcfAdmin
{
    /// <summary>
    /// markup.bcf of one BCF 1.0 topic: the header files, the topic and its comments.
    /// </summary>
    [XmlRoot("Markup")]
    public class Markup
    {
        /// <summary>
        /// Written as a Header element holding one File element per entry.
        /// </summary>
        [XmlArray("Header"), XmlArrayItem("File")]
        public HeaderFile[] Header { get; set; }

        public Topic Topic { get; set; }

        /// <summary>
        /// No wrapper element: each comment is its own Comment element directly under Markup.
        /// </summary>
        [XmlElement("Comment")]
        public Comment[] Comment { get; set; }
    }

    public class HeaderFile
    {
        [XmlAttribute]
        public string IfcProject { get; set; }

        [XmlAttribute]
        public string IfcSpatialStructureElement { get; set; }

        [XmlAttribute]
        public bool isExternal { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// Both this and Comment.Date use the xs:dateTime text form.
        /// </summary>
        public DateTime Date { get; set; }

        public string Reference { get; set; }
    }

    public class Topic
    {
        [XmlAttribute]
        public string Guid { get; set; }

        public string ReferenceLink { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// Written by member name; text that names no member makes deserialization fail.
    /// </summary>
    public enum CommentStatus
    {
        Error,
        Warning,
        Info,
        Unknown
    }

    public class Comment
    {
        [XmlAttribute]
        public string Guid { get; set; }

        public string VerbalStatus { get; set; }

        public CommentStatus Status { get; set; }

        public DateTime Date { get; set; }

        public string Author { get; set; }

        /// <summary>
        /// The comment's text, element "Comment".
        /// </summary>
        [XmlElement("Comment")]
        public string Comment1 { get; set; }

        /// <summary>
        /// The topic the comment belongs to; only its Guid is written.
        /// </summary>
        public Topic Topic { get; set; }
    }

    /// <summary>
    /// viewpoint.bcfv of one BCF 1.0 topic: the selected components and the camera.
    /// </summary>
    [XmlRoot("VisualizationInfo")]
    public class VisualizationInfo
    {
        /// <summary>
        /// A Components element wrapping one Component element per selected item.
        /// </summary>
        [XmlArray("Components"), XmlArrayItem("Component")]
        public Component[] Components { get; set; }

        public PerspectiveCamera PerspectiveCamera { get; set; }
    }

    public class Component
    {
        [XmlAttribute]
        public string IfcGuid { get; set; }

        public string OriginatingSystem { get; set; }

        public string AuthoringToolId { get; set; }
    }

    public class PerspectiveCamera
    {
        public Point CameraViewPoint { get; set; }

        public Direction CameraDirection { get; set; }

        public Direction CameraUpVector { get; set; }

        public double FieldOfView { get; set; }
    }

    /// <summary>
    /// Point is used for the camera position and Direction for its direction and up vectors; both
    /// hold the same three coordinates.
    /// </summary>
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class Direction
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
