/*
 * Wraps a signature response and parses its FileByteStream as XML the first time XmlDocument is
 * read. The parsed document is then cached in a field.
 */
using System.Xml;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;
using garvatra.proxy.service;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data;

public class SignatureXmlInputData : SignatureInputDataAddInResponse {

    private XmlDocument _xmlDocument;

    public SignatureXmlInputData(AddInPodpisDaneResponse res) : base(res) { }

    public XmlDocument XmlDocument {
        get {
            if (_xmlDocument == null) {
                _xmlDocument = new XmlDocument();
                try {
                    _xmlDocument.Load(FileByteStream);
                } catch {
                    // A failed parse leaves the field null, so the getter returns null and the
                    // next access tries the load again.
                    _xmlDocument = null;
                }
            }

            return _xmlDocument;
        }
    }
}
