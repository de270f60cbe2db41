/*
 * Receives both signers plus the parent DOM element, for external signing.
 */
namespace SBASiCContainer
{
    public delegate void TSBASiCXAdESExternalSignEvent(object Sender, SBXMLSig.TElXMLSigner Signer, SBXMLAdESIntf.TElXAdESSigner XAdESSigner, SBXMLCore.TElXMLDOMElement ParentElement);

}
