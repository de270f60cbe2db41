/*
 * Receives the XML signer and the XAdES signer after signing.
 */
namespace SBASiCContainer
{
    public delegate void TSBASiCXAdESAfterSignEvent(object Sender, SBXMLSig.TElXMLSigner Signer, SBXMLAdESIntf.TElXAdESSigner XAdESSigner);

}
