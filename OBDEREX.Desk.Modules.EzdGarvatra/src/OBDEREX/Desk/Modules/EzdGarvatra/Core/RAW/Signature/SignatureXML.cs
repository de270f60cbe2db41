/*
 * Holds the XML and XAdES signing objects for one signature as typed properties. Each setter
 * stores the object and also passes it to AddComponent of the base SignatureData. Assigning a
 * property twice therefore hands both objects to AddComponent.
 */
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public class SignatureXML : SignatureData
{
    private TElXMLSigner _signer;
    private TElXAdESSigner _xadesSigner;
    private TElXMLDOMDocument _document;
    private TElXMLKeyInfoX509Data _x509KeyData;

    public TElXMLSigner Signer
    {
        get => _signer;
        set
        {
            _signer = value;
            // AddComponent is called even when the value is null.
            AddComponent(_signer);
        }
    }

    public TElXAdESSigner XadesSigner
    {
        get => _xadesSigner;
        set
        {
            _xadesSigner = value;
            AddComponent(_xadesSigner);
        }
    }

    public TElXMLDOMDocument Document
    {
        get => _document;
        set
        {
            _document = value;
            AddComponent(_document);
        }
    }

    public TElXMLKeyInfoX509Data X509KeyData
    {
        get => _x509KeyData;
        set
        {
            _x509KeyData = value;
            AddComponent(_x509KeyData);
        }
    }
}
