/*
 * Defines the XML shape of one stored mapping for XmlSerializer. The scalar properties are written
 * as attributes of the element, and PropertyList becomes a nested PropertyList element whose
 * SituationProperties values are serialized as its children.
 */
using System;
using System.Xml.Serialization;
using Dranetia.SecurityExpert.VideoXpertEventMapper.Utils;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    [Serializable]
    public class EventModel
    {
        [XmlAttribute("Id")]
        public int Id { get; set; }
        [XmlAttribute("ExternalEvent")]
        public string ExternalEvent { get; set; }
        [XmlAttribute("MappedEventType")]
        public string MappedEventType { get; set; }
        [XmlAttribute("MappedEventName")]
        public string MappedEventName { get; set; }
        [XmlAttribute("SourceDeviceId")]
        public string SourceDeviceId { get; set; }
        [XmlAttribute("Severity")]
        public int Severity { get; set; }
        [XmlAttribute("AckNeeded")]
        public bool AckNeeded { get; set; }
        [XmlAttribute("Notify")]
        public bool Notify { get; set; }
        /// <summary>
        /// Unlike EventBind, this property has no lazy getter, so a null value stays null and is
        /// left out of the serialized XML.
        /// </summary>
        [XmlElement("PropertyList")]
        public SituationProperties PropertyList { get; set; }
    }
}
