/*
 * XmlSerializer mappings for a SOAP 1.1 Body that holds an AddInPodpisDaneRequest element in its
 * own data namespace. Both body classes are abstract, so a concrete subclass is needed to create
 * one. The request element carries only an xmlns attribute and no child content.
 */
using System.Xml;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Envelopes
{
    [XmlRoot(ElementName = "Body", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public abstract class Body
    {
        protected Body()
        {

        }
    }

    [XmlRoot(ElementName = "Body", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public abstract class BodyAddInPodpisDaneRequest : Body
    {
        [XmlElement(ElementName = "AddInPodpisDaneRequest", Namespace = "http://ezd.gov.pl/data/")]
        public AddInPodpisDaneRequest AddInPodpisDaneRequest { get; set; }
    }

    [XmlRoot(ElementName = "AddInPodpisDaneRequest", Namespace = "http://ezd.gov.pl/data/")]
    public class AddInPodpisDaneRequest
    {
        [XmlAttribute(AttributeName = "xmlns", Namespace = "")]
        public string Xmlns { get; set; }
    }

}
