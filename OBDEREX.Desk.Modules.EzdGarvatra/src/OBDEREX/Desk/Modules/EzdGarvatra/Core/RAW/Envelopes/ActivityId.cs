/*
 * XmlSerializer mapping for the WCF diagnostics ActivityId element: CorrelationId and xmlns are
 * written as unqualified attributes, and the activity value is the element text.
 */
using System.Xml;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Envelopes
{
    [XmlRoot(ElementName = "ActivityId", Namespace = "http://schemas.microsoft.com/2004/09/ServiceModel/Diagnostics")]
    public class ActivityId
    {
        [XmlAttribute(AttributeName = "CorrelationId", Namespace = "")]
        public string CorrelationId { get; set; }

        [XmlAttribute(AttributeName = "xmlns", Namespace = "")]
        public string Xmlns { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
